/*
 * Base presenter for a book list page that loads books through a search use case, filters them
 * through a subclass hook, maps them to UI items, and keeps those items in step with background
 * indexing and download events. Initialize binds the view and service events, and Dispose unbinds
 * the same set. Each OnViewShow resolves fresh use cases into a CompositeDisposable that
 * OnViewHide disposes, so loads run only while the view is showing. Two waiting flags drive the
 * view's refresh indicator, and RequestBooksList allows one load at a time. Text edits are
 * debounced by a one-shot timer, and item changes are applied on the main thread through the
 * executor.
 */
#nullable enable
using IxveTec.Configuration;
using IxveTec.Interactors.BookList;
using IxveTec.Interactors.Briefcase;
using IxveTec.Interactors.Storages;
using IxveTec.Mappers.Queries;
using IxveTec.Models.Data;
using IxveTec.Models.Data.Queries;
using IxveTec.Models.Data.Reader;
using IxveTec.Models.Enums;
using IxveTec.Models.Presenters.BookList;
using IxveTec.Presenters.Navigation;
using IxveTec.Providers;
using IxveTec.Resources;
using IxveTec.Services.Background;
using IxveTec.Services.Indexers;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Utils;
using IxveTec.Views.BookList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Timers;

namespace IxveTec.Presenters.BookList.Impl
{
    internal abstract class BookListPresenterImpl : IBookListPresenter
    {
        protected IResolver _resolver;
        /// <summary>
        /// Created on each OnViewShow to hold that show's use cases, and null until the first show.
        /// </summary>
        protected CompositeDisposable? _disposables;
        protected IAppConfiguration _appConfig;

        protected BookIndexerBackgroundServiceHandler _indexHandler;
        protected BookDownloaderBackgroundServiceHandler _downloaderHandler;
        protected IExecutor _executor;
        protected ILog _log;

        //use cases
        protected RequestBookSearchUseCase? _requestBookSearchUseCase;
        protected RemoveFromBookListUseCase? _removeFromBookListUseCase;
        protected SetToBriefcaseUseCase? _setToBriefcaseUseCase;
        protected CopyBookToStorageUseCase? _copyBookToStorageUseCase;

        /// <summary>
        /// Shared by the text, submit and filter handlers, so every refresh sends the current text
        /// and filters together.
        /// </summary>
        protected BookListSearchQuery _searchQuery = new BookListSearchQuery();
        /// <summary>
        /// Its Elapsed event runs on a timer thread, so RequestRefresh can start off the main
        /// thread.
        /// </summary>
        protected Timer _searchQueryDelaySubmitTimer;

        /// <summary>
        /// Guards reads and edits of _cachedBooksList in the finder and action helpers below.
        /// </summary>
        protected readonly object _cachedBooksListLockObject = new object();
        /// <summary>
        /// OnBooksListRequestSuccess puts in a new collection on each load, so items from an
        /// earlier load fail the Contains checks in the click handlers.
        /// </summary>
        protected ObservableCollection<UIListItem> _cachedBooksList;

        protected IBookListView? _view;
        protected IPageNavigation? _navigation;
        /// <summary>
        /// True only between OnViewShow and OnViewHide, and RequestBooksList and UpdateViewState do
        /// nothing while it is false.
        /// </summary>
        protected bool _isViewShowing;

        private bool IsWaitingForRepositoryInstance;
        /// <summary>
        /// True while a search request is pending, and every assignment calls UpdateViewState, even
        /// when the value is unchanged.
        /// </summary>
        protected bool IsWaitingForRepository
        {
            get => IsWaitingForRepositoryInstance;

            set
            {
                IsWaitingForRepositoryInstance = value;
                UpdateViewState();
            }
        }

        private bool IsWaitingForIndexResponseInstance;
        /// <summary>
        /// True while the indexer is busy, and together with IsWaitingForRepository it decides
        /// whether the view shows its refresh indicator.
        /// </summary>
        protected bool IsWaitingForIndexResponse
        {
            get => IsWaitingForIndexResponseInstance;

            set
            {
                IsWaitingForIndexResponseInstance = value;
                UpdateViewState();
            }
        }

        /// <summary>
        /// Marks the index as pending unless the indexer reports idle or finished, then asks for
        /// the list with the current query, and RequestBooksList skips the load when the view is
        /// hidden or a load is already pending.
        /// </summary>
        protected void RequestRefresh()
        {
            IsWaitingForIndexResponse = _indexHandler.BookIndexingState != BooksIndexationServiceStates.idle && _indexHandler.BookIndexingState != BooksIndexationServiceStates.finished;
            RequestBooksList(_searchQuery);
        }

        private void UpdateViewState()
        {
            // The flags are read before marshalling, so the main thread applies the value from the
            // time of the call.
            bool isRefreshing = IsWaitingForRepository || IsWaitingForIndexResponse;

            if (_isViewShowing)
            {
                _executor.InvokeInMainThread(() =>
                {
                    try
                    {
                        if (_view == null) return;
                        // The view is called only when its state differs, so repeated setter calls
                        // with the same value cause no view update.
                        if (_view.IsListRefreshing != isRefreshing)
                        {
                            _view.SetBookListRefreshing(isRefreshing);
                        }
                    }
                    catch (Exception e) { _log.Error("UpdateViewState: " + e.Message); }
                });
            }
        }

        /// <summary>
        /// Stores dependencies and sets up the timer, and no events are bound until Initialize.
        /// </summary>
        public BookListPresenterImpl(
            IResolver resolver,
            ILog log,
            IExecutor executor,
            IAppConfiguration appConfig,
            BookIndexerBackgroundServiceHandler indexHandler,
            BookDownloaderBackgroundServiceHandler downloaderHandler)
        {
            _resolver = resolver;
            _log = log;
            _executor = executor;
            _appConfig = appConfig;

            _indexHandler = indexHandler;
            _downloaderHandler = downloaderHandler;

            _searchQueryDelaySubmitTimer = new Timer(_appConfig.SearchQuerySubmitDelay);
            // With AutoReset false the timer fires once per Start, so a restart on each keystroke
            // delays the refresh and the timer does not repeat.
            _searchQueryDelaySubmitTimer.AutoReset = false;
            _searchQueryDelaySubmitTimer.Elapsed += (s, e) => RequestRefresh();

            _cachedBooksList = new ObservableCollection<UIListItem>();
        }

        /// <summary>
        /// Must run before Dispose, which unsubscribes from _view. It returns this so creation and
        /// setup can be chained.
        /// </summary>
        public IBookListPresenter Initialize(IBookListView view, IPageNavigation navigation)
        {
            _view = view;
            _navigation = navigation;

            //bind view handlers
            _view.OnViewHide += OnViewHide;
            _view.OnViewShow += OnViewShow;
            _view.OnRequestRefresh += OnViewRequestRefresh;
            _view.OnBackRequested += OnViewBackRequested;
            _view.OnBookListItemClick += OnViewBookListItemClick;
            _view.OnBookListItemLongClick += OnViewBookListItemLongClick;
            _view.OnQuerySubmit += OnViewQuerySubmit;
            _view.OnQueryTextChanged += OnViewQueryTextChanged;
            _view.OnBookListFilterApply += OnBookListFilterApply;
            _view.OnShowBookListSetFavoritesAction += ShowBookListSetFavoritesAction;
            _view.OnShowBookListRemoveAction += ShowBookListRemoveAction;
            _view.OnCancelBookListActions += OnViewCancelBookListActions;
            _view.OnCopyBooksToStorageAction += OnCopyBooksToStorageAction;

            _indexHandler.OnBookIndexingStateChanged += OnIndexationServiceStateChanged;
            _indexHandler.OnCoverCompleted += OnCoverCompleted;
            _downloaderHandler.OnStateChanged += OnDownloaderHandlerStateChanged;
            _downloaderHandler.OnError+= OnDownloaderHandlerError;
            _downloaderHandler.OnProgress+= OnDownloaderHandlerProgress;

            return this;
        }

        /// <summary>
        /// Stops the debounce timer first so no RequestRefresh fires during teardown, unbinds the
        /// same handlers Initialize bound, and then disposes any use cases left from a show that
        /// had no hide.
        /// </summary>
        public virtual void Dispose()
        {
            _searchQueryDelaySubmitTimer?.Stop();
            _searchQueryDelaySubmitTimer?.Dispose();
            
            //unbind view handlers
            _view.OnViewHide -= OnViewHide;
            _view.OnViewShow -= OnViewShow;
            _view.OnRequestRefresh -= OnViewRequestRefresh;
            _view.OnBackRequested -= OnViewBackRequested;
            _view.OnBookListItemClick -= OnViewBookListItemClick;
            _view.OnBookListItemLongClick -= OnViewBookListItemLongClick;
            _view.OnQuerySubmit -= OnViewQuerySubmit;
            _view.OnQueryTextChanged -= OnViewQueryTextChanged;
            _view.OnBookListFilterApply -= OnBookListFilterApply;
            _view.OnShowBookListSetFavoritesAction -= ShowBookListSetFavoritesAction;
            _view.OnShowBookListRemoveAction -= ShowBookListRemoveAction;
            _view.OnCancelBookListActions -= OnViewCancelBookListActions;
            _view.OnCopyBooksToStorageAction -= OnCopyBooksToStorageAction;

            _indexHandler.OnBookIndexingStateChanged -= OnIndexationServiceStateChanged;
            _indexHandler.OnCoverCompleted -= OnCoverCompleted;
            _downloaderHandler.OnStateChanged -= OnDownloaderHandlerStateChanged;
            _downloaderHandler.OnError -= OnDownloaderHandlerError;
            _downloaderHandler.OnProgress -= OnDownloaderHandlerProgress;

            _disposables?.Dispose();
        }

        /// <summary>
        /// Indexing states raise the waiting flag, and idle or finished reloads the list only if a
        /// wait was in progress, so the reload runs once per indexing pass. Other states are
        /// ignored.
        /// </summary>
        private void OnIndexationServiceStateChanged(BooksIndexationServiceStates oldValue, BooksIndexationServiceStates newValue)
        {
            switch (newValue)
            {
                case BooksIndexationServiceStates.indexWebItems:
                    IsWaitingForIndexResponse = true;
                    break;

                case BooksIndexationServiceStates.indexStorageItems:
                    IsWaitingForIndexResponse = true;
                    break;

                case BooksIndexationServiceStates.idle:
                case BooksIndexationServiceStates.finished:
                    if (IsWaitingForIndexResponse)
                    {
                        // Runs before the flag is cleared, so RequestBooksList sets
                        // IsWaitingForRepository first and the refresh indicator stays on without
                        // a gap.
                        RequestBooksList(_searchQuery);
                    }
                    IsWaitingForIndexResponse = false;
                    break;
            }
        }

        private void OnDownloaderHandlerStateChanged(BookDownloaderStatesEnum state)
        {
            // The item is found by the handler's current CourseId, and nothing happens if that
            // course is not in the cached list.
            var item = FindListItemByCourseId(_downloaderHandler?.CourseId);
            var index = FindListItemIndex(item);
            if (item == null || index < 0) return;
            switch (state)
            {
                case BookDownloaderStatesEnum.preparing:
                case BookDownloaderStatesEnum.processing:
                    _executor.InvokeInMainThread(() =>
                    {
                        item.IsPlannedForDownload = true;
                    });
                    break;

                case BookDownloaderStatesEnum.idle:
                case BookDownloaderStatesEnum.finished:
                    _executor.InvokeInMainThread(() =>
                    {
                        item.IsPlannedForDownload = false;
                        item.DownloadingProgressText = null;
                    });
                    break;
            }
        }

        private void OnDownloaderHandlerProgress(string courseId, long currentBytes, long totalBytes)
        {
            // The item is found by the handler's current CourseId.
            var item = FindListItemByCourseId(_downloaderHandler?.CourseId);
            if (item == null) return;
            // Progress is a fraction of one, so 5 MB of 20 MB gives 0.25. A zero total or zero
            // bytes so far gives 0, which avoids division by zero.
            var progress = (totalBytes > 0 && currentBytes > 0) ? ((float)currentBytes / totalBytes) : 0;
            var message = string.Format(
                Strings.BookDownloaderNotificationProgressTemplate,
                progress, currentBytes.FormatBytesLength(), totalBytes.FormatBytesLength());
            _executor.InvokeInMainThread(() =>
            {
                item.DownloadingProgressText = message;
            });
        }

        private void OnDownloaderHandlerError(string courseId, System.Exception exception)
        {
        }

        private void OnCoverCompleted(string courseId, string? coverPath)
        {
            try
            {
                // Reads the cache without the list lock, and the cover path is applied on the main
                // thread because the item is bound to the view.
                var item = _cachedBooksList?.Where(x => x.CourseId == courseId).FirstOrDefault();
                if (item != null)
                {
                    _executor.InvokeInMainThread(() => { item.CoverFilePath = coverPath; });
                }
            }
            catch (Exception e) { _log.Error("OnCoverCompleted", e.Message); }
        }

        private void OnViewShow()
        {
            // Each setter calls UpdateViewState, but _isViewShowing is still false at this point,
            // so nothing reaches the view until the explicit call below.
            IsWaitingForRepository = IsWaitingForIndexResponse = false;
            _isViewShowing = true;
            UpdateViewState();

            // Starts the indexer only if it has never been launched.
            if (_indexHandler.LaunchesCounter == 0)
            {
                _indexHandler.Start();
            }

            // Use cases are resolved on every show and disposed on hide, so they must exist before
            // RequestRefresh below uses the search use case.
            _disposables = new CompositeDisposable();
            _requestBookSearchUseCase = _resolver.Get<RequestBookSearchUseCase>();
            _removeFromBookListUseCase = _resolver.Get<RemoveFromBookListUseCase>();
            _setToBriefcaseUseCase = _resolver.Get<SetToBriefcaseUseCase>();
            _copyBookToStorageUseCase = _resolver.Get<CopyBookToStorageUseCase>();
            _disposables.Add(_requestBookSearchUseCase);
            _disposables.Add(_removeFromBookListUseCase);
            _disposables.Add(_setToBriefcaseUseCase);
            _disposables.Add(_copyBookToStorageUseCase);

            // Must come after _isViewShowing is set, or RequestBooksList returns early.
            RequestRefresh();
        }

        private void OnViewHide()
        {
            // Stopping the timer drops a pending debounced query. Disposing assumes OnViewShow ran
            // first, because _disposables is created only there.
            _isViewShowing = IsWaitingForRepository = IsWaitingForIndexResponse = false;
            _searchQueryDelaySubmitTimer.Stop();
            _disposables!.Dispose();
        }

        private void OnViewRequestRefresh()
        {
            RequestRefresh();
        }

        private void OnViewQueryTextChanged(string text)
        {
            // Null text becomes empty and whitespace is trimmed. Restarting the timer means that
            // typing "abc" quickly gives one refresh, one delay after the last keystroke.
            _searchQuery.TextQuery = (text ?? "").Trim();
            _searchQueryDelaySubmitTimer.Stop();
            _searchQueryDelaySubmitTimer.Start();
        }

        private void OnViewQuerySubmit(string text)
        {
            _searchQuery.TextQuery = (text ?? "").Trim();
            // Stops any pending debounce so the timer does not send the same query a second time.
            _searchQueryDelaySubmitTimer.Stop();
            RequestRefresh();
        }

        private void OnBookListFilterApply(UIBookListFilter uiFilter)
        {
            // A null filter sets Filters to null, and the refresh happens at once.
            _searchQuery.Filters = uiFilter?.MapToFilterList();
            _searchQueryDelaySubmitTimer.Stop();
            RequestRefresh();
        }

        private void OnViewBookListItemLongClick(UIListItem item)
        {
            // Ignores items from an earlier load and items not in storage, so only stored books
            // get the delete button.
            if (!_cachedBooksList.Contains(item)) return;
            if (!item.IsInBookStorage) return;
            _executor.InvokeInMainThread(() =>
            {
                item.IsDeleteButtonVisible = true;
            });
        }

        /// <summary>
        /// Handles a tap in order of priority: a visible delete button removes the item, a visible
        /// mark button marks it, a planned download is cancelled, a stored book opens the reader,
        /// and anything else starts a download.
        /// </summary>
        private void OnViewBookListItemClick(UIListItem item)
        {
            if (!_cachedBooksList.Contains(item)) return;
            if (item.IsDeleteButtonVisible)
            {
                OnBookListItemRemoveAction(item);
                return;
            }

            if (item.IsMarkBookButtonVisible)
            {
                OnBookListItemMarkClick(item);
                return;
            }

            if (item.IsPlannedForDownload)
            {
                CancelItemDownloadAction(item);
                return;
            }

            if (item.IsInBookStorage)
            {
                StartBookReaderFromItem(item);
                return;
            }

            if (!item.IsInBookStorage)
            {
                RequestBookDownloadAction(item);
                return;
            }
        }

        /// <summary>
        /// Returns false when this call hid visible action buttons or while a load is pending, and
        /// true otherwise.
        /// </summary>
        private bool OnViewBackRequested()
        {
            if (CancelBookListActions()) return false;
            if (IsWaitingForIndexResponse || IsWaitingForRepository) return false;
            return true;
        }

        private void OnViewCancelBookListActions()
        {
            CancelBookListActions();
        }

        private void OnCopyBooksToStorageAction(List<string> obj)
        {
            // Passes the selected ids as an array, and the outcome arrives through
            // OnCopyBooksToStorageError or OnCopyBooksToStorageSuccess.
            _copyBookToStorageUseCase!.Execute(obj.ToArray(), _ => { }, OnCopyBooksToStorageError, OnCopyBooksToStorageSuccess);
        }

        private void OnBooksListRequestSuccess(List<CousesListItemModel> list)
        {
            // Applies the subclass filter and then maps each model, with a null model mapping to a
            // null item.
            _cachedBooksList = new(ApplyBooksListPresenterFilter(list).Select(MapToUIListItem).ToList()!);
            if (_isViewShowing)
            {
                _executor.InvokeInMainThread(() =>
                {
                    try
                    {
                        _view?.SetBookListItems(_cachedBooksList);
                    }
                    catch (Exception e) { _log.Error("OnBooksListRequestSuccess: " + e.Message); }
                });
            }
        }

        private void OnBooksListRequestCompleted()
        {
            // Clears the flag set by RequestBooksList so the next load can start.
            IsWaitingForRepository = false;
        }

        private void OnCopyBooksToStorageSuccess()
        {
            _executor.InvokeInMainThread(() =>
            {
                // Starts the indexer again so the copied books get indexed.
                _indexHandler.Start();
                _view?.ShowMessage(Strings.CommonNotification, Strings.BookListBookCopySuccessMessage);
            });
        }

        private void OnCopyBooksToStorageError(Exception exception)
        {
            _executor.InvokeInMainThread(() =>
            {
                _view?.ShowError(Strings.BookListBookCopyErrorMessage);
            });
        }

        /// <summary>
        /// Subclass hook that chooses which loaded models appear. It runs on every successful load
        /// before mapping.
        /// </summary>
        protected abstract List<CousesListItemModel> ApplyBooksListPresenterFilter(List<CousesListItemModel> list);

        /// <summary>
        /// Called from a tap when the item's delete button is visible.
        /// </summary>
        protected abstract void OnBookListItemRemoveAction(UIListItem item);

        /// <summary>
        /// Called from a tap when the item's mark button is visible.
        /// </summary>
        protected abstract void OnBookListItemMarkClick(UIListItem item);


        private void RequestBooksList(BookListSearchQuery query)
        {
            // Allows one load at a time, so a request made while hidden or while a load is pending
            // is skipped and not queued. The completion callback clears the flag.
            if (!_isViewShowing || IsWaitingForRepository) return;
            IsWaitingForRepository = true;
            _requestBookSearchUseCase!.Execute(query, OnBooksListRequestSuccess, OnBooksListRequestCompleted);
        }

        protected UIListItem MapToUIListItem(CousesListItemModel model)
        {
            // Every item is typed Book and starts with the initial progress text, which the
            // downloader progress handler later replaces.
            return model == null ? null : new UIListItem
            {
                Author = model.Author,
                BookId = model.BookId,
                CourseId = model.CourseId,
                CoverFilePath = model.CoverFilePath,
                Description = model.Description,
                Name = model.Name,
                IsInBookStorage = model.IsInBookStorage,
                IsInFavorites = model.IsInFavorites,
                IsPlannedForDownload = model.IsPlannedForDownload,
                ItemType = BookListItemType.Book,
                DownloadingProgressText = Strings.BookDownloaderNotificationInitial,
            };
        }

        /// <summary>
        /// Enabled is taken from IsInFavorites, so callers set that flag before mapping.
        /// OwnerProfileId is always null.
        /// </summary>
        protected SetToBriefcaseUseCase.Params MapSetToBriefcaseUseCase(UIListItem item)
        {
            return new SetToBriefcaseUseCase.Params
            {
                Author = item.Author,
                BookId = item.BookId,
                CourseId = item.CourseId,
                Description = item.Description,
                Enabled = item.IsInFavorites,
                OwnerProfileId = null,
                Title = item.Name,
            };
        }

        /// <summary>
        /// Returns the first cached item with that course id, or null when none matches.
        /// </summary>
        protected UIListItem? FindListItemByCourseId(string? courseId)
        {
            lock (_cachedBooksListLockObject)
            {
                return _cachedBooksList.Where(x => x.CourseId == (courseId ?? "")).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns -1 for a null item or for one not in the current collection.
        /// </summary>
        protected int FindListItemIndex(UIListItem? item)
        {
            if (item == null) return -1;
            lock (_cachedBooksListLockObject)
            {
                return _cachedBooksList.IndexOf(item);
            }
        }

        /// <summary>
        /// Only stored items can show action buttons, so only they are checked. The return value
        /// reflects the state before hiding, and the hiding happens later on the main thread.
        /// </summary>
        protected bool CancelBookListActions()
        {
            lock (_cachedBooksListLockObject)
            {
                var items = _cachedBooksList.Where(x => x.IsInBookStorage).ToList();
                bool retValue = items.Where(x => x.IsDeleteButtonVisible || x.IsMarkBookButtonVisible).Count() > 0;

                _executor.InvokeInMainThread(() =>
                {
                    foreach (var item in items)
                        item.IsDeleteButtonVisible = item.IsMarkBookButtonVisible = false;
                });

                return retValue;
            }
        }

        /// <summary>
        /// Switches every stored item to the mark button and hides its delete button, so these
        /// helpers never leave both buttons showing.
        /// </summary>
        protected void ShowBookListSetFavoritesAction()
        {
            lock (_cachedBooksListLockObject)
            {
                var items = _cachedBooksList.Where(x => x.IsInBookStorage).ToList();
                _executor.InvokeInMainThread(() =>
                {
                    foreach (var item in items)
                    {
                        item.IsDeleteButtonVisible = false;
                        item.IsMarkBookButtonVisible = true;
                    }
                });
            }
        }

        /// <summary>
        /// Stored items show the delete button and hide the mark button.
        /// </summary>
        protected void ShowBookListRemoveAction()
        {
            lock (_cachedBooksListLockObject)
            {
                var items = _cachedBooksList.Where(x => x.IsInBookStorage).ToList();
                _executor.InvokeInMainThread(() =>
                {
                    foreach (var item in items)
                    {
                        item.IsDeleteButtonVisible = true;
                        item.IsMarkBookButtonVisible = false;
                    }
                });
            }
        }

        /// <summary>
        /// Stops the downloader as a whole rather than one item's download, and only for an item
        /// that is planned but not yet stored.
        /// </summary>
        private void CancelItemDownloadAction(UIListItem item)
        {
            if (item == null) return;
            if (!item.IsInBookStorage && item.IsPlannedForDownload)
            {
                _downloaderHandler.Stop();
            }
        }

        /// <summary>
        /// Ignored while a load or indexing is pending, and for items already stored or already
        /// planned.
        /// </summary>
        private void RequestBookDownloadAction(UIListItem item)
        {
            if (item == null || IsWaitingForIndexResponse || IsWaitingForRepository) return;
            if (!item.IsInBookStorage && !item.IsPlannedForDownload)
            {
                _downloaderHandler.Start(item.CourseId);
            }
        }

        /// <summary>
        /// Opens the reader page with default parameters for the item's course id.
        /// </summary>
        private void StartBookReaderFromItem(UIListItem item)
        {
            var readerParams = ReaderStartParams.OpenDefault(item?.CourseId);
            _navigation.NavigateTo(NavigationPagesEnum.ReaderPage, readerParams);
        }
    }
}
