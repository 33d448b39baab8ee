/*
 * Runs a book reader screen. It binds the reader view's and page view's events to navigation,
 * bookmark, text search and statistics handling, and opens a book through a fixed chain of steps.
 * Initialize stores the views and the start parameters. When the view shows, the use cases are
 * resolved and the start mode decides where reading begins. SetBookAsync checks the license, loads
 * the book, sets the title, points the content server at the course and prepares search. The
 * content cache is built next, and only when that finishes does the navigation handler open the
 * target page. Hiding saves the position, cancels search, drops the use cases and pauses the
 * server; every failure is shown and logged on the main thread through HandleErrors.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using IxveTec.Exceptions;
using IxveTec.Exceptions.Content;
using IxveTec.Interactors.Bookmarks;
using IxveTec.Interactors.Content;
using IxveTec.Interactors.Licensing;
using IxveTec.Interactors.Statistics;
using IxveTec.Models.Data.Books;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Data.Reader;
using IxveTec.Models.Views;
using IxveTec.Providers;
using IxveTec.Services.Books;
using IxveTec.Services.Platform;
using IxveTec.Services.Server;
using IxveTec.Services.Utils;
using IxveTec.Utils;
using IxveTec.Views;
using IxveTec.Views.Reader;

namespace IxveTec.Presenters.Reader.Impl
{
    /// <summary>
    /// The navigation and search handlers are built with this instance and call back into it
    /// through the two IParent interfaces. The presenter keeps the shared reading state for them:
    /// the book, the current and saved spine index, and the saved scroll.
    /// </summary>
    public class ContentReaderPresenterImpl:
        IContentReaderPresenter,
        IDisposable,
        ContentReaderNavigationHandler.IParent,
        TextSearchHandler.IParent
    {
        /// <summary>
        /// Set by Initialize and read when the view shows. StartFromBookmarkAsync also reads it for
        /// its first-page fallback when no bookmark arrives.
        /// </summary>
        private ReaderStartParams _params;
        private IResolver         _resolver { get; set; }
        private ILog              _log { get; set; }

        private IContentReaderView _readerView { get; set; }
        private IContentPageView   _pageView { get; set; }

        private IContentServer _contentServer   { get; set; }
        private IBookLoaderFactory _bookLoader       { get; set; }
        private IExecutor _executor     { get; set; }
        
        /// <summary>
        /// Created in the constructor. It receives both the content server's redirect override and
        /// the page view's document-loaded event, so URL handling lives there rather than here.
        /// </summary>
        private ContentReaderNavigationHandler _navigationHandler;

        private TextSearchHandler      _searchHandler;
        public  IBookTextSearchService _bookTextSearchService { get; private set; }

        /// <summary>
        /// Use case fields stay null until RegisterUseCases runs on view show. They are disposed on
        /// hide, and the next show fills them again.
        /// </summary>
        private PrepareBookContentCacheUseCase   _prepareBookContentCacheUseCase;
        private SaveReaderPositionUseCase        _savePositionUseCase;
        private GetAutoSavedPositionUseCase      _getAutoSavedPositionUseCase;
        private SetBookmarkUseCase               _setBookmarkUseCase;
        private RemoveBookmarksOnPageUseCase     _removeBookmarksOnPageUseCase;
        private GetBookmarkByIdUseCase           _getBookmarkByIdUseCase;
        private IsPageHasBookmarkUseCase         _isPageHasBookmarkUseCase;
        private AddBookStatisticsEntryUseCase    _addBookStatisticsEntryUseCase;
        private CheckBookLicenseUseCase          _checkBookLicenseUseCase;

        /// <summary>
        /// Holds objects that live as long as the presenter: the content server, the search service
        /// and the search handler.
        /// </summary>
        private CompositeDisposable _disposables;
        /// <summary>
        /// Holds only the use cases of one shown period. It is created in RegisterUseCases and
        /// disposed and nulled in OnReaderViewHide.
        /// </summary>
        private CompositeDisposable _useCasesDisposables;

        /// <summary>
        /// The constructor takes ownership of the content server and the search service and
        /// disposes both in Dispose. The view binding is left to Initialize.
        /// </summary>
        public ContentReaderPresenterImpl(
            IResolver            resolver,
            ILog                 log,
            IContentServer       contentServer,
            IBookLoaderFactory   bookLoader,
            IBookTextSearchService bookTextSearchService,
            IExecutor            executor)
        {
            _disposables = new CompositeDisposable();
            _resolver = resolver;
            _log = log;

            _contentServer = contentServer;
            _executor = executor;
            _bookLoader = bookLoader;
            _bookTextSearchService = bookTextSearchService;
            // Both handlers get this presenter as their parent before any event is wired, so
            // callbacks can arrive as soon as the server or the views raise events.
            _navigationHandler = new ContentReaderNavigationHandler(this);
            _searchHandler = new TextSearchHandler(this);

            // Override contentServer url.
            _contentServer.OnOverrideRedirect += _navigationHandler.OnOverrideRedirect;
            
            // LifeCycle and disposing
            _disposables.Add(_contentServer);
            // The search service is disposed with the presenter, not per shown period, because
            // SetBookAsync re-initializes it for each opened book.
            _disposables.Add(_bookTextSearchService);
            _disposables.Add(_searchHandler);
        }

        /// <summary>
        /// Returns null once Dispose has cleared the server.
        /// </summary>
        public Uri ServerEndpoint => _contentServer?.Endpoint;
        public BaseBookEntry Book { get; private set; }
        /// <summary>
        /// Negative values are treated as being outside the spine. OnDocumentLoaded then hides the
        /// navigation controls, and OnPageVerticalScroll stops recording scroll.
        /// </summary>
        public int CurrentSpineIndex { get; set; }
        /// <summary>
        /// SavedSpineIndex and SavedVerticalScrollValue are what OnReaderViewHide persists as the
        /// auto-saved position, not CurrentSpineIndex.
        /// </summary>
        public int SavedSpineIndex { get; set; }
        public int SavedVerticalScrollValue { get; set; }

        public BookContentPageVariantsEnum ScreenOrientationVariant 
        {
            get
            {
                // With no reader view the value falls back to the enum's zero value, which goes
                // through the same switch. Only landscape maps to the landscape variant; every
                // other value maps to portrait.
                var t = _readerView?.ScreenOrientation ?? 0;
                switch (t)
                {
                    case ViewScreenOrientation.landscape:
                        return BookContentPageVariantsEnum.landscape;
                        
                    default:
                        return BookContentPageVariantsEnum.portrait;
                        
                }
            }
        }

        /*
         * Navigation to/from content page url.
         */
        public async void NavigateTo(Uri url)
        {
            if (_contentServer == null)
                return;
            await _contentServer.ResumeAsync();
            
            _pageView?.NavigateTo(url);
        }
        
        /// <summary>
        /// A second call throws InvalidOperationException because the reader view is already set.
        /// Nothing is loaded here; loading starts only when the view raises OnViewShow. Returns
        /// this so the call can be chained.
        /// </summary>
        public IContentReaderPresenter Initialize(IContentReaderView readerView, IContentPageView pageView, ReaderStartParams @params)
        {
            if (_readerView != null)
                throw new InvalidOperationException();

            _readerView = readerView;
            _pageView = pageView;
            
            // Bind ReaderView events
            _readerView.OnViewHide                           += OnReaderViewHide;
            _readerView.OnViewShow                           += OnReaderViewShow;
            _readerView.OnSpineNextClick                     += OnReaderSpineNextClick;
            _readerView.OnSpinePreviousClick                 += OnReaderSpinePreviousClick;
            _readerView.OnAddBookmark                        += OnReaderAddBookmarkClick;
            _readerView.OnRemoveBookmark                     += OnReaderRemoveBookmarkClick;
            _readerView.OnNavigateToTableOfContentsClick     += OnReaderNavigateToTableOfContentsClick;
            _readerView.OnNavigateToPrintedPageNumberClick   += OnReaderNavigateToPrintedPageNumberClick;
            _readerView.OnNavigateToFirstPageClick           += OnReaderNavigateToFirstPageClick;
            _readerView.OnTextSearchSubmit                   += OnReaderTextSearchSubmit;
            _readerView.OnTextSearchCanceled                 += CancelTextSearch;
            _readerView.OnTextSearchNextClick                += OnReaderTextSearchNextClick;
            _readerView.OnTextSearchPreviousClick            += OnReaderTextSearchPreviousClick;
            _readerView.OnFullScreenClick                    += OnReaderFullScreenClick;
            _readerView.OnBackRequested                      += OnReaderBackRequested;
            
            // Other initial configuring
            _readerView.SetNavigationControlsVisible(false);
            


            // Bind PageView events
            _pageView.OnDocumentLoaded                   += _navigationHandler.OnUpdateViewUrl;
            // Swipes reuse the button handlers: swipe left goes to the next spine item and swipe
            // right to the previous one.
            _pageView.OnPageVerticalScroll               += OnPageVerticalScroll;
            _pageView.OnTextSearchCursorReachedBorder    += OnPageTextSearchCursorReachedBorder;
            _pageView.OnSwipeLeft                        += OnReaderSpineNextClick;
            _pageView.OnSwipeRight                       += OnReaderSpinePreviousClick;
            _pageView.OnPageStarted                      += OnPageViewPageStarted;
            _pageView.OnSubmitContentTask                += OnPageViewSubmitContentTask;
            _pageView.OnPageScrolledToBottom             += OnPageViewPageScrolledToBottom;
            

            // Only stored here; ProcessStartParams reads it on view show.
            _params = @params;

            return this;
        }

        /// <summary>
        /// Runs on the thread pool. The license check comes first, so a license exception stops the
        /// work before Book is replaced. The title is then set on the main thread. The search
        /// service is initialized only after the server has the course. Exceptions reach the
        /// callers, which pass them to HandleErrors.
        /// </summary>
        private async Task SetBookAsync(string courseId)
        {
            await Task.Run(async () =>
            {
                // Check license
                await CheckBookLicenseAsync(courseId);
                
                // Setting book and title.            
                Book = _bookLoader.Load(courseId);
            
                _executor.InvokeInMainThread(() =>
                {
                    // Book is read when the main-thread action runs, so it shows the book loaded
                    // just above.
                    _readerView?.SetTitle(Book.BookTitle);
                });

                // Apply course content.
                await (_contentServer?.SetCourseIdAsync(courseId));
            
                // Configure search service.
                _bookTextSearchService.Initialize(Book);
            });
        }
        
        /// <summary>
        /// Проверка доступности книги для чтения
        /// </summary>
        /// Если книга недоступна (ошибка лицензии), будет выброшено соответствующее исключение
        private async Task CheckBookLicenseAsync(string courseId)
        {
            try
            {
                // The indicator is hidden in the finally block, so it clears whether the license
                // check passes or throws.
                _executor.InvokeInMainThread(() => _readerView?.SetLoadingIndicatorVisible(true));
                // An exception from the license use case propagates through SetBookAsync to the
                // start method's catch.
                await _checkBookLicenseUseCase.FirstOrDefaultAsync(new CheckBookLicenseUseCase.Params(courseId));
            }
            finally
            {
                _executor.InvokeInMainThread(() => _readerView?.SetLoadingIndicatorVisible(false));
            }
        }
        
        /// <summary>
        /// fromTestId and fromContentFileName load the book directly. fromBookmark and the default
        /// branch first fetch a bookmark through a use case, and its callback continues in
        /// StartFromBookmarkAsync. The default branch covers openDefault and any other mode and
        /// looks up the auto-saved position by course id.
        /// </summary>
        private async void ProcessStartParams()
        {
            
            switch (_params.StartMode)
            {
                case ReaderStartParams.Mode.fromBookmark:
                    _getBookmarkByIdUseCase?.Execute(
                        _params.BookmarkId, 
                        OnBookmarkReceived, 
                        OnBookmarkReceiveError,
                        () => { });
                    break;

                case ReaderStartParams.Mode.fromTestId:
                    await StartFromTestIdAsync(_params); 
                    break;
                
                case ReaderStartParams.Mode.fromContentFileName:
                    await StartFromContentFileName(_params); 
                    break;
                
                case ReaderStartParams.Mode.openDefault:
                default:
                    _getAutoSavedPositionUseCase?.Execute(
                        _params.CourseId,
                        OnBookmarkReceived, 
                        OnBookmarkReceiveError,
                        () => { });
                    break;
            }
        }

        /// <summary>
        /// Runs for each loaded page. It hides the loading indicator, stops the search service,
        /// updates the counter and navigation controls, asks whether the page has a bookmark, and
        /// restores saved view state. For example, CurrentSpineIndex 4 with 12 navigation items
        /// shows "5 (12)". The controls appear only when the index is 0 or more and the book has
        /// more than one item.
        /// </summary>
        public void OnDocumentLoaded(Uri url, ContentPageViewContextDataModel savedData)
        {
            // Returns early after Dispose, which nulls the reader view.
            if (_readerView == null)
                return;

            _readerView.SetLoadingIndicatorVisible(false);
            
            // Stop text search service on each page load.
            _searchHandler.StopTextSearchService();
            
            // Update Page Count.
            _readerView.SetNavigationControlsVisible(CurrentSpineIndex > -1 && Book.NavigationItemsCount > 1);
            _readerView.SetPageCounterText($"{CurrentSpineIndex+1} ({Book.NavigationItemsCount})");

            // Updating view for bookmarked page.
            _isPageHasBookmarkUseCase.Execute(new IsPageHasBookmarkUseCase.Params()
            {
                CourseId = Book.CourseId,
                SpineId = CurrentSpineIndex
            }, OnPageHasBookmarkResponse);
            
            // Restore Page state.
            if (savedData != null)
            {
                _pageView.UpdateViewState(savedData);
            }

            // Cancel text search if no text restoring.
            if (savedData == null || savedData.SearchText == null)
            {
                // Search survives a page load only when the restored state carries search text, as
                // when search moves to another spine item. Otherwise the search UI and highlights
                // are cleared.
                CancelTextSearch();
            }
        }

        /// <summary>
        /// Called on every view show. Each resolved use case goes into a new collection that
        /// OnReaderViewHide disposes, so the use cases live for one shown period.
        /// ProcessStartParams and the handlers need these fields set first.
        /// </summary>
        private void RegisterUseCases()
        {
            _useCasesDisposables = new CompositeDisposable();

            // Get use cases
            _prepareBookContentCacheUseCase = _resolver.Get<PrepareBookContentCacheUseCase>();
            _savePositionUseCase            = _resolver.Get<SaveReaderPositionUseCase>();
            _getAutoSavedPositionUseCase    = _resolver.Get<GetAutoSavedPositionUseCase>();
            _setBookmarkUseCase             = _resolver.Get<SetBookmarkUseCase>();
            _removeBookmarksOnPageUseCase   = _resolver.Get<RemoveBookmarksOnPageUseCase>();
            _isPageHasBookmarkUseCase       = _resolver.Get<IsPageHasBookmarkUseCase>();
            _getBookmarkByIdUseCase         = _resolver.Get<GetBookmarkByIdUseCase>();
            _addBookStatisticsEntryUseCase  = _resolver.Get<AddBookStatisticsEntryUseCase>();
            _checkBookLicenseUseCase        = _resolver.Get<CheckBookLicenseUseCase>();
            
            // Disposing use cases. 
            _useCasesDisposables.Add(_prepareBookContentCacheUseCase);
            _useCasesDisposables.Add(_savePositionUseCase);
            _useCasesDisposables.Add(_getAutoSavedPositionUseCase);
            _useCasesDisposables.Add(_setBookmarkUseCase);
            _useCasesDisposables.Add(_removeBookmarksOnPageUseCase);
            _useCasesDisposables.Add(_isPageHasBookmarkUseCase);
            _useCasesDisposables.Add(_getBookmarkByIdUseCase);
            _useCasesDisposables.Add(_addBookStatisticsEntryUseCase);
            _useCasesDisposables.Add(_checkBookLicenseUseCase);
        }
        
        
        
        /// <summary>
        /// Marshals to the main thread. Book-not-found and format errors show the message. An
        /// expired license shows the message and the store URL from the exception. Every exception,
        /// including types not shown to the user, is logged.
        /// </summary>
        private void HandleErrors(Exception e)
        {
            _executor.InvokeInMainThread(() =>
            {
                if (e is BookNotFoundException)
                {
                    _readerView?.ShowError(e.Message);
                }
                
                if (e is BookFormatException)
                {
                    _readerView?.ShowError(e.Message);
                }
                
                if (e is BookLicenseExpiredException exception)
                {
                    _readerView?.ShowBookLicenseError(exception.Message, exception.BookStoreUrl);
                }
                _log.Error(e?.Message);
            });
        }
        
        /// <summary>
        /// Группа комманд, вызываемая при старте ридера, с предварительной загрузкой
        /// всего контента
        ///
        /// PrepareBookContentCacheUseCase
        /// </summary>
        private void StartPrepareBookContentCache(string courseId, Func<Task> onCompleted)
        {
            // Disable controls.
            _readerView?.SetReaderMenuEnabled(false);
            
            // PrepareBookContentCacheUseCase
            _readerView?.SetContentCachePrepareDialogVisible(true);
            _prepareBookContentCacheUseCase.Execute(courseId,
                OnContentCachePrepareProgress,
                OnContentCachePrepareError,
                () =>
                {
                    // The try/catch inside this lambda sends failures from the navigation callback
                    // to HandleErrors, because the lambda runs on its own inside the executor.
                    _executor.InvokeInMainThread(async () =>
                    {
                        try
                        {
                            // Enable controls
                            _readerView?.SetReaderMenuEnabled(true);

                            _readerView?.SetContentCachePrepareDialogVisible(false);
                            
                            // Navigate to url.
                            await onCompleted?.Invoke();
                        }
                        catch (Exception e)
                        {
                            HandleErrors(e);
                        }
                    });
                });
        }

        /// <summary>
        /// If SetBookAsync throws, for example on a license error, the cache is never prepared and
        /// the error is shown. Otherwise the test is opened by id once the cache is ready.
        /// </summary>
        private async Task StartFromTestIdAsync(ReaderStartParams @params)
        {
            try
            {
                await SetBookAsync(@params.CourseId);
                StartPrepareBookContentCache(@params.CourseId, () => _navigationHandler.NavigateToTestByIdAsync(@params.TestId));
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }
        
        /// <summary>
        /// Same sequence as StartFromTestIdAsync. The target page is found by content file name and
        /// epub id.
        /// </summary>
        private async Task StartFromContentFileName(ReaderStartParams @params)
        {
            try
            {
                await SetBookAsync(@params.CourseId);
                StartPrepareBookContentCache(@params.CourseId, () => _navigationHandler.NavigateToContentFileNameAsync(@params.FileName, @params.EpubId));
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }

        /// <summary>
        /// A non-null bookmark opens its own course, which may differ from the start parameters.
        /// With a null bookmark the fallback opens the first page of the course in the start
        /// parameters. If neither a bookmark nor a course id is available, nothing is opened.
        /// </summary>
        private async Task StartFromBookmarkAsync(ReaderBookmarkEntity bookmark)
        {
            // Restore position from location.
            try
            {
                if (bookmark != null)
                {
                    await SetBookAsync(bookmark.CourseId);
                    StartPrepareBookContentCache(bookmark.CourseId, () => _navigationHandler.NavigateToBookmarkAsync(bookmark));
                    return;
                }

                // Navigate to the first page.
                if (_params != null && _params.CourseId != null)
                {
                    await SetBookAsync(_params.CourseId);
                    StartPrepareBookContentCache(_params.CourseId, () => _navigationHandler.NavigateToFirstPageAsync());
                    return;
                }
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }

        
        /*
         * Search Text [Service]
         */
        private void CancelTextSearch()
        {
            // Used for the view's cancel event and also on full screen, back, hide and page load.
            // It closes the search UI if open, clears search in the page and stops the background
            // service.
            if (_readerView?.IsTextSearchOpened == true)
            {
                _readerView?.CloseTextSearch();
            }
                
            _pageView?.CancelSearch();
            _searchHandler.StopTextSearchService();
        }

        /// <summary>
        /// Hides the search progress once the search service stops.
        /// </summary>
        public void OnTextSearchServiceStop()
        {
            _readerView?.SetTextSearchProgressVisible(false);
        }

        /// <summary>
        /// Clears search state in the current page before progress shows, so old highlights do not
        /// stay visible during a new search.
        /// </summary>
        public void OnTextSearchServiceStart()
        {
            if (_pageView == null || _readerView == null)
                return;

            _pageView.CancelSearch();
            _readerView.SetTextSearchProgressVisible(true);
        }

        /// <summary>
        /// A negative result means nothing to open, so no navigation happens. The work runs on the
        /// thread pool and its errors go to HandleErrors; TaskHelper.HandleCompletion receives the
        /// task.
        /// </summary>
        public void OnTextSearchServiceResult(string text, int result)
        {
            TaskHelper.HandleCompletion(Task.Run(async () =>
            {
                try
                {
                    if (result >= 0)
                    {
                        // Navigate to spineIndex and fire search event.
                        await _navigationHandler.NavigateToSpineIndexFromTextSearchAsync(text, result);
                    }
                }
                catch (Exception e)
                {
                    HandleErrors(e);
                }
            }));
        }
        
        
        /*
         *  View events
         */

        
        private void OnReaderViewShow()
        {
            // Use cases must be registered before ProcessStartParams, because every start mode
            // runs through them. ProcessStartParams is async void, so this handler returns at its
            // first await.
            RegisterUseCases();
            ProcessStartParams();
        }

        /// <summary>
        /// Saves the position before disposing the use cases, because the save runs through one of
        /// them. The course id is null if no book was loaded. The server is paused last, and
        /// NavigateTo resumes it.
        /// </summary>
        private async void OnReaderViewHide()
        {
            _savePositionUseCase?.Execute(new SaveReaderPositionUseCase.Params()
            {
                CourseId = Book?.CourseId,
                SpineIndex = SavedSpineIndex,
                VerticalScroll = SavedVerticalScrollValue
            });
            CancelTextSearch();
            
            // Nulled after disposal so Dispose does not dispose it again unless the view was shown
            // again.
            _useCasesDisposables?.Dispose();
            _useCasesDisposables = null;
            
            await _contentServer?.PauseAsync();
        }

        /// <summary>
        /// Previous and next navigation both catch their errors here, because an async void handler
        /// has no caller to receive them.
        /// </summary>
        private async void OnReaderSpinePreviousClick()
        {
            try
            {
                await _navigationHandler.NavigateToSpinePreviousItemAsync();
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }

        private async void OnReaderSpineNextClick()
        {
            try
            {
                await _navigationHandler.NavigateToSpineNextItemAsync();
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }
        
        /// <summary>
        /// Removes every bookmark on the current spine index. The callback then clears the bookmark
        /// mark in the view whatever the result object holds.
        /// </summary>
        private void OnReaderRemoveBookmarkClick()
        {
            _removeBookmarksOnPageUseCase?.Execute(new RemoveBookmarksOnPageUseCase.Params()
            {
                CourseId = Book?.CourseId,
                SpineIndex = CurrentSpineIndex
            }, OnBookmarkWasRemoved);
        }

        /// <summary>
        /// The argument is the bookmark's comment text. Scroll defaults to 0 without a page view.
        /// The use case's boolean result becomes the page's bookmark mark.
        /// </summary>
        private void OnReaderAddBookmarkClick(string obj)
        {
            _setBookmarkUseCase?.Execute(
                new SetBookmarkUseCase.Params()
                {
                    Book = Book,
                    CommentText = obj,
                    SpineIndex = CurrentSpineIndex,
                    PageTitle = _pageView?.PageTitle,
                    VerticalScroll = _pageView?.VerticalScroll ?? 0
                }, OnBookmarkWasApplied);
        }

        private async void OnReaderNavigateToTableOfContentsClick()
        {
            try
            {
                await _navigationHandler.NavigateToTableOfContentAsync();
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }

        /// <summary>
        /// The printed page number is passed on as the string entered in the view; the navigation
        /// handler interprets it.
        /// </summary>
        private async void OnReaderNavigateToPrintedPageNumberClick(string number)
        {
            try
            {
                await _navigationHandler.NavigateToPrintedPageNumberAsync(number);
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }

        private async void OnReaderNavigateToFirstPageClick()
        {
            try
            {
                await _navigationHandler.NavigateToFirstPageAsync();
            }
            catch (Exception e)
            {
                HandleErrors(e);
            }
        }

        /// <summary>
        /// The search handler starts the search service, which reports back through the
        /// OnTextSearchService callbacks.
        /// </summary>
        private void OnReaderTextSearchSubmit(string obj)
        {
            _searchHandler?.OnTextSearchSubmit(obj);
        }

        /// <summary>
        /// Previous and next only move the cursor inside the current page. When the cursor reaches
        /// a border, OnPageTextSearchCursorReachedBorder continues in another spine item.
        /// </summary>
        private void OnReaderTextSearchPreviousClick()
        {
            _pageView?.MoveToPreviousSearchResult();
        }

        private void OnReaderTextSearchNextClick()
        {
            _pageView?.MoveToNextSearchResult();
        }
        
        /// <summary>
        /// Search is cancelled before the mode changes, and the full-screen flag is inverted on
        /// each click.
        /// </summary>
        private void OnReaderFullScreenClick()
        {
            // Disable search
            CancelTextSearch();
            
            // Switch Full Screen Mode.
            _readerView.SetFullScreen(!_readerView.IsFullScreen);
        }
        
        /// <summary>
        /// Returning false means the press was used here, and each press undoes one state. For
        /// example, with search open in full screen, the first back closes search, the second
        /// leaves full screen, and the third returns true so the caller can go back.
        /// </summary>
        private bool OnReaderBackRequested()
        {
            // Если открыт Search, вернуть false
            if (_readerView?.IsTextSearchOpened == true)
            {
                CancelTextSearch();
                return false;
            }
            
            // Если Полноэкранный, сначала желательно вернуть прежний режим.
            if (_readerView?.IsFullScreen == true)
            {
                _readerView?.SetFullScreen(false);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Scroll on pages outside the spine, with a negative index, is not recorded, so the saved
        /// value stays at the last spine page.
        /// </summary>
        private void OnPageVerticalScroll(int value)
        {
            if (CurrentSpineIndex >= 0)
            {
                SavedVerticalScrollValue = value;
            }
        }

        /// <summary>
        /// Notification from content page if it search cursor
        /// reached screen border.
        /// </summary>
        /// <param name="border"></param>
        private void OnPageTextSearchCursorReachedBorder(int border)
        {
            // navigateToPrevious or navigateToNext.
            switch (border)
            {
                // A border of 0 continues the search in the previous item; any other value
                // continues in the next item.
                case 0:
                    _searchHandler.OnTextSearchNavigatePrevious();
                    break;
                
                default:
                    _searchHandler.OnTextSearchNavigateNext();
                    break;
            }
        }

        private void OnPageViewPageStarted(Uri url)
        {
            _readerView?.SetLoadingIndicatorVisible(true);
        }
        
        /// <summary>
        /// Records a task result for the loaded book's course. The course id is null if no book is
        /// set.
        /// </summary>
        private void OnPageViewSubmitContentTask(string testId, string resultId, bool isPercent)
        {
            _addBookStatisticsEntryUseCase.Execute(AddBookStatisticsEntryUseCase.Param.AsTask(
                testId, resultId, Book?.CourseId, isPercent));
        }
        
        /// <summary>
        /// Records that a page, identified by its epub id, was scrolled to the bottom.
        /// </summary>
        private void OnPageViewPageScrolledToBottom(string epubId)
        {
            _addBookStatisticsEntryUseCase.Execute(AddBookStatisticsEntryUseCase.Param.AsPageView(epubId));
        }
        
        /*
         * Use Cases
         */

        private void OnContentCachePrepareProgress(PrepareBookContentCacheUseCase.Result result)
        {
            // Progress may arrive off the main thread, so the dialog update is marshaled onto it.
            _executor.InvokeInMainThread(
                () => { _readerView?.SetContentCachePrepareDialogProgress(result.Total, result.Current); });
        }
        
        /// <summary>
        /// Hides the dialog before reporting, so the error does not appear behind the progress
        /// dialog.
        /// </summary>
        private void OnContentCachePrepareError(Exception exception)
        {
            _executor.InvokeInMainThread(() => _readerView?.SetContentCachePrepareDialogVisible(false));
            HandleErrors(exception);
        }

        /// <summary>
        /// The use case callback is synchronous, so the async start is handed to
        /// TaskHelper.HandleCompletion instead of being awaited.
        /// </summary>
        private void OnBookmarkReceived(ReaderBookmarkEntity bookmark)
        {
            TaskHelper.HandleCompletion(StartFromBookmarkAsync(bookmark));
        }
        
        private void OnBookmarkReceiveError(Exception exception)
        {
            HandleErrors(exception);
        }

        /// <summary>
        /// The same view call serves add, remove and page-load checks, so the bookmark mark always
        /// reflects the last answer received.
        /// </summary>
        private void OnBookmarkWasApplied(bool value)
        {
            _readerView?.SetPageHasBookmark(value);
        }
        
        private void OnBookmarkWasRemoved(object a)
        {
            _readerView?.SetPageHasBookmark(false);
        }

        private void OnPageHasBookmarkResponse(bool hasBookmark)
        {
            _readerView?.SetPageHasBookmark(hasBookmark);
        }
        
        /// <summary>
        /// Expects Initialize to have run, because it reads both views without null checks. Events
        /// are unbound before the views are nulled. The per-show use cases are disposed if the view
        /// is still shown. The long-lived collection disposes the server, the search service and
        /// the search handler.
        /// </summary>
        public void Dispose()
        {
            _contentServer.OnOverrideRedirect -= _navigationHandler.OnOverrideRedirect;
            
            _readerView.OnViewHide                         -= OnReaderViewHide;
            _readerView.OnViewShow                         -= OnReaderViewShow;
            _readerView.OnSpineNextClick                   -= OnReaderSpineNextClick;
            _readerView.OnSpinePreviousClick               -= OnReaderSpinePreviousClick;
            _readerView.OnAddBookmark                      -= OnReaderAddBookmarkClick;
            _readerView.OnRemoveBookmark                   -= OnReaderRemoveBookmarkClick;
            _readerView.OnNavigateToTableOfContentsClick   -= OnReaderNavigateToTableOfContentsClick;
            _readerView.OnNavigateToPrintedPageNumberClick -= OnReaderNavigateToPrintedPageNumberClick;
            _readerView.OnNavigateToFirstPageClick         -= OnReaderNavigateToFirstPageClick;
            _readerView.OnTextSearchSubmit                 -= OnReaderTextSearchSubmit;
            _readerView.OnTextSearchCanceled               -= CancelTextSearch;
            _readerView.OnTextSearchNextClick              -= OnReaderTextSearchNextClick;
            _readerView.OnTextSearchPreviousClick          -= OnReaderTextSearchPreviousClick;
            _readerView.OnFullScreenClick                  -= OnReaderFullScreenClick;
            _readerView.OnBackRequested                    -= OnReaderBackRequested;
            _readerView = null;
            
            
            // Unbind PageView events
            _pageView.OnDocumentLoaded                   -= _navigationHandler.OnUpdateViewUrl;
            _pageView.OnPageVerticalScroll               -= OnPageVerticalScroll;
            _pageView.OnTextSearchCursorReachedBorder    -= OnPageTextSearchCursorReachedBorder;
            _pageView.OnSwipeLeft                        -= OnReaderSpineNextClick;
            _pageView.OnSwipeRight                       -= OnReaderSpinePreviousClick;
            _pageView.OnPageStarted                      -= OnPageViewPageStarted;
            _pageView.OnSubmitContentTask                -= OnPageViewSubmitContentTask;
            _pageView.OnPageScrolledToBottom             -= OnPageViewPageScrolledToBottom;
            _pageView = null;
            
            _useCasesDisposables?.Dispose();
            
            _disposables.Dispose();
            
            // Once cleared, ServerEndpoint returns null and NavigateTo returns without navigating.
            _contentServer = null;

            _navigationHandler?.Dispose();
            _navigationHandler = null;

            _searchHandler?.Dispose();
        }

       
    }
}
