/*
 * Bridges a BookContentView to an Android web view. Requests from the bound view model's Request
 * stream are queued to the main thread and applied to the web view. Native web view events, and
 * JSON messages posted from page script, are turned into response objects and pushed into the view
 * model's Response stream. The view model is bound through the property mapper whenever the
 * control's ViewModel changes and is unbound on disconnect. Every outgoing event is dropped while
 * no view model is bound.
 */
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Newtonsoft.Json;
using Normevia.Controls;
using Normevia.Controls.Reader;
using Normevia.Handlers.Reader.Controls.Android;
using Normevia.ViewModels;
using System.Reactive.Disposables;

namespace Normevia.Handlers.Reader;

public class BookContentViewHandler : ViewHandler<BookContentView, ContentWebViewWrapper>, IPostMessageDelegate
{
    /// <summary>
    /// Name under which page script sees the bridge object, so script calls
    /// window.DroidSJsConnector.postMessage(json). Renaming it breaks every page that uses the old
    /// name.
    /// </summary>
    public const string DEFAULT_JS_MESSAGE_HANDLER = "DroidSJsConnector";
    private JSInterface _jsInterface = null;
    private IBookContentViewModel _viewModel = null;
    /// <summary>
    /// Holds the subscription to the view model's Request stream, and disposing it stops request
    /// handling. It is null while no view model is bound.
    /// </summary>
    private CompositeDisposable _disposables = null;

    protected override ContentWebViewWrapper CreatePlatformView()
    {
        var webViewWrapper = new ContentWebViewWrapper(Context);
        // Gives the view an empty HTML document until a SetUrl or SetHtml request loads real
        // content.
        webViewWrapper.WebView.LoadData("", "text/html", "UTF-8");

        // The bridge calls back into OnPostMessage on this handler. Android exposes an added
        // interface only to pages loaded after the call, so later SetUrl and SetHtml loads can see
        // it.
        _jsInterface = new JSInterface(this);
        webViewWrapper.WebView.AddJavascriptInterface(_jsInterface, DEFAULT_JS_MESSAGE_HANDLER);

        // Each subscription below turns one native event into one response pushed to the view
        // model.
        webViewWrapper.WebView.OnDocumentLoaded += OnNativeControlDocumentLoaded;
        webViewWrapper.WebView.OnPageStarted += OnNativeControlPageStarted;
        webViewWrapper.WebView.OnSwipeLeft += OnNativeControlSwipeLeft;
        webViewWrapper.WebView.OnSwipeRight += OnNativeControlSwipeRight;
        webViewWrapper.WebView.OnScaleGesture += OnNativeControlScaleGesture;
        webViewWrapper.WebView.OnScaleChanged += OnNativeControlScaleChanged;
        webViewWrapper.WebView.OnContentScroll += OnNativeControlContentScroll;

        return webViewWrapper;
    }

    protected void DisposePlatformView(ContentWebViewWrapper platformView)
    {
        platformView?.Dispose();
    }

    private void OnNativeControlContentScroll(double x, double y)
    {
        _viewModel?.Response.OnNext(new CurrentScrollResponse() { Value = new Point(x, y) });
    }

    private void OnNativeControlScaleChanged(float oldScale, float newScale)
    {
        // Only the new scale is reported, and the old value is dropped.
        _viewModel?.Response.OnNext(new CurrentZoomResponse() { Value = newScale });
    }

    private void OnNativeControlScaleGesture(float obj)
    {
    }

    private void OnNativeControlSwipeRight()
    {
        _viewModel?.Response.OnNext(new SwipeRightResponse());
    }

    private void OnNativeControlSwipeLeft()
    {
        _viewModel?.Response.OnNext(new SwipeLeftResponse());
    }

    private void OnNativeControlPageStarted(Uri uri)
    {
        _viewModel?.Response.OnNext(new PageStartedResponse() { Value = uri });
    }

    private void OnNativeControlDocumentLoaded(Uri uri)
    {
        _viewModel?.Response.OnNext(new DocumentLoadedResponse() { Value = uri });
    }

    private void HandleSetUrlRequest(SetUrlRequest value)
    {
        // Loads the absolute form of the URI. A relative Uri throws here, and the dispatcher's try
        // block catches that exception.
        PlatformView?.WebView?.LoadUrl(value.Value.AbsoluteUri);
    }

    private void HandleSetHtmlRequest(SetHtmlRequest value)
    {
        // Encoding the page as base64 keeps characters such as # and % from being read as URL
        // syntax by LoadData, and a null value loads an empty page. For example, é becomes the
        // UTF-8 bytes C3 A9, which encode as w6k=.
        PlatformView?.WebView?.LoadData(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value.Value ?? "")), "text/html; charset=utf-8", "base64");
    }

    private void HandleSetZoomRequest(SetZoomRequest value)
    {
        if (PlatformView?.WebView == null)
        {
            return;
        }
        PlatformView.WebView.Zoom = (float)value.Value;
    }

    private void HandleInvokeJsRequest(InvokeJsRequest value)
    {
        // Runs script by loading a javascript: URL that calls the named function with the
        // formatted arguments. The function's return value is not read back.
        PlatformView?.WebView?.LoadUrl($"javascript:{value.JS}({IxveTec.Utils.TextFormatHelper.FormatJsFunctionParams(value.Args)})");
    }

    private void HandleCurrentUrlRequest(CurrentUrlRequest a)
    {
        var url = PlatformView?.WebView?.Url;
        // An empty or missing URL reports null rather than reaching the Uri constructor.
        _viewModel?.Response.OnNext(new CurrentUrlResponse() { Value = string.IsNullOrEmpty(url) ? null : new Uri(url) });
    }

    private void HandleCurrentTitleRequest(CurrentTitleRequest a)
    {
        // With no web view, the title reports an empty string.
        _viewModel?.Response.OnNext(new CurrentTitleResponse() { Value = PlatformView?.WebView?.Title ?? "" });
    }

    private void HandleCurrentZoomRequest(CurrentZoomRequest a)
    {
        // With no web view, the zoom reports 1.0.
        _viewModel?.Response.OnNext(new CurrentZoomResponse() { Value = PlatformView?.WebView?.Scale ?? 1.0f });
    }

    /// <summary>
    /// Both mappers are static, so every handler instance shares the same ViewModel mapping.
    /// </summary>
    public BookContentViewHandler() : base(PropertyMapper, CommandMapper)
    {
    }

    protected override void ConnectHandler(ContentWebViewWrapper platformView)
    {
        base.ConnectHandler(platformView);
        ((ICustomControl)VirtualView)?.Connected();
    }

    protected override void DisconnectHandler(ContentWebViewWrapper platformView)
    {
        // The order matters. The control is told first, then the view model is unbound before the
        // native view is torn down, so late native events find no view model. Only after that is
        // the view disposed.
        try
        {
            ((ICustomControl)VirtualView)?.Disconnected();

            UnbindViewModel();

            base.DisconnectHandler(platformView);
            DisposePlatformView(platformView);
        }
        catch (System.Exception ex)
        {
        }
    }

    private static void MapViewModel(BookContentViewHandler handler, BookContentView view)
    {
        // Runs when the ViewModel property is mapped, both on first connection and on each later
        // change.
        handler?.BindViewModel(view.ViewModel);
    }

    #region Crosstalk

    private void UnbindViewModel()
    {
        // Disposing the composite ends the Request subscription, and both fields are cleared so a
        // later bind starts fresh.
        _disposables?.Dispose();
        _viewModel = null;
        _disposables = null;
    }

    private void BindViewModel(IBookContentViewModel viewModel)
    {
        // Rebinding the same instance does nothing, so repeated mapping never creates duplicate
        // subscriptions.
        if (_viewModel == viewModel)
            return;

        // The old subscription is dropped before the new one is made, so at most one view model
        // drives the view at a time.
        UnbindViewModel();
        _viewModel = viewModel;

        // A null view model leaves the handler unbound, and the null-conditional calls then drop
        // every response.
        if (viewModel == null)
            return;

        _disposables = new CompositeDisposable
            {
                _viewModel.Request.Subscribe(HandleViewModelRequest)
            };
    }

    private void HandleViewModelRequest(IBaseRequest arg)
    {
        // Requests may arrive on any thread, but the web view must be touched on the UI thread, so
        // each request is queued there. Handling therefore runs after OnNext has returned.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                // The first matching type wins, and request types not listed here are ignored.
                if (arg is SetUrlRequest)
                {
                    var request = (SetUrlRequest)arg;
                    HandleSetUrlRequest(request);
                    return;
                }

                if (arg is SetHtmlRequest)
                {
                    var request = (SetHtmlRequest)arg;
                    HandleSetHtmlRequest(request);
                    return;
                }

                if (arg is SetZoomRequest)
                {
                    var request = (SetZoomRequest)arg;
                    HandleSetZoomRequest(request);
                    return;
                }

                if (arg is InvokeJsRequest)
                {
                    var request = (InvokeJsRequest)arg;
                    HandleInvokeJsRequest(request);
                    return;
                }

                if (arg is CurrentUrlRequest)
                {
                    var request = (CurrentUrlRequest)arg;
                    HandleCurrentUrlRequest(request);
                    return;
                }

                if (arg is CurrentTitleRequest)
                {
                    var request = (CurrentTitleRequest)arg;
                    HandleCurrentTitleRequest(request);
                    return;
                }

                if (arg is CurrentZoomRequest)
                {
                    var request = (CurrentZoomRequest)arg;
                    HandleCurrentZoomRequest(request);
                    return;
                }
            }
            catch (System.Exception)
            {
            }
        });
    }

    #endregion Crosstalk

    /// <summary>
    /// Maps the ViewModel property to MapViewModel, which is the only path by which a view model
    /// gets bound.
    /// </summary>
    public static PropertyMapper<BookContentView, BookContentViewHandler> PropertyMapper = new PropertyMapper<BookContentView, BookContentViewHandler>()
    {
        [nameof(BookContentView.ViewModel)] = MapViewModel
    };
    public static CommandMapper<BookContentView, BookContentViewHandler> CommandMapper = new CommandMapper<BookContentView, BookContentViewHandler>()
    {
    };

    #region PostMessage

    /// <summary>
    /// Called from page script through the bridge on a thread other than the UI thread, so
    /// responses from here reach the view model off the main thread. The expected JSON has the form
    /// name onPageScrollEvent with args 120 and 0, which yields a JsOnPageScrollEvent with Vertical
    /// 120 and Horizontal 0.
    /// </summary>
    public void OnPostMessage(string json)
    {
        try
        {
            var jsAny = JsonConvert.DeserializeObject<MessageData>(json);
            // Missing args become an empty list, and missing positions read as null. A message
            // with fewer arguments still maps, with null fields.
            var jsAnyArgs = (jsAny.Arguments ?? new List<string>());

            var arg1 = jsAnyArgs.ElementAtOrDefault(0);
            var arg2 = jsAnyArgs.ElementAtOrDefault(1);
            var arg3 = jsAnyArgs.ElementAtOrDefault(2);

            IJsResponse msg = null;

            // Method names are matched case-sensitively. An unknown name leaves msg null, and the
            // message is dropped below.
            switch (jsAny.MethodName)
            {
                case "onContentLoadedEvent": msg = new JsOnContentLoadedEvent() { Url = arg1, Title = arg2 }; break;
                case "onPageStartedEvent": msg = new JsOnPageStartedEvent() { Url = arg1 }; break;
                case "onPageLoadedEvent": msg = new JsOnPageLoadedEvent() { }; break;
                case "onBeforeUnloadEvent": msg = new JsOnBeforeUnloadEvent() { Url = arg1 }; break;
                case "onErrorLogEvent": msg = new JsOnErrorLogEvent() { Name = arg1, Message = arg2 }; break;
                case "onPageScrollEvent": msg = new JsOnPageScrollEvent() { Vertical = arg1, Horizontal = arg2 }; break;
                case "onPageScrolledToBottomEvent": msg = new JsOnPageScrolledToBottomEvent() { EpubId = arg1 }; break;
                case "onDocumentZoomChangedEvent": msg = new JsOnDocumentZoomChangedEvent() { Value = arg1 }; break;
                case "onDocumentClickEvent": msg = new JsOnDocumentClickEvent() { }; break;
                case "setTextSearchResultsCount": msg = new JsSetTextSearchResultsCount() { Value = arg1 }; break;
                case "onTextSearchCursorMoved": msg = new JsOnTextSearchCursorMoved() { Current = arg1, Top = arg2 }; break;
                case "onTextSearchCursorReachedBorder": msg = new JsOnTextSearchCursorReachedBorder() { Value = arg1 }; break;
                case "onSubmitContentTask": msg = new JsOnSubmitContentTask() { TestId = arg1, ResultId = arg2, Percent = arg3 }; break;
            }
            if (msg == null)
            {
                return;
            }
            _viewModel?.Response.OnNext(msg);
        }
        catch (System.Exception ex)
        {
        }
    }

    /// <summary>
    /// Java-visible object registered on the web view. Script can call only members marked with
    /// both Export and JavascriptInterface, and postMessage is the single entry point.
    /// </summary>
    public class JSInterface : Java.Lang.Object
    {
        private IPostMessageDelegate _delegate = null;

        [Export, JavascriptInterface]
        public void postMessage(string json)
        {
            _delegate?.OnPostMessage(json);
        }

        public JSInterface(IPostMessageDelegate @delegate)
        {
            _delegate = @delegate;
        }
    }

    /// <summary>
    /// Shape of a bridge message: a method name under name and the arguments under args. Every
    /// argument is a string, so numbers arrive as text.
    /// </summary>
    private class MessageData
    {
        [JsonProperty("name")]
        public string MethodName { get; set; }
        [JsonProperty("args")]
        public List<string> Arguments { get; set; }
    }

    #endregion
}
