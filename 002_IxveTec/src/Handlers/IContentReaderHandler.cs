/*
 * Contract for a content reader that prepares book content and tracks the current spine position,
 * scroll offset, screen size and split-screen mode. It reports back through three settable Action
 * properties rather than events. Callers drive it with navigation, bookmark, search, statistics
 * and state save or restore methods. BeginSearch takes a completion callback and a
 * TextSearchDirection.
 */
using IxveTec.Models.Data;
using IxveTec.Providers;
using System;

namespace IxveTec.Handlers
{
    /// <summary>
    /// Marked obsolete, so any use of this interface draws a compiler warning; the message points
    /// to repositories and use cases instead.
    /// </summary>
    [Obsolete("Механизм устарел и замещен на взаимодействие через репозитории и UseCases")]
    public interface IContentReaderHandler
    {
        /// <summary>
        /// Only this two-argument overload is marked obsolete; the overload taking only
        /// PrepareContentData is not.
        /// </summary>
        [Obsolete]
        void PrepareContent(PrepareContentData data, ContentPrepareMode mode);
        void PrepareContent(PrepareContentData data);
        int SpineItemsCount { get; }
        string CurrentContentPath { get; set; }
        int CurrentSpinePosition { get; set; }
        string CurrentBookName { get; }
        string CurrentPageTitle { get; }
        int CurrentVerticalScroll { get; set; }
        string SearchText { get; }
        bool IsPageHasBookmark { get; }
        bool IsSplitScreenModeActive { get; set; }
        bool IsPageSupportsSplitScreenMode { get; }
        int ScreenWidth { get; set; }
        int ScreenHeight { get; set; }
        Action<string> OnNavigate { get; set; }
        Action<ContentReaderPageViewDataModel> OnInitializeContentData { get; set; }
        Action<string> OnScrollToDataTestLink { get; set; }

        void NavigateSpinePrevious();
        void NavigateSpineNext();
        void NavigateToTableOfContents();
        void NavigateToUrl(string url);
        void NavigateToPageMarker(string markerId);
        void SubmitContentTaskResult(string taskId, string result, bool isResultInPercent);
        void SubmitContentPageViewStatistics(string epubId);
        void AddBookmark(string comment);
        void RemoveCurrentBookmark();
        void SaveState();
        void RestoreState();
        void SetSearchParams(int index, string text);
        void SetSearchParams(string text);
        void BeginSearch(Action<bool> OnComplete, TextSearchDirection direction);
        void OnDocumentReadyEvent(string url);
        void CancelTasks();
    }
}
