/*
 * Lists every setting the rest of the code reads: app name and store URL, device id, the three
 * database paths, storage directories, temporary and entry file extensions, the cover cache alias
 * and file name template, search delay, cover widths, book content names, cache size limits,
 * addition content names and the two free-space queries.
 */
namespace IxveTec.Configuration
{
    public interface IAppConfiguration
    {
        string AppName { get; }
        string BookStoreDefaultUrl { get; }
        string DeviceId { get; }
        string AppDatabasePath { get; }
        string AppBookStorageIndexDatabasePath { get; }
        string AppContentCacheIndexDatabasePath { get; }
        string AppBookCoversStoragePath { get; }
        string AppBookStoragePath { get; }
        string AppTempContentStoragePath { get; }
        string AppCommonDataStoragePath { get; }
        string AppExternalStoragePath { get; }
        string DownloadTempFileExt { get; }
        string DefaultFileEntryExt { get; }
        /// <summary>
        /// AppCacheDirectoryPath is the base that the book covers, temporary content and common
        /// data paths are built from in BaseAppConfiguration.
        /// </summary>
        string AppCacheDirectoryPath { get; }

        string AppBookCoversCacheDirAlias { get; }
        string AppBookCoversFilenameTemplate { get; }

        int SearchQuerySubmitDelay { get; }

        int CoverWidthMax { get; }
        int CoverWidthMid { get; }
        int CoverWidthMin { get; }

        string BookContentPassword { get; }
        string BookAdditionContentDirName { get; }
        string BookCoverName { get; }
        string BookConfigurationFileName { get; }
        string BookPageNumberAttributeName { get; }
        string BookPageTaskAttributeName { get; }

        /// <summary>
        /// Cache limits for content held in memory, per item and in total, and for content on the
        /// file system.
        /// </summary>
        int ContentMemoryCacheTotalMaxSize { get; }
        int ContentMemoryCacheItemMaxSize { get; }
        int ContentFSCacheTotalMaxSize { get; }

        IAdditionContentConfiguration AdditionContent { get; }

        /// <summary>
        /// Both space queries take a path and return a long; BaseAppConfiguration leaves them
        /// abstract, so each platform supplies them.
        /// </summary>
        long GetTotalSpaceByPath(string path);
        long GetFreeSpaceByPath(string path);
    }
}
