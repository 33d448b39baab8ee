/*
 * Locates downloaded book archives in the file-system cache, unpacks their manifest content into a
 * per-course temp folder, and keeps per-book extra data and bookmarks in the app database. A
 * course id is resolved through the book index to a file name and then to a cached file.
 * PrepareContent writes into the tempContent section under a content-{courseId} folder, which
 * IsContentReady later probes. Extra data are upserted by course id, while each bookmark is stored
 * under a fresh GUID that also serves as its entry id.
 */
using IxveTec.Configuration;
using IxveTec.Models.Data;
using IxveTec.Models.Data.Compression;
using IxveTec.Models.Database.BookList;
using IxveTec.Providers.Database;
using IxveTec.Repositories;
using IxveTec.Services.Compression;
using IxveTec.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxveTec.Providers
{
    public class BookStorage : IBookStorage
    {
        private ILog Log;
        private IFileSystemStorage FileSystemStorage;
        private IAppDatabase AppDatabase;
        private IBookIndexRepository BookIndex;
        private IAppConfiguration AppConfig;
        private ICompressionFactory CompressionFactory;

        public BookStorage(ILog log, IFileSystemStorage fileSystemStorage, IAppDatabase appDatabase, IBookIndexRepository bookIndex, IAppConfiguration appConfig, ICompressionFactory compressionFactory)
        {
            this.Log = log;
            this.FileSystemStorage = fileSystemStorage;
            this.AppDatabase = appDatabase;
            this.BookIndex = bookIndex;
            this.AppConfig = appConfig;
            this.CompressionFactory = compressionFactory;
        }

        /// <summary>
        /// Only index entries whose source is the file system are considered. Null comes back when
        /// no such entry has the course id, and also when its file is missing from the bookStorage
        /// section.
        /// </summary>
        public BookStorageItem FindItemByCourseId(string id)
        {
            var indexItem = BookIndex.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem).Where(x => x.CourseId == id).FirstOrDefault();
            
            if(indexItem == null)
            {
                return null;
            }

            var fsItem = FileSystemStorage.FindStorageItemByFullName(indexItem.BookFileName, FileSystemCacheSection.bookStorage);
            if(fsItem == null)
            {
                return null;
            }

            return new BookStorageItem(fsItem.Length, fsItem, CompressionFactory, AppConfig);
        }
        /// <summary>
        /// PrepareContent and IsContentReady both build paths from this name, for example
        /// content-42 for course 42. Content extracted by one is found by the other only because
        /// both get the same name here.
        /// </summary>
        private string GetBookSectionName(string courseId)
        {
            return $"content-{courseId}";
        }

        public void PrepareContent(BookStorageItem item)
        {
            // Manifest hrefs and archive keys are compared after slashes are turned into
            // backslashes and the text is lowercased. So OEBPS/Text/Ch1.xhtml in the manifest
            // matches an archive key oebps\text\ch1.xhtml.
            Func<string, string> normalize = (string txt) => { return txt.Replace("/", "\\").ToLower(); };

            try
            {
                /* prepare content */
                using (var archive = CompressionFactory.OpenArchive(item.FileSystemItem, AppConfig.BookContentPassword))
                {
                    // Only archive entries named in the manifest are extracted; every other entry
                    // in the archive is skipped.
                    var items = archive.GetItems()
                        .Where(arcItem => item.Content.ManifestItems.Exists(m => normalize(m.Href) == normalize(arcItem.Key)))
                        .ToList();

                    string tempDir = FileSystemStorage.GetSectionPath(FileSystemCacheSection.tempContent, "");
                    foreach (var contentItem in items)
                    {
                        string tempFname = TextFormatHelper.NormalizePathString(contentItem.Key);
                        // The entry key is normalized by TextFormatHelper and placed under the
                        // temp section's content-{courseId} folder. Missing parent folders are
                        // created for each entry.
                        string destPath = Path.Combine(tempDir, Path.Combine(GetBookSectionName(item.Config.CourseId), tempFname));
                        string destDir = Path.GetDirectoryName(destPath);
                        if (!Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }

                        using (var outStream = File.Create(destPath))
                        {
                            // The continue sits inside the using block, so an empty entry still
                            // leaves a created, empty file on disk.
                            if (contentItem.Size == 0)
                            {
                                continue;
                            }
                            using (var inStream = archive.OpenItemStream(contentItem))
                            {
                                StreamHelper.CopyStream(inStream, outStream);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the whole tempContent section is purged, not just this course's
                // folder, so content prepared for other books is removed as well. The error is
                // then logged and rethrown.
                FileSystemStorage.PurgeSection(FileSystemCacheSection.tempContent);
                Log.Error("PrepareContent", ex.Message);
                throw ex;
            }
        }

        public bool IsContentReady(string id)
        {
            /* check first available spine item */
            var bookItem = FindItemByCourseId(id);
            
            if(bookItem == null)
            {
                return false;
            }

            // A book with no spine items counts as ready. Otherwise the first item decides, by
            // whether its manifest href exists under the course's folder in tempContent.
            foreach (var spineItem in bookItem.Content.SpineItems)
            {
                /* 1. try to get corresponding manifest item */
                var manifestItem = bookItem.Content.ManifestItems.Find(x => x.Id == spineItem.idref);
                // return false if belongings manifest item not found
                if (manifestItem == null)
                {
                    return false;
                }
                return this.FileSystemStorage.IsFileExistsInStorage(Path.Combine(GetBookSectionName(id), manifestItem.Href), FileSystemCacheSection.tempContent);                
            }
            return true;
        }

        public BookExtraData GetBookExtra(string courseId)
        {
            var internalItem = AppDatabase.GetDataFromCollection<BookExtraData>().Find(item => item.Data.CourseId == courseId);
            if(internalItem == null)
            {
                return null;
            }
            return internalItem.Data;
        }

        /// <summary>
        /// Upsert keyed by CourseId: an existing entry's collection id is reused, otherwise null is
        /// passed.
        /// </summary>
        public void StoreBookExtra(BookExtraData data)
        {
            var internalItem = AppDatabase.GetDataFromCollection<BookExtraData>().Find(item => item.Data.CourseId == data.CourseId);
            AppDatabase.StoreDataToCollection(internalItem?.Id, data);
        }

        public void StoreBookmark(string courseId, BookmarkCollectionItem item)
        {
            // The same GUID becomes the collection id and the item's EntryId. That is why
            // FindBookmarkByEntryId can match on the collection id and DeleteBookmark can remove
            // by EntryId.
            string id = Guid.NewGuid().ToString();
            item.EntryId = id;
            AppDatabase.StoreDataToCollection(id, item);
        }

        public List<BookmarkCollectionItem> GetBookmarksList(string courseId, string userId)
        {
            var collection = AppDatabase.GetDataFromCollection<BookmarkCollectionItem>();
            if(collection == null)
            {
                return null;
            }

            // An empty courseId selects every bookmark of the user; otherwise both the course and
            // the user must match.
            return (from c in collection
                    where ((c.Data.UserId == userId && courseId.Length == 0) || (((c.Data.CourseId == courseId) && (c.Data.UserId == userId))))
                    select c.Data).ToList();
        }

        public BookmarkCollectionItem FindBookmarkByEntryId(string entryId)
        {
            var collection = AppDatabase.GetDataFromCollection<BookmarkCollectionItem>();
            if (collection == null)
            {
                return null;
            }

            return (from c in collection.Where(x=> x.Id == entryId)
                    select c.Data).FirstOrDefault();
        }
        public void DeleteBookmark(string entryId)
        {
            AppDatabase.RemoveEntryFromCollection(entryId);
        }
    }
}
