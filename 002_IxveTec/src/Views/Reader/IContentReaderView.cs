/*
 * Reader screen contract. Read-only properties expose orientation, full-screen, search, bookmark,
 * navigation-control and loading-indicator state. Events report page stepping, text search,
 * bookmarks, table of contents, printed-page jumps and full-screen toggling. Most of the read-only
 * flags pair with a setter method, such as IsPageHasBookmark with SetPageHasBookmark.
 */
namespace IxveTec.Views.Reader
{
    /// <summary>
    /// Вмещает интерфейс управления страницами контента и их статусов. Реализация - фрагмент или страница
    /// </summary>
    public interface IContentReaderView : IBaseNormeviaView
    {
        ViewScreenOrientation ScreenOrientation { get; }
        bool IsNavigationControlsVisible { get; }
        bool IsPageHasBookmark { get; }
        /// <summary>
        /// Has no setter method; CloseTextSearch is the only member here that changes it.
        /// </summary>
        bool IsTextSearchOpened { get; }
        bool IsFullScreen { get; }
        bool IsLoadingIndicatorVisible { get; }
        void SetPageCounterText(string text);
        void SetReaderMenuEnabled(bool value);
        void SetNavigationControlsVisible(bool value);
        void SetPageHasBookmark(bool value);
        void SetTextSearchProgressVisible(bool value);
        void CloseTextSearch();
        void SetFullScreen(bool value);
        void SetLoadingIndicatorVisible(bool value);
        void SetContentCachePrepareDialogVisible(bool value);
        void SetContentCachePrepareDialogProgress(long total, long current);
        void ShowBookLicenseError(string message, string bookstoreUrl);
        event System.Action OnSpineNextClick;
        event System.Action OnSpinePreviousClick;
        event System.Action<string> OnTextSearchSubmit;
        event System.Action OnTextSearchNextClick;
        event System.Action OnTextSearchPreviousClick;
        event System.Action OnTextSearchCanceled;
        /// <summary>
        /// Returns a bool, unlike every other event here, which returns nothing.
        /// </summary>
        event System.Func<bool> OnBackRequested;
        event System.Action<string> OnAddBookmark;
        event System.Action OnRemoveBookmark;
        event System.Action OnNavigateToFirstPageClick;
        event System.Action OnNavigateToTableOfContentsClick;
        event System.Action<string> OnNavigateToPrintedPageNumberClick;
        event System.Action OnFullScreenClick;
    }
}
