/*
 * Backs the book reader screen as a passive view: its commands and menu choices become events that
 * the content reader presenter subscribes to, and the presenter drives the screen back through the
 * setter methods, which only update bindable properties. SetArgs parses the JSON start parameters.
 * Initialize then hands this view, the BookContentViewModel and those parameters to the presenter,
 * and OnPop disposes both. Bookmark labels and printed page numbers are collected through text
 * input dialogs and passed on as typed. Licence errors show a dialog that can lead to a bookstore
 * link.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using IxveTec.Views;
using IxveTec.Views.Reader;
using IxveTec.Presenters.Navigation;
using IxveTec.Presenters.Reader;
using IxveTec.Models.Data.Reader;
using IxveTec.Utils;
using Microsoft.Maui.ApplicationModel;

using Normevia.AppSystem;
using Normevia.Resources;
using Normevia.Models;
using Normevia.Services.Platform;

namespace Normevia.ViewModels
{
    public class ReaderViewModel : BaseViewModel, IContentReaderView
    {
        /// <summary>
        /// Ids of the overflow menu entries. _moreMenu assigns them and MoreButtonTap switches on
        /// them, so each must be unique and must match in both places.
        /// </summary>
        protected const int ID_MENU_NAV_TO_HOME = 0;
        protected const int ID_MENU_NAV_TO_TOC = 1;
        protected const int ID_MENU_NAV_TO_PAGE = 2;
        
        #region COMMANDS

        public ICommand BackButtonCommand { get; private set; }
        public ICommand FullScreenButtonCommand { get; private set; }
        public ICommand BookmarkButtonCommand { get; private set; }
        public ICommand SearchButtonCommand { get; private set; }
        public ICommand MoreButtonCommand { get; private set; }
        public ICommand SpineNextCommand { get; private set; }
        public ICommand SpinePreviousCommand { get; private set; }
        public ICommand TextSearchSubmitCommand { get; private set; }
        public ICommand TextSearchPreviousCommand { get; private set; }
        public ICommand TextSearchNextCommand { get; private set; }

        #endregion
        #region EVENTS

        /// <summary>
        /// Raised by the commands and dialogs below. The view-model holds no reading logic of its
        /// own, and a click with no subscriber does nothing.
        /// </summary>
        public event Action? OnSpineNextClick;
        public event Action? OnSpinePreviousClick;
        public event Action<string>? OnTextSearchSubmit;
        public event Action? OnTextSearchNextClick;
        public event Action? OnTextSearchPreviousClick;
        public event Action? OnTextSearchCanceled;
        /// <summary>
        /// Asked on back navigation: a handler returning false keeps the reader open (see
        /// OnBackButtonPressed).
        /// </summary>
        public event Func<bool>? OnBackRequested;
        public event Action<string>? OnAddBookmark;
        public event Action? OnRemoveBookmark;
        public event Action? OnNavigateToFirstPageClick;
        public event Action? OnNavigateToTableOfContentsClick;
        public event Action<string>? OnNavigateToPrintedPageNumberClick;
        public event Action? OnFullScreenClick;

        #endregion
        private IContentReaderPresenter _presenter;
        private IDevicePlatform _devicePlatform;
        public BookContentViewModel ContentViewModel { get; private set; }
        /// <summary>
        /// Read from the device platform on every access, not cached.
        /// </summary>
        public ViewScreenOrientation ScreenOrientation => _devicePlatform.GetScreenOrientation();
        /// <summary>
        /// Start parameters parsed by SetArgs and handed to the presenter in Initialize.
        /// </summary>
        private ReaderStartParams _params;
        private bool _isLoadingIndicatorVisible = false;
        public bool IsLoadingIndicatorVisible
        {
            get => _isLoadingIndicatorVisible;
            set
            {
                _isLoadingIndicatorVisible = value;
                SetPropertyChanged(nameof(IsLoadingIndicatorVisible));
            }
        }
        private bool _isNavigationControlsVisible = false;
        public bool IsNavigationControlsVisible
        {
            get => _isNavigationControlsVisible;
            set
            {
                _isNavigationControlsVisible = value;
                SetPropertyChanged(nameof(IsNavigationControlsVisible));
            }
        }
        private bool _isPageHasBookmark;
        public bool IsPageHasBookmark
        {
            get => _isPageHasBookmark;
            set
            {
                _isPageHasBookmark = value;
                SetPropertyChanged(nameof(IsPageHasBookmark));
            }
        }
        private bool _isFullScreen = false;
        public bool IsFullScreen
        {
            get => _isFullScreen;
            set
            {
                _isFullScreen = value;
                SetPropertyChanged(nameof(IsFullScreen));
            }
        }
        private bool _isPrepareDialogVisible = false;
        public bool IsPrepareDialogVisible
        {
            get => _isPrepareDialogVisible;
            set
            {
                _isPrepareDialogVisible = value;
                SetPropertyChanged(nameof(IsPrepareDialogVisible));
            }
        }

        private bool _isReaderMenuEnabled;
        public bool IsReaderMenuEnabled
        {
            get => _isReaderMenuEnabled;
            set
            {
                _isReaderMenuEnabled = value;
                SetPropertyChanged(nameof(IsReaderMenuEnabled));
            }
        }
        private bool _isTextSearchProgressVisible = false;
        public bool IsTextSearchProgressVisible
        {
            get => _isTextSearchProgressVisible;
            set
            {
                _isTextSearchProgressVisible = value;
                SetPropertyChanged(nameof(IsTextSearchProgressVisible));
            }
        }
        private bool _isTextSearchOpened;
        
        public bool IsTextSearchOpened
        {
            get => _isTextSearchOpened;
            set
            {
                _isTextSearchOpened = value;
                SetPropertyChanged(nameof(IsTextSearchOpened));
            }
        }

        private string _pageCounterText;
        public string PageCounterText
        {
            get => _pageCounterText;
            set
            {
                _pageCounterText = value;
                SetPropertyChanged(nameof(PageCounterText));
            }
        }

        private string _prepareDialogProgressText;
        public string PrepareDialogProgressText
        {
            get => _prepareDialogProgressText;
            set
            {
                _prepareDialogProgressText = value;
                SetPropertyChanged(nameof(PrepareDialogProgressText));
            }
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                SetPropertyChanged(nameof(SearchText));
            }
        }

        public ReaderViewModel(IPageNavigation navigation,
            IContentReaderPresenter presenter,
            IDevicePlatform devicePlatform
            ) : base(navigation)
        {
            _presenter = presenter;
            _devicePlatform = devicePlatform;
            // Shown in the prepare dialog until the first progress report replaces it.
            PrepareDialogProgressText = Strings.CommonLoading;
            FullScreenButtonCommand = new Command(() => OnFullScreenClick?.Invoke());
            BackButtonCommand = new Command(BackButtonTap);
            BookmarkButtonCommand = new Command(BookmarkButtonTap);
            MoreButtonCommand = new Command(MoreButtonTap);
            
            ContentViewModel = new BookContentViewModel();
            // Opening search is purely local; nothing reaches the presenter until a query is
            // submitted.
            SearchButtonCommand = new Command(() => IsTextSearchOpened = true);
            SpineNextCommand = new Command(() => OnSpineNextClick?.Invoke());
            SpinePreviousCommand = new Command(() => OnSpinePreviousClick?.Invoke());
            // Sends the current SearchText, which may still be null or empty if nothing has been
            // typed.
            TextSearchSubmitCommand = new Command(() => OnTextSearchSubmit?.Invoke(SearchText));
            TextSearchPreviousCommand = new Command(() => OnTextSearchPreviousClick?.Invoke());
            TextSearchNextCommand = new Command(() => OnTextSearchNextClick?.Invoke());
        }

        /// <summary>
        /// Navigates back only when OnBackButtonPressed reports the press as not handled, so a
        /// presenter veto or base handling keeps the page.
        /// </summary>
        private void BackButtonTap()
        {
            if (this.OnBackButtonPressed())
            {
                return;
            }

            _navigation?.NavigateBack();
        }

        /// <summary>
        /// Toggles the bookmark of the current page. An existing bookmark is removed without a
        /// prompt; otherwise the user is asked for a label of at most 30 characters, which is
        /// passed to OnAddBookmark.
        /// </summary>
        private void BookmarkButtonTap()
        {
            if (this.IsPageHasBookmark)
            {
                OnRemoveBookmark?.Invoke();
            } else {
                ShowTextInputDialog(
                    Strings.ReaderViewAddBookmarkTitle,
                    Strings.ReaderViewAddBookmarkPlaceholder,
                    label =>
                    {
                        OnAddBookmark?.Invoke(label);    
                    },
                    maxLength: 30
                );
            }
        }

        /// <summary>
        /// Waits 300 ms, so the page-number prompt opens only after the overflow menu callback that
        /// started it has returned. Up to four characters are accepted and passed on as typed,
        /// leaving parsing to the subscriber.
        /// </summary>
        private async Task NavToPageButtonTap()
        {
            await Task.Delay((int)AppConst.UI.NEXT_ANIMATION_WAIT_DURATION);
            ShowTextInputDialog(
                Strings.ReaderViewMenuNavigateToPageMarker,
                Strings.ReaderViewMenuNavigateToPageMarkerPlaceholder,
                navToText =>
                {
                    OnNavigateToPrintedPageNumberClick?.Invoke(navToText);    
                },
                maxLength: 4
            );
        }

        /// <summary>
        /// Built once per view-model and reused every time the overflow menu is shown.
        /// </summary>
        private readonly List<OverlayContextMenuItem> _moreMenu = new()
        {
            new OverlayContextMenuItem
            {
                Id = ID_MENU_NAV_TO_HOME,
                Icon = Assets.IcReaderMenuFirstPage,
                Label = Strings.ReaderViewMenuNavigateToHome
            },
            new OverlayContextMenuItem
            {
                Id = ID_MENU_NAV_TO_TOC,
                Icon = Assets.IcReaderMenuToc,
                Label = Strings.ReaderViewMenuNavigateToTOC,
            },
            new OverlayContextMenuItem
            {
                Id = ID_MENU_NAV_TO_PAGE,
                Icon = Assets.IcReaderMenuGoTo,
                Label = Strings.ReaderViewMenuNavigateToPageMarker,
            }
        };
        
        private void MoreButtonTap()
        {
            this.ShowOverlayContextMenu(_moreMenu, item => {
                // An id not listed here is ignored.
                switch (item.Id)
                {
                    case ID_MENU_NAV_TO_HOME:
                        OnNavigateToFirstPageClick?.Invoke();
                        break;
                    case ID_MENU_NAV_TO_TOC:
                        OnNavigateToTableOfContentsClick?.Invoke();
                        break;
                    case ID_MENU_NAV_TO_PAGE:
                        // The delayed prompt is handed to TaskHelper.HandleCompletion instead of
                        // being awaited, so the menu callback returns at once.
                        TaskHelper.HandleCompletion(NavToPageButtonTap());
                        break;
                }
            });
        }

        /// <summary>
        /// Turns counts into a whole percentage for the prepare dialog. For example, total 2000 and
        /// current 500 give 0.25 × 100 = 25, and 999 of 1000 gives 99.9, which the cast truncates
        /// to 99. A total of zero or less leaves the value at 0 and avoids dividing by zero.
        /// </summary>
        public void SetContentCachePrepareDialogProgress(long total, long current)
        {
            int percent = 0;
            if (total > 0)
            {
                percent = (int)(((float)current) / total * 100);
            }

            if (percent % 1 == 0)
            {
                this.PrepareDialogProgressText = string.Format(Strings.ReaderViewContentPrepareProgress, percent);
            }
        }

        public void SetContentCachePrepareDialogVisible(bool value)
        {
            this.IsPrepareDialogVisible = value;
        }

        public void SetLoadingIndicatorVisible(bool value)
        {
            this.IsLoadingIndicatorVisible = value;
        }

        public void SetNavigationControlsVisible(bool value)
        {
            this.IsNavigationControlsVisible = value;
        }

        public void SetPageCounterText(string text)
        {
            this.PageCounterText = text;
        }

        public void SetPageHasBookmark(bool value)
        {
            this.IsPageHasBookmark = value;
        }

        public void SetFullScreen(bool value)
        {
            this.IsFullScreen = value;
        }

        /// <summary>
        /// Shows an error dialog that a backdrop tap does not close. The positive button, labelled
        /// Cancel, navigates back. The negative Buy button is shown only when a bookstore URL is
        /// present; it navigates back and opens that URL in the system-preferred browser.
        /// </summary>
        public void ShowBookLicenseError(string message, string? bookstoreUrl)
        {
            bool hasBookstoreUrl = !string.IsNullOrEmpty(bookstoreUrl);

            this.ShowOverlayDialog(
                Strings.BaseDialogTitleError, message, false, hasBookstoreUrl,
                Strings.CommonCancel, Strings.ReaderViewBuy,
                new Action(_navigation.NavigateBack),
                new Action(() =>
                    {
                        _navigation.NavigateBack();
                        TaskHelper.HandleCompletion(
                            Browser.Default.OpenAsync(uri: new Uri(bookstoreUrl ?? ""),
                            BrowserLaunchMode.SystemPreferred)
                        );
                    }
                ),
                null
            );
        }

        public void SetReaderMenuEnabled(bool value)
        {
            this.IsReaderMenuEnabled = value;
        }

        public void SetTextSearchProgressVisible(bool value)
        {
            this.IsTextSearchProgressVisible = value;
        }

        public void CloseTextSearch()
        {
            this.IsTextSearchOpened = false;
        }

        public override void SetArgs(object args)
        {
            // Anything that is not a string, null included, is parsed as an empty JSON object.
            string argsJson = (args as string) ?? "{}";
            _params = ReaderStartParams.FromJson(argsJson);
        }

        /// <summary>
        /// Passes whatever SetArgs stored; if SetArgs has not run, _params is still null here.
        /// </summary>
        public override void Initialize()
        {
            _presenter.Initialize(this, ContentViewModel, _params);
        }

        public override bool OnBackButtonPressed()
        {
            // True means handled. With no subscriber the null result is not equal to false, so
            // base alone decides; a subscriber returning false claims the press. With several
            // subscribers only the last one's result counts.
            return OnBackRequested?.Invoke() == false || base.OnBackButtonPressed();
        }

        /// <summary>
        /// Releases the content model and the presenter when the page is popped, before the base
        /// pop logic runs.
        /// </summary>
        public override void OnPop()
        {
            base.OnDisappearing();
            this.ContentViewModel?.Dispose();
            _presenter.Dispose();
            base.OnPop();
        }
    }
}
