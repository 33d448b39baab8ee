/*
 * Builds a cache of cover thumbnails for books in the index repository, taking covers from the web
 * service or from inside downloaded book archives. The public Index*Async methods run BeginIndex
 * on the thread pool, which reads the cached thumbnail names once and then processes repository
 * items in parallel, skipping items whose cached thumbnail still validates. For the rest,
 * DownloadWorker fetches image bytes by item source, shrinks them with the graphics service,
 * stores the result in the bookCovers section and reports the course id through the progress
 * callback. Per-item errors are logged and skipped.
 */
using HtmlAgilityPack;
using IxveTec.Configuration;
using IxveTec.Models.Database;
using IxveTec.Models.Database.BookList;
using IxveTec.Models.Enums;
using IxveTec.Models.Events;
using IxveTec.Providers;
using IxveTec.Repositories;
using IxveTec.Services.Compression;
using IxveTec.Services.Graphics;
using IxveTec.Utils;
using IxveTec.Web;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Services.Indexers.Impl
{
    public class BookCoversIndexer : IBookCoversIndexer
    {
        /// <summary>
        /// Max thumbnail image data size
        /// </summary>
        public const int MAX_THUMBNAIL_READ_BUFFER_SIZE = 204800; // 200k
        /// <summary>
        /// Default parallel thread count
        /// </summary>
        public const int DEF_PARALLEL_COUNT = 6;

        IAppConfiguration AppConfig;
        ILog Log;
        IBookIndexRepository IndexRepo;
        IWebApi WebApi;
        IFileSystemStorage FileStorage;
        IGraphicsService GraphicsService;
        ICompressionFactory CompressionFactory;

        public BookCoversIndexer(IAppConfiguration appConfiguration, ILog log, IxveTec.Web.IWebApi webApi, IFileSystemStorage fileStorage, IBookIndexRepository indexRepo, IGraphicsService graphicsConverter, ICompressionFactory compressionFactory)
        {
            AppConfig = appConfiguration;
            Log = log;
            WebApi = webApi;
            FileStorage = fileStorage;
            IndexRepo = indexRepo;
            GraphicsService = graphicsConverter;
            CompressionFactory = compressionFactory;
        }

        // detect if thumbnail file name corresponds repository entity
        private bool IsCoverForBookEntity(string fileName, string? courseId)
        {
            // Case-insensitive compare against the name the template gives for this course; a null
            // course id is formatted as an empty string, and a null file name never matches.
            return fileName?.ToLower() == this.MakeImageCoverFileName(courseId ?? "").ToLower();
        }

        /// <summary>
        /// Returns null without calling the web service when the entry or its course id is missing;
        /// covers are requested at mid quality.
        /// </summary>
        private byte[]? FetchImageBytesFromWebService(BooksTableModel entry)
        {
            if (entry == null || entry.CourseId == null)
            {
                return null;
            }
            return WebApi.GetBookCoverImage(entry.CourseId, BookCoverQuality.mid);
        }

        /// <summary>
        /// Needs both the book file name and the cover path inside the archive, and returns null if
        /// either is missing or the book file is not in the bookStorage section.
        /// </summary>
        private byte[]? FetchImageBytesFromFileItem(BooksTableModel entry)
        {
            if (entry == null || entry.BookFileName == null || entry.CoverUrl == null)
            {
                return null;
            }
            var bookFileItem = FileStorage.FindStorageItemByFullName(entry.BookFileName, FileSystemCacheSection.bookStorage);
            if (bookFileItem == null)
            {
                return null;
            }
            // get cover image from book archive
            var coverImageFilePath = $"{AppConfig.BookAdditionContentDirName}/{entry.CoverUrl ?? ""}";
            // The archive is opened with the configured content password and closed once the
            // single cover entry has been read.
            using (var reader = CompressionFactory.OpenArchive(bookFileItem, AppConfig.BookContentPassword))
            {
                return reader.ReadItemBytes(coverImageFilePath);
            }
        }

        private string MakeImageCoverFileName(string courseId)
        {
            // The course id fills the configured file name template; the same name is used both to
            // save a cover and to recognise it in the cache.
            return String.Format(AppConfig.AppBookCoversFilenameTemplate, courseId);
        }

        /// <summary>
        /// A cover is valid only if it exists in the bookCovers section, is no larger than
        /// MAX_THUMBNAIL_READ_BUFFER_SIZE and its bytes pass the graphics service's thumbnail
        /// check; a read error is logged and also returns false, so the caller fetches the cover
        /// again.
        /// </summary>
        private bool IsCoverFileValid(string? coverFileName)
        {
            if (coverFileName == null) return false;

            try
            {
                // check is thumb image already exist
                var cachedCoverItem = FileStorage.FindStorageItemByFullName(coverFileName, FileSystemCacheSection.bookCovers);
                if (cachedCoverItem == null || cachedCoverItem.Length > MAX_THUMBNAIL_READ_BUFFER_SIZE) return false;
                using (var fileStream = File.Open(cachedCoverItem.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var itemBytes = new byte[cachedCoverItem.Length];
                    fileStream.Read(itemBytes, 0, itemBytes.Length);
                    return GraphicsService.IsImageThumbnailValid(itemBytes);
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Handles one repository item; every exception, including cancellation, is logged and
        /// swallowed so one failed book does not stop the parallel loop.
        /// </summary>
        private void DownloadWorker(bool isWebServiceAvailable, CancellationToken cancellationToken, BooksTableModel repoItem, Action<IndexServiceOnProgressEventArgs> onProgress)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                byte[]? coverBytes = null;
                // fetch cover image data
                try
                {
                    // Any source other than fileSystem falls into the web service branch, which
                    // yields null when the service was unreachable at the start of the run.
                    switch (repoItem.ItemSource)
                    {
                        case BookIndexRepositoryItemSourceEnum.webService:
                        default:
                            coverBytes = isWebServiceAvailable ? FetchImageBytesFromWebService(repoItem) : null;
                            break;
                        case BookIndexRepositoryItemSourceEnum.fileSystem:
                            coverBytes = FetchImageBytesFromFileItem(repoItem);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // A fetch failure leaves coverBytes null, so nothing is saved and no progress
                    // is reported for this item.
                    Log.Error("Image Fetching", e.Message);
                }

                // Checked again after fetching so a cancelled run skips conversion and saving.
                cancellationToken.ThrowIfCancellationRequested();

                // covert cover to thumbnail
                if (coverBytes != null)
                {
                    coverBytes = GraphicsService.MakeImageThumbnail(coverBytes);
                    if (coverBytes != null)
                    {
                        var cachedImageFilePath = this.MakeImageCoverFileName(repoItem.CourseId);
                        // save image data to cache
                        FileStorage.AddSectionEntry(cachedImageFilePath, coverBytes, FileSystemCacheSection.bookCovers);
                        // Progress carries zero counts and only the course id of the cover just
                        // cached.
                        onProgress?.Invoke(new IndexServiceOnProgressEventArgs(0, 0, repoItem.CourseId));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Book Covers Indexing", e.Message);
                // just skip
            }
        }

        private void BeginIndex(CancellationToken cancellationToken, BookIndexRepositoryItemSourceEnum? itemSource, Action<IndexServiceOnProgressEventArgs> onProgress, bool forceRefresh)
        {
            // Availability is checked once per run and shared by all workers.
            bool isWebServiceAvailable = WebConnectionHelper.IsNormeviaAvailable();
            // Cached names are read once before the loop; covers saved during this run are not in
            // this list.
            var cachedThumbnailsList = FileStorage.GetSectionItems(FileSystemCacheSection.bookCovers);
            var cachedThumbnailsNames = cachedThumbnailsList.Select(x => x.Name).ToList();

            // A null source indexes every repository item regardless of its source.
            var repoItems = (itemSource != null) ? IndexRepo.GetAllByItemSource(itemSource.Value) : IndexRepo.GetAll();
            var po = new ParallelOptions();
            po.MaxDegreeOfParallelism = DEF_PARALLEL_COUNT;
            po.CancellationToken = cancellationToken;
            // At most DEF_PARALLEL_COUNT (6) items run at once; cancelling the token stops new
            // iterations and makes ForEach throw OperationCanceledException.
            Parallel.ForEach(repoItems, po, (repoItem) =>
            {
                // Unless forceRefresh is set, items without a course id and items whose cached
                // thumbnail validates are skipped; with forceRefresh every item goes to
                // DownloadWorker and its cover is fetched again.
                var existedCoverItemName = cachedThumbnailsNames.Where(x => this.IsCoverForBookEntity(x, repoItem?.CourseId)).FirstOrDefault();
                // covers is not exist?
                if (forceRefresh == false &&
                    (repoItem.CourseId == null ||
                     this.IsCoverFileValid(existedCoverItemName)))
                {
                    // already handled
                    return;
                }
                this.DownloadWorker(isWebServiceAvailable, cancellationToken, repoItem, onProgress);
            });
        }

        /// <summary>
        /// Task.Run unwraps the inner task, so an exception thrown by BeginIndex, cancellation
        /// included, ends the returned task as faulted with that exception.
        /// </summary>
        public Task IndexWebServiceCoversAsync(global::System.Threading.CancellationToken cancellationToken, Action<IxveTec.Models.Events.IndexServiceOnProgressEventArgs> onProgress, bool forceRefresh)
        {
            return Task.Run(() =>
            {
                try
                {
                    this.BeginIndex(cancellationToken, BookIndexRepositoryItemSourceEnum.webService, onProgress, forceRefresh);
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            });
        }

        /// <summary>
        /// Same flow as IndexWebServiceCoversAsync, limited to items whose source is the book file
        /// storage.
        /// </summary>
        public Task IndexBookStorageCoversAsync(global::System.Threading.CancellationToken cancellationToken, Action<IxveTec.Models.Events.IndexServiceOnProgressEventArgs> onProgress, bool forceRefresh)
        {
            return Task.Run(() =>
            {
                try
                {
                    this.BeginIndex(cancellationToken, BookIndexRepositoryItemSourceEnum.fileSystem, onProgress, forceRefresh);
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            });
        }
    }
}
