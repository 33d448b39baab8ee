/*
 * A RelativeLayout that creates one ContentWebView and fills itself with it. On disposal it tears
 * the web view down before disposing itself.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Net;

namespace Normevia.Handlers.Reader.Controls.Android;

public class ContentWebViewWrapper : RelativeLayout
{
    private ContentWebView _webView;
    public ContentWebView WebView => _webView;

    public ContentWebViewWrapper(Context context) : base(context)
    {
        Initialize();
    }

    private ContentWebView BuildWebView()
    {
        return new ContentWebView(Context);
    }

    private void Initialize()
    {
        // Match-parent size plus alignment to all four edges makes the web view cover the whole
        // layout.
        LayoutParams rparams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        rparams.AddRule(LayoutRules.AlignParentLeft);
        rparams.AddRule(LayoutRules.AlignParentRight);
        rparams.AddRule(LayoutRules.AlignParentBottom);
        rparams.AddRule(LayoutRules.AlignParentTop);
        _webView = BuildWebView();
        this.AddView(_webView, rparams);
    }

    protected override void Dispose(bool disposing)
    {
        // The web view is paused and destroyed before it is disposed. Removing the layout's
        // children sits in a separate try, so that step still runs if the web view teardown
        // throws.
        try
        {
            _webView.OnPause();
            _webView.Destroy();
            _webView.RemoveAllViews();
            _webView.Dispose();
        }
        catch (System.Exception ex)
        {
        }
        _webView = null;

        try
        {
            this.RemoveAllViews();
        }
        catch (System.Exception ex)
        {
        }
        base.Dispose(disposing);
    }
}
