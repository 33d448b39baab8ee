/*
 * A WebView with script, DOM storage and file and content access enabled. It turns page-load and
 * scale callbacks from its ContentWebViewClient, and gestures from a WebViewGestureDetector, into
 * plain .NET events. Touches go to the detector first and then to the normal WebView handling.
 * Pinch gestures are applied as relative ZoomBy steps.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Java.Net;

namespace Normevia.Handlers.Reader.Controls.Android;

public class ContentWebView : WebView, ContentWebViewClient.IListener, WebViewGestureDetector.IListener
{
    private WebViewGestureDetector _gestureDetector = null;
    private ContentWebViewClient _webViewClient = null;
    private UriCreationOptions _uriCreationOptions;
    /// <summary>
    /// Last scale reported by the client. It starts at 1 and changes only in
    /// WebClientOnScaleChanged.
    /// </summary>
    private float _scale = 1.0f;
    /// <summary>
    /// Gesture factor seen at the previous step, used to turn each new factor into a relative step.
    /// </summary>
    private float _prevScaleFactor = 1.0f;

    public ContentWebView(Context context) : base(context)
    {
        Initialize();
    }

    public float Zoom
    {
        set
        {
        }
        get
        {
            return _scale;
        }
    }

    public event Action<Uri> OnPageStarted;
    public event Action<Uri> OnDocumentLoaded;
    public event Action<float, float> OnScaleChanged;
    public event Action OnSwipeRight;
    public event Action OnSwipeLeft;
    public event Action<float> OnScaleGesture;
    public event Action<double, double> OnContentScroll;

    private void Initialize()
    {
        _gestureDetector = new WebViewGestureDetector(Context, this);
        _webViewClient = new ContentWebViewClient(this);
        this.Settings.JavaScriptEnabled = true;
        this.Settings.DomStorageEnabled = true;
        this.Settings.AllowContentAccess = true;
        this.Settings.AllowFileAccess = true;
        this.Settings.SetSupportZoom(true);

        this.SetWebViewClient(_webViewClient);
    }

    public override bool OnTouchEvent(global::Android.Views.MotionEvent e)
    {
        _gestureDetector.OnTouch(e);
        // Passing the event on keeps the WebView's own scrolling and zoom working alongside the
        // detector.
        return base.OnTouchEvent(e);
    }

    protected override void Dispose(bool disposing)
    {
        // The client is detached before it is disposed, so the view no longer calls into it.
        this.SetWebViewClient(null);
        _webViewClient.Dispose();
        _webViewClient = null;
        base.Dispose(disposing);
    }

    public void WebClientOnPageStarted(WebView view, string url)
    {
        // A URL that cannot be parsed raises no event.
        if (Uri.TryCreate(url, _uriCreationOptions, out Uri uriResult))
        {
            OnPageStarted?.Invoke(uriResult);
        }
    }

    public void WebClientOnPageFinished(WebView view, string url)
    {
        if (Uri.TryCreate(url, _uriCreationOptions, out Uri uriResult))
        {
            OnDocumentLoaded?.Invoke(uriResult);
        }
    }

    public void WebClientOnScaleChanged(WebView view, float oldScale, float newScale)
    {
        _scale = newScale;
        OnScaleChanged?.Invoke(oldScale, newScale);
    }

    public void OnSwipeRightEvent()
    {
        OnSwipeRight?.Invoke();
    }

    public void OnSwipeLeftEvent()
    {
        OnSwipeLeft?.Invoke();
    }

    public void OnScale(float factor)
    {
        // Listeners get the current scale, read before this step's zoom is applied.
        OnScaleGesture?.Invoke(Zoom);

        _prevScaleFactor = _prevScaleFactor == 0 ? 1.0f : _prevScaleFactor;
        // Zooms by the ratio to the previous factor, clamped to the range 0.02 to 100, and the
        // zero guard above avoids dividing by zero. For example, after a begin at 1.0, factors 1.2
        // then 1.5 give steps of 1.2 and then 1.25.
        float result = Math.Max(0.02f, Math.Min(factor / _prevScaleFactor, 100f));
        ZoomBy(result);

        _prevScaleFactor = factor;
    }

    public void OnScaleBegin(float factor)
    {
        _prevScaleFactor = factor;
    }

    public void OnScaleEnd(float factor)
    {
    }

    public void OnContentScrollEvent(double h, double v)
    {
        OnContentScroll?.Invoke(h, v);
    }
}
