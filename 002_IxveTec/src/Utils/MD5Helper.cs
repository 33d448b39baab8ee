/*
 * Computes MD5 hex digests of strings and checks whether a string has the shape of one.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace IxveTec.Utils
{
    public class MD5Helper
    {
        public static string CreateMD5(string input)
        {
            // Use input string to calculate MD5 hash
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // ASCII encoding turns characters outside ASCII into '?' before hashing. The
                // 16-byte hash becomes 32 uppercase hex characters.
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
        public static bool IsMD5Hash(string input)
        {
            // Lowercasing lets uppercase output from CreateMD5 match the pattern; null input
            // throws here.
            input = input.ToLower();
            Regex pattern = new Regex("^[0-9a-f]{32}$");
            return pattern.IsMatch(input);
        }
    }
}
