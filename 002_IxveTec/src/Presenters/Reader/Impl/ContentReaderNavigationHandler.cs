/*
 * Resolves spine positions of the open book to content file paths and sends navigation requests
 * through an IParent, which holds the current and saved spine index, the book, the server endpoint
 * and the actual navigation. Each navigation method builds a URL from ServerEndpoint plus an item
 * path and calls Parent.NavigateTo. Some methods first put a context record (scroll offset, test
 * id, epub id, printed page number or search text) into ParamsQueue. When the view reports a
 * loaded URL through OnUpdateViewUrl, the handler recomputes the spine index and dequeues at most
 * one record to hand to OnDocumentLoaded, so records pair with loads in queue order.
 * OnOverrideRedirect maps requested content pages to the path of the item for their spine index.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Linq;
using IxveTec.Models.Data.Books;
using IxveTec.Models.Views;

namespace IxveTec.Presenters.Reader.Impl
{
    class ContentReaderNavigationHandler: IDisposable
    {
        /// <summary>
        /// Owner of the reader state: the handler reads the book, orientation and endpoint from it,
        /// writes both spine indexes back into it, and leaves the loading itself to NavigateTo.
        /// </summary>
        public interface IParent
        {
            int CurrentSpineIndex { get; set; }
            int SavedSpineIndex { get; set; }
            Uri ServerEndpoint { get; }
            BaseBookEntry? Book { get; }
            BookContentPageVariantsEnum ScreenOrientationVariant { get; }
            void NavigateTo(Uri uri);
            void OnDocumentLoaded(Uri url, ContentPageViewContextDataModel? savedData);
        }

        public IParent Parent { get; private set; }


        public Uri CurrentViewUrl { get; private set; }


        /// <summary>
        /// Called with the URL the view has just loaded. The current index becomes -1 when the URL
        /// maps to no spine item, and the saved index is overwritten only by a valid one. For
        /// example, a URL on spine 4 sets both indexes to 4, and a later unmapped URL sets current
        /// to -1 while saved stays 4.
        /// </summary>
        public void OnUpdateViewUrl(Uri uri)
        {
            CurrentViewUrl = uri;
            Parent.CurrentSpineIndex = GetSpineIndexFromUrl(CurrentViewUrl);
            Parent.SavedSpineIndex = Parent.CurrentSpineIndex >= 0 ? Parent.CurrentSpineIndex : Parent.SavedSpineIndex;

            // Each load consumes at most one queued record, whichever navigation enqueued it; if
            // the queue is empty, null is passed.
            Parent.OnDocumentLoaded(CurrentViewUrl, ParamsQueue.TryDequeue(out var data) ? data : null);
        }




        /// <summary>
        /// Filled by the navigation methods, which may run on thread-pool threads through the Async
        /// variants, and drained in OnUpdateViewUrl; a ConcurrentQueue lets both sides touch it
        /// without a lock.
        /// </summary>
        ConcurrentQueue<ContentPageViewContextDataModel> ParamsQueue = new ConcurrentQueue<ContentPageViewContextDataModel>();




        /// <summary>
        /// Clamps the index into 0..NavigationItemsCount-1 before the lookup. With 10 items, 12
        /// becomes 9 and -1 becomes 0; with 0 items, Min gives a negative value and Max lifts it to
        /// 0. Returns null when no book is loaded.
        /// </summary>
        BookContentItem? GetContentItemBySpineId(int spineId)
        {
            if (Parent.Book == null) { return null; }

            spineId = Math.Max(0, Math.Min(Parent.Book.NavigationItemsCount - 1, spineId));
            var item = Parent.Book.FindItemBySpineIndex(spineId, Parent.ScreenOrientationVariant);

            return item;
        }


        /// <summary>
        /// Turns a stored file path into a URL path with forward slashes and exactly one leading
        /// slash. For example "Text\ch1.xhtml" becomes "/Text/ch1.xhtml" and "//a/b" becomes
        /// "/a/b". A null item or null FilePath yields null.
        /// </summary>
        string? GetItemFilePath(BookContentItem? item)
        {
            return item?.FilePath?.Replace('\\', '/').TrimStart('/').Insert(0, "/");
        }


        /// <summary>
        /// The leading slash is stripped so the URL path has the same form as the book's relative
        /// file paths. The result is -1 when there is no parent or no book.
        /// </summary>
        int GetSpineIndexFromUrl(Uri url)
        {
            return Parent?.Book?.GetSpineIndexFromFilePath(url.AbsolutePath.TrimStart('/')) ?? -1;
        }




        public string? GetItemPathBySpineId(int spineId)
        {
            return GetItemFilePath(GetContentItemBySpineId(spineId));
        }


        public string? GetItemPathById(string id)
        {
            return GetItemFilePath(Parent?.Book?.FindItemById(id));
        }


        /// <summary>
        /// Takes the spine indexes linked to the current one for this orientation and steps to one
        /// past the first of them. For example, [4] gives 5. An empty list gives 0, and running
        /// past the end is clamped to the last item by GetContentItemBySpineId.
        /// </summary>
        public string? GetSpineNextItemPath()
        {
            var indexes = Parent.Book?.GetLinkedValiantsIndexes(Parent.CurrentSpineIndex, Parent.ScreenOrientationVariant) ?? new System.Collections.Generic.List<int>();
            var index = indexes.Count == 0 ? 0 : indexes.FirstOrDefault() + 1;
            var path = GetItemPathBySpineId(index);
            return path;
        }


        /// <summary>
        /// Mirror of the next-item path: one before the last linked index. For example, [4] gives
        /// 3, and [0] gives -1, which clamping turns into 0.
        /// </summary>
        public string? GetSpinePreviousItemPath()
        {
            var indexes = Parent.Book?.GetLinkedValiantsIndexes(Parent.CurrentSpineIndex, Parent.ScreenOrientationVariant) ?? new System.Collections.Generic.List<int>();
            var index = indexes.Count == 0 ? 0 : indexes.LastOrDefault() - 1;
            var path = GetItemPathBySpineId(index);
            return path;
        }


        /// <summary>
        /// Does nothing while the current index is -1, that is, before any spine page has loaded or
        /// while a page outside the spine is shown.
        /// </summary>
        public void NavigateToSpineNextItem()
        {
            if (Parent == null) { return; }
            if (Parent.CurrentSpineIndex == -1) { return; }
            var ub = new UriBuilder(Parent.ServerEndpoint);
            ub.Path = GetSpineNextItemPath();
            Parent.NavigateTo(ub.Uri);
        }


        public void NavigateToSpinePreviousItem()
        {
            if (Parent == null) { return; }
            if (Parent.CurrentSpineIndex == -1) { return; }
            var ub = new UriBuilder(Parent.ServerEndpoint);
            ub.Path = GetSpinePreviousItemPath();
            Parent.NavigateTo(ub.Uri);
        }


        /// <summary>
        /// Enqueues no context record. An out-of-range index is clamped to the first or last item.
        /// </summary>
        public void NavigateToSpineIndex(int index)
        {
            if (Parent == null) { return; }
            if (Parent.Book == null) { return; }
            var ub = new UriBuilder(Parent.ServerEndpoint);
            ub.Path = GetItemPathBySpineId(index);
            Parent.NavigateTo(ub.Uri);
        }


        public void NavigateToFirstPage()
        {
            NavigateToSpineIndex(0);
        }


        /// <summary>
        /// A null bookmark falls back to the first page. The scroll offset is enqueued before
        /// NavigateTo so that the record is already waiting when OnUpdateViewUrl runs for the
        /// resulting load.
        /// </summary>
        public void NavigateToBookmark(Models.Data.Bookmarks.ReaderBookmarkEntity? bookmark)
        {
            if (Parent == null) { return; }
            if (bookmark == null)
            {
                NavigateToFirstPage();
                return;
            };
            var ub = new UriBuilder(Parent.ServerEndpoint);
            ub.Path = GetItemPathBySpineId(bookmark.SpineIndex);
            ParamsQueue.Enqueue(new ContentPageViewContextDataModel { VerticalScroll = bookmark.VerticalScroll });
            Parent.NavigateTo(ub.Uri);
        }


        /// <summary>
        /// An empty id, or an id the book cannot place in the spine, opens the first page. A found
        /// id travels with the load as TestId.
        /// </summary>
        public void NavigateToTestById(string testId)
        {
            if (Parent?.Book == null) { return; }

            if (testId == null || testId.Length == 0)
            {
                NavigateToFirstPage();
                return;
            }

            var index = Parent.Book.FindSpineIndexByTestId(testId);

            if (index >= 0)
            {
                var ub = new UriBuilder(Parent.ServerEndpoint);
                ub.Path = GetItemPathBySpineId(index);
                ParamsQueue.Enqueue(new ContentPageViewContextDataModel { TestId = testId });
                Parent.NavigateTo(ub.Uri);
                return;
            }
            else
            {
                NavigateToFirstPage();
            }
        }


        /// <summary>
        /// A file name the book does not know opens the first page. The epub id reaches the loaded
        /// page through the queued record.
        /// </summary>
        public void NavigateToContentFileName(string fileName, string epubId)
        {
            if (Parent?.Book == null) { return; }

            var index = Parent.Book.FindSpineIndexByContentFileName(fileName);
            
            if (index >= 0)
            {
                var ub = new UriBuilder(Parent.ServerEndpoint);
                ub.Path = GetItemPathBySpineId(index);
                ParamsQueue.Enqueue(new ContentPageViewContextDataModel { EpubId = epubId });
                Parent.NavigateTo(ub.Uri);
                return;
            }
            else
            {
                NavigateToFirstPage();
            }
        }


        /// <summary>
        /// Returns silently when the book has no table-of-contents item or that item has no file
        /// path. Enqueues no context record.
        /// </summary>
        public void NavigateToTableOfContent()
        {
            if (Parent?.Book == null) { return; }

            if (Parent.Book.TableOfContentItemId == null) { return; }
            var item = Parent.Book.FindItemById(Parent.Book.TableOfContentItemId.Value);
            var filePath = GetItemFilePath(item);

            if (filePath == null) { return; }

            var ub = new UriBuilder(Parent.ServerEndpoint);
            ub.Path = filePath;

            Parent.NavigateTo(ub.Uri);
        }


        /// <summary>
        /// Unlike the test and file-name lookups, an empty or unknown page number leaves the view
        /// where it is instead of opening the first page.
        /// </summary>
        public void NavigateToPrintedPageNumber(string number)
        {
            if (Parent?.Book == null) { return; }
            if (number == null || number.Length == 0) { return; }

            var index = Parent.Book.FindSpineIndexByPrintedPageNumber(number);

            if (index < 0) { return; }

            var ub = new UriBuilder(Parent.ServerEndpoint);
            ub.Path = GetItemPathBySpineId(index);
            ParamsQueue.Enqueue(new ContentPageViewContextDataModel { PrintedPageNumber = number });
            Parent.NavigateTo(ub.Uri);
            return;
        }


        /// <summary>
        /// The given index is used without a lookup, clamped like any other spine index. The search
        /// text goes to the page through the queue.
        /// </summary>
        public void NavigateToSpineIndexFromTextSearch(string text, int index)
        {
            if (Parent?.Book == null) { return; }
            {
                var ub = new UriBuilder(Parent.ServerEndpoint);
                ub.Path = GetItemPathBySpineId(index);
                ParamsQueue.Enqueue(new ContentPageViewContextDataModel { SearchText = text });
                Parent.NavigateTo(ub.Uri);
                return;
            }
        }


        /// <summary>
        /// The Async variants run the matching synchronous method on the thread pool, so
        /// Parent.NavigateTo and the queue writes happen off the caller's thread.
        /// </summary>
        public Task NavigateToSpineNextItemAsync()
        {
            return Task.Run(() =>
            {
                NavigateToSpineNextItem();
            });
        }


        public Task NavigateToSpinePreviousItemAsync()
        {
            return Task.Run(() =>
            {
                NavigateToSpinePreviousItem();
            });
        }


        public Task NavigateToSpineIndexAsync(int index)
        {
            return Task.Run(() =>
            {
                NavigateToSpineIndex(index);
            });
        }


        public Task NavigateToFirstPageAsync()
        {
            return Task.Run(() =>
            {
                NavigateToFirstPage();
            });
        }


        public Task NavigateToBookmarkAsync(Models.Data.Bookmarks.ReaderBookmarkEntity? bookmark)
        {
            return Task.Run(() =>
            {
                NavigateToBookmark(bookmark);
            });
        }


        public Task NavigateToTestByIdAsync(string testId)
        {
            return Task.Run(() =>
            {
                NavigateToTestById(testId);
            });
        }


        public Task NavigateToContentFileNameAsync(string fileName, string epubId)
        {
            return Task.Run(() =>
            {
                NavigateToContentFileName(fileName, epubId);
            });
        }


        public Task NavigateToTableOfContentAsync()
        {
            return Task.Run(() =>
            {
                NavigateToTableOfContent();
            });
        }


        public Task NavigateToPrintedPageNumberAsync(string number)
        {
            return Task.Run(() =>
            {
                NavigateToPrintedPageNumber(number);
            });
        }


        public Task NavigateToSpineIndexFromTextSearchAsync(string text, int index)
        {
            return Task.Run(() =>
            {
                NavigateToSpineIndexFromTextSearch(text, index);
            });
        }


        /// <summary>
        /// Dispatches on the URL path in a fixed order: root, then pages ending in .html or .xhtml
        /// (case-insensitive), then the navigation command prefixes. The remainder after a prefix
        /// is the command: "/__navigation/index/12" gives "12", which parses to spine index 12. An
        /// unparsable remainder, a position other than "saved", an unmatched path or any exception
        /// gives null.
        /// </summary>
        public Uri? OnOverrideRedirect(Uri url)
        {
            try
            {
                var path = url.AbsolutePath;

                if (path == "/")
                {
                    return OnRootRedirectOverride();
                }

                if (path.ToLower().EndsWith(".html") || path.ToLower().EndsWith(".xhtml"))
                {
                    return OnNavigationContentPageRedirectOverride(url);
                }

                if (path.StartsWith(ReaderConsts.PATH_NAVIGATION_INDEX))
                {
                    path = path.Replace(ReaderConsts.PATH_NAVIGATION_INDEX, "");
                    if (path == ReaderConsts.INDEX_NEXT)
                    {
                        return OnNavigationIndexNextRedirectOverride();
                    }
                    if (path == ReaderConsts.INDEX_PREVIOUS)
                    {
                        return OnNavigationIndexPreviosRedirectOverride();
                    }
                    if (int.TryParse(path, out var spineIndex))
                    {
                        return OnNavigationIndexRedirectOverride(spineIndex);
                    }
                    return null;
                }

                if (path.StartsWith(ReaderConsts.PATH_NAVIGATION_BOOMARK))
                {
                    path = path.Replace(ReaderConsts.PATH_NAVIGATION_BOOMARK, "");
                    if (int.TryParse(path, out var bmId))
                    {
                        return OnNavigationBookmarkRedirectOverride(bmId);
                    }
                    return null;
                }

                if (path.StartsWith(ReaderConsts.PATH_NAVIGATION_POSITION))
                {
                    path = path.Replace(ReaderConsts.PATH_NAVIGATION_POSITION, "");
                    if (path == ReaderConsts.POSITION_SAVED)
                    {
                        return OnNavigationSavedPositionRedirectOverride();
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// This handler, and the five that follow it except the content-page one, return null for
        /// every input, so the root and command branches of OnOverrideRedirect always end in null.
        /// </summary>
        private Uri? OnRootRedirectOverride()
        {
            return null;
        }


        private Uri? OnNavigationIndexRedirectOverride(int index)
        {
            return null;
        }


        private Uri? OnNavigationIndexNextRedirectOverride()
        {
            return null;
        }


        private Uri? OnNavigationIndexPreviosRedirectOverride()
        {
            return null;
        }


        private Uri? OnNavigationBookmarkRedirectOverride(int bookmarkId)
        {
            return null;
        }


        private Uri? OnNavigationSavedPositionRedirectOverride()
        {
            return null;
        }


        /// <summary>
        /// For the orientation in use, the item found for a spine index can have a file other than
        /// the one requested. If the two paths differ, ignoring case, this returns that item's URL
        /// on the server endpoint; if they match, or the URL maps to no spine index, it returns
        /// null.
        /// </summary>
        private Uri? OnNavigationContentPageRedirectOverride(Uri pageUrl)
        {
            var spineIndex = GetSpineIndexFromUrl(pageUrl);
            if (spineIndex < 0) { return null; }
            var itemPath = GetItemPathBySpineId(spineIndex);
            if (pageUrl.AbsolutePath.ToLower() == itemPath.ToLower()) { return null; }
            var newUrl = new UriBuilder(Parent.ServerEndpoint)
            {
                Path = itemPath
            };
            return newUrl.Uri;
        }




        /// <summary>
        /// Current index -1 marks that no spine page is shown yet, so NavigateToSpineNextItem and
        /// NavigateToSpinePreviousItem do nothing until the first load reports one. The saved index
        /// starts at the first item.
        /// </summary>
        public ContentReaderNavigationHandler(IParent listener)
        {
            Parent = listener;
            Parent.CurrentSpineIndex = -1;
            Parent.SavedSpineIndex = 0;
        }


        /// <summary>
        /// Drops the parent reference; the methods that check Parent for null then return early.
        /// </summary>
        public void Dispose()
        {
            Parent = null;
        }
    }
}
