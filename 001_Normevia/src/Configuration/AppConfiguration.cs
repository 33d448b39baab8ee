/*
 * Supplies Android storage paths, a device identifier and disk-space figures to the shared
 * configuration base. The constructor puts the caches folder and all three databases under the
 * app's internal files directory, and DeviceId holds the MD5 of the Android ID rather than the ID
 * itself. Free space comes from filesystem statistics; total space is the summed size of files
 * under a path.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using IxveTec.Configuration;
using IxveTec.Utils;
using System;
using System.Text;

namespace Normevia.Configuration {
    public class AppConfiguration : BaseAppConfiguration {
        private string _androidAppCacheDir;
        private string _androidAppFilesDir;

        public override string AppExternalStoragePath {
            get {
                return "";
            }
        }

        public AppConfiguration(Context context) {
            _androidAppCacheDir = context.CacheDir.AbsolutePath;
            _androidAppFilesDir = context.FilesDir.AbsolutePath;
            // The caches folder sits under FilesDir, not CacheDir.
            AppCacheDirectoryPath = System.IO.Path.Combine(_androidAppFilesDir, "caches");
            AppDatabasePath = System.IO.Path.Combine(_androidAppFilesDir, DEFAULT_APP_DATABASE_NAME);
            AppBookStorageIndexDatabasePath = System.IO.Path.Combine(_androidAppFilesDir, DEFAULT_APP_BOOK_STORAGE_INDEX_DATABASE_NAME);
            AppContentCacheIndexDatabasePath = System.IO.Path.Combine(_androidAppFilesDir, DEFAULT_APP_CONTENT_CACHE_INDEX_DATABASE_NAME);
            var deviceId = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
            DeviceId = MD5Helper.CreateMD5(deviceId);
        }

        public string GetAndroidDownloadsDir() {
            try {
                // Null when the public Downloads directory is unavailable or the call throws.
                return Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads)?.AbsolutePath;
            }
            catch (Exception ex) {
                return null;
            }

        }

        public override long GetFreeSpaceByPath(string path) {
            using var statFs = new StatFs(path);

            // Available blocks times block size, e.g. 1000 blocks of 4096 bytes gives 4,096,000
            // bytes.
            return statFs.AvailableBlocksLong * statFs.BlockSizeLong;
        }

        /// <summary>
        /// Recursive sum of file lengths in path and its subdirectories; an exception stops
        /// counting at that level and returns what was summed so far, or 0.
        /// </summary>
        public override long GetTotalSpaceByPath(string path) {
            long size = 0;
            try {
                var files = System.IO.Directory.GetFiles(path);
                for (int i = 0; i < files.Length; i++) {
                    System.IO.FileInfo fi = new System.IO.FileInfo(files[i]);
                    size = size + fi.Length;
                }
                var dirs = System.IO.Directory.GetDirectories(path);
                for (int i = 0; i < dirs.Length; i++) {
                    size = size + GetTotalSpaceByPath(dirs[i]);
                }
            }
            catch (Exception ex) { 
            }

            return size;
        }

    }
}
