// Stands in for Android.Content and Android.Content.PM: a context's folders lie in the host's data folder, shared
// preferences are kept in a JSON file there, the content resolver opens and deletes the files that the download manager
// stand-in hands out, and the package manager knows the downloads provider (enabled, unless taken off the device).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string DownloadService = "download";
        public const string WindowService = "window";

        // The app's data folder (like /data/data/<package>), set by AndroidHost.
        internal static string DataDir;

        static readonly DownloadManager Downloads = new DownloadManager();

        public Context()
        {
        }

        public Context(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public Java.IO.File FilesDir => AppDir("files");

        public Java.IO.File CacheDir => AppDir("cache");

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public PackageManager PackageManager { get; } = new PackageManager();

        public Looper MainLooper => Looper.MainLooper;

        public Java.Lang.Object GetSystemService(string name)
        {
            return name switch
            {
                DownloadService => Downloads,
                WindowService => WindowManager.Instance,
                _ => null,
            };
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // Each call loads a new instance from the file; Android keeps one instance per name,
            // so a change applied through one object is not seen here by another object obtained
            // earlier.
            return new SharedPreferences(Path.Combine(DataDir, "shared_prefs", name + ".json"));
        }

        static Java.IO.File AppDir(string name)
        {
            var path = Path.Combine(DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            // Any URI is read as a plain file path; Android resolves content URIs through their
            // providers.
            return File.OpenRead(uri.LocalPath);
        }

        public int Delete(Android.Net.Uri url, string where)
        {
            // The where argument is ignored in this stub.
            if (!File.Exists(url.LocalPath))
            {
                return 0;
            }

            File.Delete(url.LocalPath);
            return 1;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface ISharedPreferences : IJavaObject
    {
        int GetInt(string key, int defValue);

        long GetLong(string key, long defValue);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Clear();

        void Apply();
    }

    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly object FileLock = new object();

        readonly string _path;
        Dictionary<string, string> _values;

        public SharedPreferences(string path)
        {
            _path = path;
            _values = Load(path);
        }

        public int GetInt(string key, int defValue)
        {
            // Values are stored as strings, so GetInt and GetLong parse a number stored with
            // PutString, where Android throws ClassCastException; a non-numeric value throws
            // FormatException here.
            return _values.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defValue;
        }

        public long GetLong(string key, long defValue)
        {
            return _values.TryGetValue(key, out var value) ? long.Parse(value, CultureInfo.InvariantCulture) : defValue;
        }

        public string GetString(string key, string defValue)
        {
            return _values.TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        static Dictionary<string, string> Load(string path)
        {
            lock (FileLock)
            {
                return File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _prefs;
            readonly Dictionary<string, string> _changes = new Dictionary<string, string>();
            bool _clear;

            public Editor(SharedPreferences prefs)
            {
                _prefs = prefs;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                _changes[key] = value.ToString(CultureInfo.InvariantCulture);
                return this;
            }

            public ISharedPreferencesEditor PutLong(string key, long value)
            {
                _changes[key] = value.ToString(CultureInfo.InvariantCulture);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            // As on Android, Clear takes effect before the puts, whatever their order; a null string removes the key.
            public void Apply()
            {
                // Unlike Android, whose Apply writes to disk in the background, this writes the
                // file before returning.
                lock (FileLock)
                {
                    var values = Load(_prefs._path);

                    if (_clear)
                    {
                        values.Clear();
                    }

                    foreach (var change in _changes)
                    {
                        if (change.Value == null)
                        {
                            values.Remove(change.Key);
                        }
                        else
                        {
                            values[change.Key] = change.Value;
                        }
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(_prefs._path));
                    File.WriteAllText(_prefs._path, JsonSerializer.Serialize(values));
                    _prefs._values = values;
                }
            }
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        const string DownloadsProvider = "com.android.providers.downloads";

        // Whether the downloads provider is on the device (or visible to the app); a test may take it off.
        public static bool DownloadsProviderInstalled { get; set; } = true;

        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            // Any other package throws here, even one installed on a real device, and the flags
            // are ignored.
            if (packageName != DownloadsProvider || !DownloadsProviderInstalled)
            {
                throw new NameNotFoundException(packageName);
            }

            return new ApplicationInfo { Enabled = true };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public bool Enabled { get; set; }
    }

    public enum LaunchMode
    {
        SingleTop = 1,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
    }
}
