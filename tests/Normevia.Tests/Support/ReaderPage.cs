using System.Text.RegularExpressions;
using IxveTec.Configuration;
using IxveTec.Utils;
using Microsoft.Maui.Controls;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.Support;

/// <summary>
/// A reader page as it came up in the app: what its content view was asked to do, and the names of
/// the view's properties that changed off the main thread. The web view is not rebuilt here:
/// <see cref="Load"/> does its part.
/// </summary>
public sealed class ReaderPage
{
    static readonly HttpClient Http = new();

    public ReaderView Page { get; private set; }
    public ReaderViewModel View { get; private set; }
    public List<IBaseRequest> Requests { get; } = new();
    public List<string> ChangedOffMainThread { get; } = new();

    public List<Uri> Urls { get { lock (Requests) return Requests.OfType<SetUrlRequest>().Select(x => x.Value).ToList(); } }

    /// <summary>The scripts the web view was asked to run, as it runs them.</summary>
    public List<string> Scripts { get { lock (Requests) return Requests.OfType<InvokeJsRequest>().Select(x => $"{x.JS}({TextFormatHelper.FormatJsFunctionParams(x.Args)})").ToList(); } }

    void Watch(ReaderView page)
    {
        Page = page;
        View = (ReaderViewModel)page.BindingContext;
        View.ContentViewModel.Request.Subscribe(r => { lock (Requests) Requests.Add(r); });
        View.PropertyChanged += (_, e) =>
        {
            if (Thread.CurrentThread.Name != "main") lock (ChangedOffMainThread) ChangedOffMainThread.Add(e.PropertyName);
        };
    }

    /// <summary>Starts the app with a book file written into its book storage and a new user logged in.</summary>
    public static async Task<AppSession> StartWithBook(Action<string> writeBook)
    {
        var first = new AppSession();
        await first.WaitForPage<WelcomeView>();
        writeBook(first.Resolve<IAppConfiguration>().AppBookStoragePath);
        return await first.LogInNewUser();
    }

    public static string NewCourseId() => "c" + Guid.NewGuid().ToString("N")[..8];

    /// <summary>Taps the book on the bookshelf and returns the reader that comes up.</summary>
    public static async Task<ReaderPage> OpenFromShelf(AppSession app, string courseId)
    {
        var shelf = await app.WaitForPage<BookshelfView>();
        var books = await app.OnMain(() => (BookshelfViewModel)shelf.BindingContext);
        await app.WaitFor(() => books.BookListItems.Any(x => x.CourseId == courseId && x.IsInBookStorage));
        return await WaitFor(app, () =>
        {
            books.SelectedBookItem = books.BookListItems.First(x => x.CourseId == courseId);
            books.BookListItemTapCommand.Execute(null);
        });
    }

    /// <summary>Runs the action on the main thread and returns the reader page it brings up.</summary>
    public static async Task<ReaderPage> WaitFor(AppSession app, Action action)
    {
        var reader = new ReaderPage();
        await app.OnMain(() =>
        {
            Microsoft.Maui.Controls.Application.Current.PageAppearing += (_, page) =>
            {
                if (page is ReaderView view && reader.Page == null) reader.Watch(view);
            };
            action();
        });
        await app.WaitFor(() => reader.Page != null);
        return reader;
    }

    /// <summary>
    /// Does what the page's web view does with the reader's request number <paramref name="count"/>:
    /// loads that URL from the content server, then reports the document and its content loaded.
    /// Returns the HTML served.
    /// </summary>
    public async Task<string> Load(AppSession app, int count)
    {
        await app.WaitFor(() => Urls.Count >= count);
        var url = Urls[count - 1];
        var html = await Http.GetStringAsync(url);
        View.ContentViewModel.Response.OnNext(new DocumentLoadedResponse { Value = url });
        View.ContentViewModel.Response.OnNext(new JsOnContentLoadedEvent { Url = url.ToString(), Title = Regex.Match(html, "<title>(.*?)</title>").Groups[1].Value });
        return html;
    }
}
