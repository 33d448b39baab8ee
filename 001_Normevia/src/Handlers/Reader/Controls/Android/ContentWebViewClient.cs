/*
 * A WebViewClient that passes page-started, page-finished and scale-changed callbacks to one
 * listener before running the base behaviour. With a null listener it acts like the default
 * client.
 */
using Android.Webkit;

namespace Normevia.Handlers.Reader.Controls.Android;

public class ContentWebViewClient : WebViewClient
{
    /// <summary>
    /// Implemented by ContentWebView, which raises its own events from these calls.
    /// </summary>
    public interface IListener
    {
        void WebClientOnPageStarted(WebView view, string url);
        void WebClientOnPageFinished(WebView view, string url);
        void WebClientOnScaleChanged(WebView view, float oldScale, float newScale);
    }

    private IListener _listener;

    public ContentWebViewClient(IListener listener)
    {
        _listener = listener;
    }

    public override void OnPageStarted(WebView view, string url, global::Android.Graphics.Bitmap favicon)
    {
        _listener?.WebClientOnPageStarted(view, url);
        base.OnPageStarted(view, url, favicon);
    }

    public override void OnPageFinished(WebView view, string url)
    {
        _listener?.WebClientOnPageFinished(view, url);
        base.OnPageFinished(view, url);
    }

    public override void OnScaleChanged(WebView view, float oldScale, float newScale)
    {
        _listener?.WebClientOnScaleChanged(view, oldScale, newScale);
        base.OnScaleChanged(view, oldScale, newScale);
    }
}
