/*
 * Checks only an email's shape: exactly one @, no whitespace, and a dot with characters on both
 * sides after the @. Null is invalid.
 */
using System.Text.RegularExpressions;

namespace IxveTec.Utils
{
    public static class ValidationUtils
    {
        private static readonly Regex EMAIL_REGEX = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsEmailValid(string email)
        {
            return email != null && EMAIL_REGEX.IsMatch(email);
        }
    }
}
