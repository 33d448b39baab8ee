// Stands in for Android.Provider.Settings: the Android id is made once per data folder and kept in it.
using System;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    public class Settings
    {
        public class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }

                var path = Path.Combine(Context.DataDir, AndroidId);

                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Convert.ToHexString(Guid.NewGuid().ToByteArray(), 0, 8).ToLowerInvariant());
                }

                return File.ReadAllText(path);
            }
        }
    }
}
