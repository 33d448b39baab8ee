/*
 * Holds the default application settings that other code reads through IAppConfiguration. These
 * are file names, directory names, cover widths, cache size limits and book content names. Paths
 * that depend on the platform are protected-set properties and abstract space queries, which a
 * platform subclass fills in. The storage paths are derived from them each time they are read. The
 * addition content settings come in through the constructor and default to
 * BaseAdditionContentConfiguration.
 */
using IxveTec.Exceptions.Common;
using IxveTec.Models.Data;
using System.IO;

namespace IxveTec.Configuration
{
    public abstract class BaseAppConfiguration : IAppConfiguration
    {
        /// <summary>
        /// Default widths for CoverWidthMax, CoverWidthMid and CoverWidthMin; a subclass can
        /// override those properties to change them.
        /// </summary>
        private const int COVER_WIDTH_MAX = 500;
        private const int COVER_WIDTH_MID = 300;
        private const int COVER_WIDTH_MIN = 150;

        /// <summary>
        /// 20971520 is 20 * 1024 * 1024 and the item limit 2097152 is 2 * 1024 * 1024, so the total
        /// limit is ten times the item limit.
        /// </summary>
        private const int DEFAULT_CONTENT_MEMORY_CACHE_TOTAL_SIZE = 20971520;
        private const int DEFAULT_CONTENT_MEMORY_CACHE_ITEM_SIZE = 2097152;
        /// <summary>
        /// 500 * 1024 * 1024 is 524288000, which still fits in an int.
        /// </summary>
        private const int DEFAULT_CONTENT_FS_CACHE_TOTAL_SIZE = (500 * 1024) * 1024;

        public const string DEFAULT_APP_DATABASE_NAME = "appData.db";
        public const string DEFAULT_APP_BOOK_STORAGE_INDEX_DATABASE_NAME = "bookStorageIndex.db";
        public const string DEFAULT_APP_CONTENT_CACHE_INDEX_DATABASE_NAME = "contentCacheIndex.db";

        public const string DEFAULT_APP_BOOK_COVERS_CACHE_DIR_ALIAS = "downloads";
        /// <summary>
        /// {0} is a String.Format placeholder, so formatting with "42" gives "42.image".
        /// </summary>
        public const string DEFAULT_APP_BOOK_COVERS_FILENAME_TEMPLATE = "{0}.image";

        public const string DEFAULT_APP_DOWNLOAD_TEMP_FILE_EXT = "tempdownload";
        public const string DEFAULT_APP_FILE_ENTRY_EXT = "entry";

        /// <summary>
        /// Directory names that the path properties below append to the cache or external storage
        /// directory.
        /// </summary>
        public const string DIR_BOOK_COVERS = "bookCovers";
        public const string DIR_BOOK_STORAGE = "bookStorage";
        public const string DIR_TEMP_DOWNLOADS = "tempDownloads";
        public const string DIR_TEMP_CONTENT = "tempContent";
        public const string DIR_COMMON = "common";


        public virtual string AppName => "Normevia";

        public virtual string BookStoreDefaultUrl => "https://bookstore.example/catalog/677/";

        /// <summary>
        /// DeviceId, the three database paths and the two base directories have protected setters
        /// that this class never assigns; a subclass must set them before they are read.
        /// </summary>
        public virtual string DeviceId { get; protected set; }

        public virtual string AppDatabasePath { get; protected set; }

        public virtual string AppBookStorageIndexDatabasePath { get; protected set; }

        public virtual string AppContentCacheIndexDatabasePath { get; protected set; }

        /// <summary>
        /// Derived paths are recomputed on every read, so they follow any later change to
        /// AppCacheDirectoryPath.
        /// </summary>
        public virtual string AppBookCoversStoragePath => Path.Combine(AppCacheDirectoryPath, DIR_BOOK_COVERS);

        /// <summary>
        /// With an external path such as "/ext" the result is "/ext/&lt;AppName&gt;/bookStorage";
        /// with an empty one it falls back to "&lt;cache&gt;/bookStorage". AppExternalStoragePath
        /// must not be null, or .Length throws.
        /// </summary>
        public virtual string AppBookStoragePath => AppExternalStoragePath.Length > 0 ? Path.Combine(AppExternalStoragePath, AppName, DIR_BOOK_STORAGE) : Path.Combine(AppCacheDirectoryPath, DIR_BOOK_STORAGE);

        public virtual string AppTempContentStoragePath => Path.Combine(AppCacheDirectoryPath, DIR_TEMP_CONTENT);

        public virtual string AppCommonDataStoragePath => Path.Combine(AppCacheDirectoryPath, DIR_COMMON);

        public virtual string AppExternalStoragePath { get; protected set; }

        public virtual string AppCacheDirectoryPath { get; protected set; }

        /// <summary>
        /// Platform subclasses report the total and free space for a path.
        /// </summary>
        public abstract long GetTotalSpaceByPath(string path);

        public abstract long GetFreeSpaceByPath(string path);

        public virtual string AppBookCoversCacheDirAlias => DEFAULT_APP_BOOK_COVERS_CACHE_DIR_ALIAS;

        public virtual string AppBookCoversFilenameTemplate => DEFAULT_APP_BOOK_COVERS_FILENAME_TEMPLATE;

        public virtual string DownloadTempFileExt => DEFAULT_APP_DOWNLOAD_TEMP_FILE_EXT;

        public virtual string DefaultFileEntryExt => DEFAULT_APP_FILE_ENTRY_EXT;

        public virtual int SearchQuerySubmitDelay => 2000;

        public virtual int CoverWidthMax => COVER_WIDTH_MAX;
        public virtual int CoverWidthMid => COVER_WIDTH_MID;
        public virtual int CoverWidthMin => COVER_WIDTH_MIN;

        /// <summary>
        /// These book content names are not virtual, so subclasses cannot change them.
        /// </summary>
        public string BookContentPassword => "<BOOK_CONTENT_PASSWORD>";
        public string BookAdditionContentDirName => "__addition";
        public string BookCoverName => "cover";
        public string BookConfigurationFileName => "config.json";
        public string BookPageNumberAttributeName => "russo-reader-page-number";
        public string BookPageTaskAttributeName => "data-test";

        public virtual int ContentMemoryCacheTotalMaxSize => DEFAULT_CONTENT_MEMORY_CACHE_TOTAL_SIZE;

        public virtual int ContentMemoryCacheItemMaxSize => DEFAULT_CONTENT_MEMORY_CACHE_ITEM_SIZE;

        public virtual int ContentFSCacheTotalMaxSize => DEFAULT_CONTENT_FS_CACHE_TOTAL_SIZE;

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public IAdditionContentConfiguration AdditionContent { get; private set; }

        /// <summary>
        /// The parameterless constructor chains to the other one with a
        /// BaseAdditionContentConfiguration, so AdditionContent is never left unset on this path.
        /// </summary>
        public BaseAppConfiguration() : this (new BaseAdditionContentConfiguration())
        {}

        public BaseAppConfiguration(IAdditionContentConfiguration additionContent)
        {
            AdditionContent = additionContent;
        }
    }
}
