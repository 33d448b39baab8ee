using IxveTec.Models.Views;
using System;

namespace IxveTec.Views.Reader
{


    /// <summary>
    /// Контейнер для визуального представления контента. Передача адреса для содержимого.
    /// </summary>
    public interface IContentPageView: IDisposable
    {
        Uri Url { get; }
        string PageTitle { get; }
        int VerticalScroll { get; }

        /// <summary>
        /// Документ загружается в контейнер
        /// </summary>
        event Action<Uri> OnPageStarted;
        /// <summary>
        /// Документ полностью загружен в контейнер
        /// </summary>
        event Action<Uri> OnDocumentLoaded;
        /// <summary>
        /// В документе произведен клик кнопкой мыши
        /// </summary>
        event Action OnDocumentClick;
        /// <summary>
        /// В заданном URI произошла какая-то ошибка (навигационная ошибка, HTTP-Код или ICustomSchemeHandler в ошибочном состоянии)
        /// </summary>
        event Action<string, string> OnViewError;
        event Action<string> OnPageScrolledToBottom;
        event Action<int> OnPageVerticalScroll;
        event Action<int> OnSetPageTextSearchResultsCount;
        event Action<int, int> OnTextSearchCursorMoved;
        event Action<int> OnTextSearchCursorReachedBorder;
        event Action<string, string, bool> OnSubmitContentTask;
        event Action OnSwipeRight;
        event Action OnSwipeLeft;
        void LoadHtml(string text);
        void InvokeJSFunction(string name, object[] @params);
        void NavigateTo(Uri uri);
        void SetDocumentZoom(double value);
        void UpdateViewState(ContentPageViewContextDataModel model);
        void MoveToNextSearchResult();
        void MoveToPreviousSearchResult();
        void CancelSearch();
    }
}
