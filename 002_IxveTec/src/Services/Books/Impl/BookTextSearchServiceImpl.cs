/*
 * Searches a book's pages for text one page at a time in spine order, wrapping around the book.
 * Initialize opens the book's archive once. StartSearch then cancels any running search and waits
 * on a one-slot semaphore so searches never overlap. It runs FindNextSpineItemAsync on the thread
 * pool and reports the found index, or -1, through events. Dispose cancels the search and closes
 * the archive.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using HtmlAgilityPack;
using IxveTec.Models.Data.Books;
using IxveTec.Repositories;
using IxveTec.Services.Compression;
using IxveTec.Exceptions;
using IxveTec.Configuration;
using IxveTec.Models.Enums;
using IxveTec.Providers;

namespace IxveTec.Services.Books.Impl
{
    public class BookTextSearchServiceImpl : IBookTextSearchService, IDisposable
    {
        public event Action<int> OnSearchResult;
        public event Action OnSearchStart;
        public event Action OnSearchStop;

        private readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        private ILog Log;
        private IAppConfiguration AppConfig;
        private ICompressionFactory CompressionFactory;
        private IBookFileRepository BookFileRepository;
        private IBookLoaderFactory BookLoaderFactory;

        private BaseBookEntry Book;
        private FileSystemStorageItem BookFileItem;
        private IArchiveReader Archive;
        private CancellationTokenSource TokenSource;
        /// <summary>
        /// True while a search holds a token source; StartSearch clears it when the search ends.
        /// </summary>
        public bool IsSearchRunning { get => TokenSource != null; }


        public BookTextSearchServiceImpl(ILog log, IAppConfiguration appConfig, ICompressionFactory compressionFactory, IBookFileRepository bookFileRepository, IBookLoaderFactory bookLoaderFactory)
        {
            Log = log;
            AppConfig = appConfig;
            CompressionFactory = compressionFactory;
            BookFileRepository = bookFileRepository;
            BookLoaderFactory = bookLoaderFactory;
        }


        public void Initialize(BaseBookEntry book)
        {
            // An instance serves a single book, so a second Initialize call throws.
            if (Book != null)
                throw new NotSupportedException();

            Book = book ?? throw new BookNotFoundException();
            BookFileItem = BookFileRepository.FindById(Book.CourseId);
            Archive = CompressionFactory.OpenArchive(BookFileItem, AppConfig.BookContentPassword);
        }
        public void Initialize(String courseId)
        {
            // Checked before loading so that a repeat call fails without opening the book again.
            if (Book != null)
                throw new NotSupportedException();

            Initialize(BookLoaderFactory.Load(courseId));
        }


        private string GetItemTextBySpineIndex(int index, BookContentPageVariantsEnum variant)
        {
            var item = Book.FindItemBySpineIndex(index, variant);

            // Null when the spine index has no item for this variant; the search then moves on to
            // the next page.
            if (item == null)
                return null;

            using (var s = Archive.OpenItemStream(item.FilePath))
            using (var r = new global::System.IO.StreamReader(s))
                return r.ReadToEnd();
        }

        public Task<int> FindNextSpineItemAsync(int startIndex, string text, BookContentPageVariantsEnum variant, TextSearchDirectionEnum direction, CancellationToken ct) => Task.Run(() =>
        {
            // Matching is a case-insensitive substring test: both the query and the page body text
            // are lowercased.
            text = text.ToLower().Trim();

            // Backward searches start one page before the current one, and forwardFromCurrent
            // includes the current page. Every other direction starts at the next page.
            switch (direction)
            {
                case TextSearchDirectionEnum.backwardFromPrevious:
                    startIndex = startIndex - 1;
                    break;
                case TextSearchDirectionEnum.forwardFromCurrent:
                    break;
                default:
                    startIndex = startIndex + 1;
                    break;
            }

            // Out-of-range starts wrap: with 5 pages, -1 becomes 4 and 5 becomes 0. With no pages
            // the start is 0.
            startIndex = startIndex < 0 ? Math.Max(0, Book.NavigationItemsCount - 1) : startIndex >= Book.NavigationItemsCount ? 0 : startIndex;

            int index = startIndex;

            do
            {
                ct.ThrowIfCancellationRequested();

                // A page that fails to read or parse is logged and skipped, but cancellation is
                // rethrown so that it ends the whole search.
                try
                { 
                    var itemContent = GetItemTextBySpineIndex(index, variant);

                    if (itemContent != null && itemContent.Length > 0)
                    {
                        HtmlDocument itemHtml = new HtmlAgilityPack.HtmlDocument();

                        itemHtml.LoadHtml(itemContent);
                        var itemNodes = itemHtml.DocumentNode.Descendants();
                        // Only text inside the body element counts, so text in the head such as
                        // the title is not matched.
                        var body = itemNodes.Where(x => x.Name.ToLower() == "body").FirstOrDefault();

                        if (body != null)
                            if (body.InnerText.ToLower().IndexOf(text) > -1)
                                return index;
                    }
                }
                catch (OperationCanceledException e) { throw e; }
                catch (Exception e)
                { Log.Error(e.Message); }

                // Step one page and wrap: with 5 pages, going forward from 4 gives 5, which wraps
                // to 0, and going backward from 0 gives -1, which wraps to 4. The loop stops on
                // returning to the start page, so each page is checked once.
                index = ((direction == TextSearchDirectionEnum.backwardFromPrevious) ? index-1 : index+1);
                index = (index >= 0) ? index : ( Book.NavigationItemsCount > 0) ? Book.NavigationItemsCount -1 : 0;
                index = (index < Book.NavigationItemsCount) ? index : 0;
            } while (index != startIndex);

            // No page contains the text.
            return -1;
        });

        public void Stop()
        {
            TokenSource?.Cancel();
        }

        public async void StartSearch(int startIndex, string text, BookContentPageVariantsEnum variant, TextSearchDirectionEnum direction)
        {
            // Cancels a running search; the new one then waits on the semaphore until the old one
            // has released it.
            Stop();

            try
            {
                await Semaphore.WaitAsync();
                OnSearchStart?.Invoke();

                TokenSource = new CancellationTokenSource();
                // The token is created only after the semaphore is held, so another search can't
                // replace it while this one runs.
                var requestedIndex = await FindNextSpineItemAsync(startIndex, text, variant, direction, TokenSource.Token);

                // Not raised when the search is cancelled or fails; those cases only reach the
                // log.
                OnSearchResult?.Invoke(requestedIndex);
            }
            catch (Exception e)
            {
                Log.Error(GetType().Name + " " + e.Message);
            }
            finally
            {
                // Cleared before release so the next search sets its own token. OnSearchStop fires
                // whatever the outcome.
                TokenSource = null;
                Semaphore.Release();

                OnSearchStop?.Invoke();
            }
        }

       public void Dispose()
        {
            Stop();
            Archive?.Dispose();
        }
    }
}
