/*
 * Points the cache folder and the three database paths into a new temporary folder for each
 * instance, so separate instances share no data.
 */
using IxveTec.Configuration;

namespace Normevia.Tests.Support;

/// <summary>
/// The core's configuration rooted in a new temporary folder, for tests below the app.
/// </summary>
public class TestConfiguration : BaseAppConfiguration
{
    public string RootPath { get; }

    public override string AppExternalStoragePath => "";

    public TestConfiguration()
    {
        RootPath = Directory.CreateTempSubdirectory("normevia-test-").FullName;
        AppCacheDirectoryPath = Path.Combine(RootPath, "caches");
        AppDatabasePath = Path.Combine(RootPath, DEFAULT_APP_DATABASE_NAME);
        AppBookStorageIndexDatabasePath = Path.Combine(RootPath, DEFAULT_APP_BOOK_STORAGE_INDEX_DATABASE_NAME);
        AppContentCacheIndexDatabasePath = Path.Combine(RootPath, DEFAULT_APP_CONTENT_CACHE_INDEX_DATABASE_NAME);
        DeviceId = "test-device";
    }

    /// <summary>
    /// Free space is that of the drive holding RootPath, whatever path is asked for.
    /// </summary>
    public override long GetFreeSpaceByPath(string path) => new DriveInfo(RootPath).AvailableFreeSpace;

    /// <summary>
    /// Total space is reported as the summed size of all files under the path, or 0 when the path
    /// does not exist.
    /// </summary>
    public override long GetTotalSpaceByPath(string path) =>
        Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories).Sum(x => new FileInfo(x).Length) : 0;
}
