/*
 * Keeps the book index repository in step with two sources: the remote book shelf and the book
 * files in local storage. The web pass replaces the web-sourced entries with a fresh shelf
 * whenever one can be fetched. The file pass first drops entries whose file is gone or was
 * re-created. It then reads the configuration of each file without an entry, in parallel, and adds
 * the results in batches. Both passes run on the thread pool through the async methods and check
 * the cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxveTec.Exceptions.Web;
using IxveTec.Mappers.Database;
using IxveTec.Models.Events;
using IxveTec.Models.Data;
using IxveTec.Models.Database.BookList;
using IxveTec.Models.Web.NormeviaWebService.V2.Responses;
using IxveTec.Providers;
using IxveTec.Services.Compression;
using IxveTec.Utils;
using IxveTec.Repositories;
using IxveTec.Configuration;
using IxveTec.Web;
using Newtonsoft.Json;

namespace IxveTec.Services.Indexers.Impl
{
    public class BookStorageIndexer : IBookStorageIndexer
    {
        /// <summary>
        /// Number of new entries collected before they are written to the repository in one
        /// AddRange call.
        /// </summary>
        public const int FILE_STORAGE_ADDING_CACHE_SIZE = 100;
        /// <summary>
        /// Maximum number of archives opened at the same time while indexing files.
        /// </summary>
        public const int DEF_PARALLEL_COUNT = 6;

        private IAppConfiguration AppConfig;
        private ILog Log;
        private IWebApi WebApi;
        private IFileSystemStorage FileStorage;
        private IBookIndexRepository BookListRepository;
        private ICompressionFactory CompressionFactory;

        public BookStorageIndexer(IAppConfiguration appConfig, ILog log, IWebApi webApi, IFileSystemStorage fileStorage, IBookIndexRepository bookListRepository, ICompressionFactory compressionFactory)
        {
            AppConfig = appConfig;
            Log = log;
            WebApi = webApi;
            FileStorage = fileStorage;
            BookListRepository = bookListRepository;
            CompressionFactory = compressionFactory;
        }

        private void ReplaceEntriesFromWebService(CancellationToken cancellationToken)
        {
            List<BookItemWebModel> webItems = null;

            // Skips the fetch when the service isn't reachable. A BasicWebException is logged and
            // leaves webItems null, while other exceptions propagate.
            if ( WebConnectionHelper.IsNormeviaAvailable() )
                try
                {
                    webItems = WebApi.GetBookShelf();
                }
                catch (BasicWebException e)
                {
                    Log.Error(GetType().Name, e.StackTrace);
                }

            // Checked after the fetch so that a run cancelled at this point leaves the repository
            // untouched.
            cancellationToken.ThrowIfCancellationRequested();

            // Old web entries are removed only when a new shelf arrived, so a failed fetch keeps
            // the previous list.
            if (webItems != null )
            {
                BookListRepository.RemoveRange(BookListRepository.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.webService));

                var tableItems = webItems.Select(x => BooksTableModelMapper.Map(x)).ToList();
                BookListRepository.AddRange(tableItems);
            }
        }

        private void RemoveUnusedFileStorageEntries(List<FileSystemStorageItem> fileItems, CancellationToken cancellationToken)
        {
            var toRemove = BookListRepository.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem)
                .Where(repositoryItem =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Entries are matched to files by name only.
                    var fileItem = fileItems.Where(x => x.Name == repositoryItem.BookFileName).FirstOrDefault();

                    // A changed creation time marks a replaced file. Its entry is removed here and
                    // rebuilt by AddMissingEntriesFromFileStorage, which reads the repository
                    // after this removal.
                    if (fileItem != null && fileItem.CreatedOn != repositoryItem.BookFileCreatedOn)
                        return true;

                    return fileItem == null; 
                }).ToList();

            cancellationToken.ThrowIfCancellationRequested();
            BookListRepository.RemoveRange(toRemove);
        }

        private void AddMissingEntriesFromFileStorage(List<FileSystemStorageItem> filesItems, CancellationToken cancellationToken, Action<IndexServiceOnProgressEventArgs> OnProgress)
        {
            int processingCounter = 0;
            var cache = new List<BooksTableModel>();
            var repositoryItems = BookListRepository.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem);

            ParallelOptions parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = DEF_PARALLEL_COUNT,
                CancellationToken = cancellationToken
            };


            Parallel.ForEach(filesItems, parallelOptions, fileItem =>
            {
                // Progress counts every file, including those already indexed, and may be raised
                // from several worker threads at once. With 250 files the counter runs from 1 to
                // 250 in no fixed file order.
                OnProgress?.Invoke(new IndexServiceOnProgressEventArgs(filesItems.Count, Interlocked.Increment(ref processingCounter), fileItem.Name));
                cancellationToken.ThrowIfCancellationRequested();

                // Checked against the list loaded before the loop; a file that already has an
                // entry is skipped.
                var exists = repositoryItems.Exists(x => x.BookFileName == fileItem.Name);

                if ( exists )
                    return;

                string configJson = null;

                try
                {
                    // A file that can't be opened, lacks the configuration file or holds invalid
                    // JSON is logged and skipped without stopping the other files.
                    using (var archReader = CompressionFactory.OpenArchive(fileItem, AppConfig.BookContentPassword))
                    using (var cfgStream = new global::System.IO.StreamReader(archReader.OpenItemStream(AppConfig.BookConfigurationFileName)))
                        configJson = cfgStream.ReadToEnd();

                    if (configJson != null)
                    {
                        BookStorageItemConfig config = JsonConvert.DeserializeObject<BookStorageItemConfig>(configJson);

                        lock (cache)
                            cache.Add(BooksTableModelMapper.Map(config, fileItem.Name, fileItem.CreatedOn));
                    }
                }
                catch (Exception e)
                {
                    Log.Info("AddMissingEntriesFromFileStorage", e.Message);
                }

                // Flushes under the lock once the cache reaches the batch size. With 250 new
                // files, two batches of about 100 go out here and the rest is written after the
                // loop.
                lock (cache)
                    if (cache.Count >= FILE_STORAGE_ADDING_CACHE_SIZE)
                    {
                        BookListRepository.AddRange(cache);
                        cache.Clear();

                        cancellationToken.ThrowIfCancellationRequested();
                    }
            });
                
            // Writes the remaining cached entries. If cancellation stops the loop, this line isn't
            // reached and those entries are dropped, while earlier batches stay.
            BookListRepository.AddRange(cache);
        }

        private void IndexWebServiceBooks(CancellationToken cancellationToken, bool forceRefresh)
        {
            // Forcing clears web entries first, so if the fetch then fails, the index holds no web
            // books.
            if (forceRefresh)
                BookListRepository.RemoveRange(BookListRepository.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.webService));

            ReplaceEntriesFromWebService(cancellationToken);
        }

        private void IndexFileStorageBooks(CancellationToken cancellationToken, Action<IndexServiceOnProgressEventArgs> OnProgress, bool forceRefresh)
        {
            var fileItems = FileStorage.GetSectionItems(FileSystemCacheSection.bookStorage);

            // Forcing clears all file entries, so every file is read again below.
            if (forceRefresh)
                BookListRepository.RemoveRange(BookListRepository.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem));

            // Removal runs before adding so that re-created files get fresh entries.
            RemoveUnusedFileStorageEntries(fileItems, cancellationToken);
            AddMissingEntriesFromFileStorage(fileItems, cancellationToken, OnProgress);
        }

        /// <summary>
        /// Exceptions, cancellation included, come back in the returned task instead of being
        /// thrown to the caller.
        /// </summary>
        public Task IndexWebServiceBooksAsync(CancellationToken cancellationToken, bool forceRefresh) => Task.Run(() =>
        {
            try
            {
                IndexWebServiceBooks(cancellationToken, forceRefresh);

                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        });

        public Task IndexFileStorageBooksAsync(CancellationToken cancellationToken, Action<IndexServiceOnProgressEventArgs> OnProgress, bool forceRefresh) => Task.Run(() =>
        {
            try
            {
                IndexFileStorageBooks(cancellationToken, OnProgress, forceRefresh);

                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        });
    }
}
