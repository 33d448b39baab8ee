using Newtonsoft.Json;
using IxveTec.Models.Views;
using System;

namespace IxveTec.Views.Reader.Impl
{
    /// <summary>
    /// Базовая реализация вью-контроллера страницы контента
    /// </summary>
    public abstract class BaseContentPageViewImpl : IContentPageView, IDisposable
    {

        #region Константы для работы с Javascript-методами на странице контента 
        public const string FUNC_INVOKE_BY_NAME = "invokeFunctionByName";
        public const string DEFAULT_SCRIPTING_INTERFACE_NAME = "AppScriptConnector";
        public const string NORMEVIA_JS_LOADER_INSTANCE_NAME = "$normevia";
        public const string NORMEVIA_JS_PAGE = "page";
        public const string NORMEVIA_JS_TEXT_SEARCH = "search";
        #endregion
        #region Поля и свойства
        #region Адрес страницы
        /// <summary>
        /// Адрес страницы
        /// </summary>
        public abstract Uri Url { get; }
        #endregion
        #region Вертикальная позиция скролла
        /// <summary>
        /// Вертикальная позиция скролла
        /// </summary>
        public virtual int VerticalScroll { get; protected set; }
        #endregion
        #region Величина текущего масштабирования страницы
        /// <summary>
        /// Величина текущего масштабирования страницы
        /// </summary>
        public virtual double DocumentZoomValue { get; protected set; }
        #endregion
        #region Заголовок страницы
        /// <summary>
        /// Заголовок страницы
        /// </summary>
        public virtual string PageTitle { get; protected set; }
        #endregion
        #endregion
        #region События
        #region При старте загрузки страницы
        /// <summary>
		/// При старте загрузки страницы
		/// </summary>
		public virtual event Action<Uri> OnPageStarted;
        #endregion
        #region При завершении загрузки страницы
        /// <summary>
		/// При завершении загрузки страницы
		/// </summary>
		public virtual event Action<Uri> OnDocumentLoaded;
        #endregion
        #region При клике на странице
        /// <summary>
		/// При клике на странице
		/// </summary>
		public virtual event Action OnDocumentClick;
        #endregion
        #region Контроллер "Документ не доступен" активен
        /// <summary>
		/// Контроллер представления "Документ не доступен" активен
		/// </summary>
		public virtual event Action<string, string> OnViewError;
        #endregion
        #region При достижении конца страницы с данными
        /// <summary>
		/// При достижении конца страницы с данными
		/// </summary>
		public virtual event Action<string> OnPageScrolledToBottom;
        #endregion
        #region При скроллинге страницы в вертикальном направлении
        /// <summary>
		/// При скроллинге страницы в вертикальном направлении
		/// </summary>
		public virtual event Action<int> OnPageVerticalScroll;
        #endregion
        #region При получении числа найденных совпадений текстового поика
        /// <summary>
		/// При получении числа найденных совпадений текстового поика
		/// </summary>
		public virtual event Action<int> OnSetPageTextSearchResultsCount;
        #endregion
        #region При перемешении курсора в резльтатах текстового поиска
        /// <summary>
		/// При перемешении курсора в резльтатах текстового поиска
		/// </summary>
		public virtual event Action<int, int> OnTextSearchCursorMoved;
        #endregion
        #region При достижении курсором граничного значения при переборе резульаов текстового поиска
        /// <summary>
		/// При достижении курсором граничного значения при переборе резульаов текстового поиска
		/// </summary>
		public virtual event Action<int> OnTextSearchCursorReachedBorder;
        #endregion
        #region При завершении тестирования
        /// <summary>
		/// При завершении тестирования
		/// </summary>
		public virtual event Action<string, string, bool> OnSubmitContentTask;
        #endregion
        #region При свайпе страницы вправо
        /// <summary>
		/// При свайпе страницы вправо
		/// </summary>
		public virtual event Action OnSwipeRight;
        #endregion
        #region При свайпе страницы влево
        /// <summary>
		/// При свайпе страницы влево
		/// </summary>
		public virtual event Action OnSwipeLeft;
        #endregion
        #endregion
        #region Методы
        #region Уведомление вьюконтроллера об изменении значения масштабирования страницы
        /// <summary>
		/// Уведомление вьюконтроллера об изменении значения масштабирования страницы
		/// </summary>
		public virtual void SetDocumentZoom(double value)
        {
            JsDocumentZoom(value);
        }
        #endregion
        #region Обновить состояния визуализации страницы контента
        /// <summary>
        /// Обновить состояния визуализации страницы контента
        /// </summary>
        public virtual void UpdateViewState(ContentPageViewContextDataModel model)
        {
            JsUpdateViewState(model); 
        }
        #endregion
        #region Перейти на следующий результат текстового поиска
        /// <summary>
        /// Перейти на следующий результат текстового поиска
        /// </summary>
        public virtual void MoveToNextSearchResult()
        {
            JsSearchMoveToNextResult(false);
        }
        #endregion
        #region Перейти на предыдущий результат текстового поиска
        /// <summary>
        /// Перейти на предыдущий результат текстового поиска
        /// </summary>
        public virtual void MoveToPreviousSearchResult()
        {
            JsSearchMoveToNextResult(true);
        }
        #endregion
        #region Отменить текстовы поиск
        /// <summary>
        /// Отменить текстовы поиск
        /// </summary>
        public virtual void CancelSearch()
        {
            JsSearchResetMarkers();
        }
        #endregion
        #region Загрузить html в представление по-умолчанию
        /// <summary>
		/// Загрузить html в представление по-умолчанию
		/// </summary>
		public abstract void LoadHtml(string text);
        #endregion
        #region Уничтожить объекты для освобождения памяти
        /// <summary>
        /// Уничтожить объекты для освобождения памяти
        /// </summary>
        public abstract void Dispose();
        #endregion
        #region Вызвать функцию Js
        /// <summary>
        /// Вызвать функцию Js
        /// </summary>
        /// <param name="name"></param>
        /// <param name="params"></param>
        public abstract void InvokeJSFunction(string name, object[] @params);
        #endregion
        #region Перейти по адресу
        /// <summary>
        /// Перейти по адресу
        /// </summary>
        public abstract void NavigateTo(Uri uri);
        #endregion
        #region Javascript: Изменить масштаб страницы 
        /// <summary>
        /// Javascript: Изменить масштаб страницы 
        /// </summary>
        protected void JsDocumentZoom(double value)
        {
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_PAGE}.zoom", new object[] { value });
        }
        #endregion
        #region Javascript: Запросить текущее значение масштабирования страницы 
        /// <summary>
        /// Javascript: Запросить текущее значение масштабирования страницы 
        /// </summary>
        protected void JsRequestDocumentZoom()
        {
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_PAGE}.requestZoomValue", new object[] { });
        }
        #endregion
        #region Javascript: Прокрутить страницу к элементу с заданным идентификатором контеста
        /// <summary>
        /// Javascript: Прокрутить страницу к элементу с заданным идентификатором контеста
        /// </summary>
        /// <param name="testId">Идентификатор контеста</param>
        protected void JsPageScrollToTestId(string testId)
        {
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_PAGE}.scrollToTestId", new object[] { testId });
        }
        #endregion
        #region Javascript: Обновить состояние видимихи страницы контента
        /// <summary>
        /// Javascript: Обновить состояние видимихи страницы контента
        /// </summary>
        protected void JsUpdateViewState(ContentPageViewContextDataModel model)
        {
            var json = JsonConvert.SerializeObject(model);
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_PAGE}.updateViewStateFromJson", new object[] { json});
        } 
        #endregion
        #region Javascript: Установить маркер для результата
        /// <summary>
        /// Javascript: Установить маркер для результата
        /// </summary>
        /// <param name="text">Текст для поиска</param>
        /// <param name="isBackward">Направление обхода</param>
        protected void JsSearchMarkResult(string text, bool isBackward)
        {
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_TEXT_SEARCH}.markResults", new object[] { text, isBackward });
        }
        #endregion
        #region Javscript: Перейти к следующему результату поиска
        /// <summary>
        /// Javscript: Перейти к следующему результату поиска
        /// </summary>
        /// <param name="isBackward">Направление обхода</param>
        protected void JsSearchMoveToNextResult(bool isBackward)
        {
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_TEXT_SEARCH}.moveToNextResult", new object[] { isBackward });
        }
        #endregion
        #region Javscript: Сбросить маркеры текущего текстового поиска
        /// <summary>
        /// Javscript: Сбросить маркеры текущего текстового поиска
        /// </summary>
        protected void JsSearchResetMarkers()
        {
            InvokeJSFunction($"{NORMEVIA_JS_LOADER_INSTANCE_NAME}.{NORMEVIA_JS_TEXT_SEARCH}.resetMarkers", new object[] { });
        }
        #endregion
        #endregion
        #region Javascript обработчики событий, входящие по AppScriptIntercaceConnector
        #region Javascript: Документ визуализирован
        /// <summary>
		/// Javascript: Документ визуализирован
		/// </summary>
		public virtual void JsOnContentLoadedEvent(Uri url, string title)
        {
            PageTitle = title;
            OnDocumentLoaded?.Invoke(url);
        }
        #endregion
        #region Javascript: Старт загрузки документа в веб-контейнер 
        /// <summary>
        /// Javascript: Старт загрузки документа в веб-контейнер 
        /// </summary>
        public virtual void JsOnPageStartedEvent(Uri url)
        {
            OnPageStarted?.Invoke(url);
        }
        #endregion
        #region Javascript: Загружено дерево DOM страницы (!Не DOMContentLoaded)
        /// <summary>
		/// Javascript: Загружено дерево DOM страницы (!Не DOMContentLoaded)
		/// </summary>
		public virtual void JsOnPageLoadedEvent()
        {

        }
        #endregion
        #region Javascript: Событие Click (MouseClick) на странице
        /// <summary>
		/// Javascript: Событие Click (MouseClick) на странице
		/// </summary>
		public virtual void JsOnDocumentClickEvent()
        {
            OnDocumentClick?.Invoke();
        }
        #endregion
        #region Javascript: Событие BeforeUnload (!Не unload в веб-контейнере)
        /// <summary>
		/// Javascript: Событие BeforeUnload (!Не unload в веб-контейнере)
		/// </summary>
		public virtual void JsOnBeforeUnloadEvent(Uri url)
        {

        }
        #endregion
        #region Javascript: Событие отправки лоигрованной ошибки из Js в веб-контейнер
        /// <summary>
		/// Javascript: Событие отправки лоигрованной ошибки из Js в веб-контейнер
		/// </summary>
		public virtual void JsOnErrorLogEvent(string name, string message)
        {
            OnViewError?.Invoke(name, message);
        }
        #endregion
        #region Javascript: Событие положения скролла на странице
        /// <summary>
		/// Javascript: Событие положения скролла на странице
		/// </summary>
		public virtual void JsOnPageScrollEvent(int vertical, int horizontal)
        {
            if(VerticalScroll!= vertical)
            {
                VerticalScroll = vertical;
                OnPageVerticalScroll?.Invoke(VerticalScroll);
            }
        }
        #endregion
        #region Javascript: Событие прокрутки к нижней части страницы контента
        /// <summary>
		/// Javascript: Событие прокрутки к нижней части страницы контента
		/// </summary>
		public virtual void JsOnPageScrolledToBottomEvent(string epubId)
        {
            OnPageScrolledToBottom?.Invoke(epubId);
        }
        #endregion
        #region Javascript: Событие изменения зуммирования документа 
        /// <summary>
        ///Javascript: Событие изменения зуммирования документа 
        /// </summary>
        /// <param name="value">Величина масштабирования в процентах</param>
        public virtual void JsOnDocumentZoomChangedEvent(double value)
        {
            DocumentZoomValue = value;
        }
        #endregion
        #region Javascript: Событие задания текущего количества найденных результатов для текстового поиска
        /// <summary>
        /// Javascript: Событие задания текущего количества найденных результатов для текстового поиска
        /// </summary>
        /// <param name="count">Количество найденных результатов</param>
        public virtual void JsOnSetTextSearchResultsCountEvent(int count)
        {
            OnSetPageTextSearchResultsCount?.Invoke(count);
        }
        #endregion
        #region Javascript: Событие смены текущей позиции курскора в текстовом поиске
        /// <summary>
        /// Javascript: Событие смены текущей позиции курскора в текстовом поиске
        /// </summary>
        public virtual void JsOnTextSearchCursorMovedEvent(int current, int top)
        {
            OnTextSearchCursorMoved?.Invoke(current, top);
        }
        #endregion
        #region Javascript: Событие смены достижения границ курскора в текстовом поиске
        /// <summary>
        /// Javascript: Событие смены достижения границ курскора в текстовом поиске
        /// </summary>
        /// <param name="value">Направление в котором достигнута граница (нижняя/верхняя)</param>
        public virtual void JsOnTextSearchCursorReachedBorderEvent(int value)
        {
            OnTextSearchCursorReachedBorder?.Invoke(value);
        }
        #endregion
        #region Javascript: Отправка заполненной формы теста на результаты
        /// <summary>
		/// Javascript: Отправка заполненной формы теста на результаты
		/// </summary>
		public virtual void JsOnSubmitContentTaskEvent(string testId, string resultId, bool isPercent)
        {
            OnSubmitContentTask?.Invoke(testId, resultId, isPercent);
        }
        #endregion
        #endregion
    }
}
