using System.Text.RegularExpressions;
using IxveTec.Configuration;
using IxveTec.Utils;
using Microsoft.Maui.Controls;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class ReaderTests
{
    static readonly string[] Pages = { "<p>Первая страница</p>", "<p>Вторая страница</p>", "<p>Третья страница</p>" };

    static readonly HttpClient Http = new();

    /// <summary>
    /// The reader page as it came up: what its content view was asked to do, and the names of the
    /// view's properties that changed off the main thread.
    /// </summary>
    public sealed class Reader
    {
        public ReaderView Page { get; private set; }
        public ReaderViewModel View { get; private set; }
        public List<IBaseRequest> Requests { get; } = new();
        public List<string> ChangedOffMainThread { get; } = new();

        public void Watch(ReaderView page)
        {
            Page = page;
            View = (ReaderViewModel)page.BindingContext;
            View.ContentViewModel.Request.Subscribe(r => { lock (Requests) Requests.Add(r); });
            View.PropertyChanged += (_, e) =>
            {
                if (Thread.CurrentThread.Name != "main") lock (ChangedOffMainThread) ChangedOffMainThread.Add(e.PropertyName);
            };
        }

        public List<Uri> Urls { get { lock (Requests) return Requests.OfType<SetUrlRequest>().Select(x => x.Value).ToList(); } }

        public List<string> Scripts { get { lock (Requests) return Requests.OfType<InvokeJsRequest>().Select(x => $"{x.JS}({TextFormatHelper.FormatJsFunctionParams(x.Args)})").ToList(); } }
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
    public static async Task<Reader> OpenFromShelf(AppSession app, string courseId)
    {
        var shelf = await app.WaitForPage<BookshelfView>();
        var books = await app.OnMain(() => (BookshelfViewModel)shelf.BindingContext);
        await app.WaitFor(() => books.BookListItems.Any(x => x.CourseId == courseId && x.IsInBookStorage));
        return await WaitForReader(app, () =>
        {
            books.SelectedBookItem = books.BookListItems.First(x => x.CourseId == courseId);
            books.BookListItemTapCommand.Execute(null);
        });
    }

    /// <summary>Runs the action on the main thread and watches the reader page it brings up.</summary>
    public static async Task<Reader> WaitForReader(AppSession app, Action action)
    {
        var reader = new Reader();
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
    /// </summary>
    public static async Task<string> LoadPage(AppSession app, Reader reader, int count)
    {
        await app.WaitFor(() => reader.Urls.Count >= count);
        var url = reader.Urls[count - 1];
        var html = await Http.GetStringAsync(url);
        reader.View.ContentViewModel.Response.OnNext(new DocumentLoadedResponse { Value = url });
        reader.View.ContentViewModel.Response.OnNext(new JsOnContentLoadedEvent { Url = url.ToString(), Title = Regex.Match(html, "<title>(.*?)</title>").Groups[1].Value });
        return html;
    }

    static bool IsShown(Element element) =>
        element == null || element is not VisualElement visual || (visual.IsVisible && IsShown(element.Parent));

    [Fact]
    public async Task AStoredBookOpensOnItsFirstPageAndTurnsPages()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        var view = reader.View;

        var html = await LoadPage(app, reader, 1);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[0].AbsolutePath);
        Assert.Contains("<script src=\"/__addition/normevia.loader.v1.js\"></script></head>", html);
        Assert.Contains("updateViewStateFromJson", await Http.GetStringAsync(new Uri(reader.Urls[0], "/__addition/normevia.loader.v1.js")));
        await app.WaitFor(() => view.PageCounterText == "1 (3)" && view.Title == "Книга" && view.IsNavigationControlsVisible);

        await app.OnMain(() => view.SpineNextCommand.Execute(null));
        await LoadPage(app, reader, 2);
        Assert.Equal("/OEBPS/p1.xhtml", reader.Urls[1].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "2 (3)");

        view.ContentViewModel.Response.OnNext(new SwipeRightResponse());
        await LoadPage(app, reader, 3);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[2].AbsolutePath);

        var fullScreen = await app.OnMain(() => reader.Page.GetVisualTreeDescendants().OfType<ImageButton>().Single(x => x.Command == view.FullScreenButtonCommand));
        await app.OnMain(() => fullScreen.Command.Execute(null));
        Assert.True(await app.OnMain(() => view.IsFullScreen && !IsShown(fullScreen)));
        await app.OnMain(() => view.BackButtonCommand.Execute(null));
        Assert.False(await app.OnMain(() => view.IsFullScreen));

        Assert.Empty(reader.ChangedOffMainThread);
    }

    [Fact]
    public async Task AV2BookOpensAndGoesToAPrintedPage()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV2(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        var view = reader.View;
        await LoadPage(app, reader, 1);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[0].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "1 (3)");

        async Task GoToPage(string number)
        {
            await app.OnMain(() => view.MoreButtonCommand.Execute(null));
            await app.OnMain(() => view.OverlayContextMenuItemselectedCommand.Execute(view.OverlayContextMenuItems[2]));
            await app.WaitFor(() => view.IsOverlayTextInputDialogVisible);
            await app.OnMain(() => { view.OverlayTextInputDialogValue = number; view.OverlayDialogTapPositiveCommand.Execute(null); });
        }

        await GoToPage("99");
        await GoToPage("3");
        await LoadPage(app, reader, 2);
        Assert.Equal("/OEBPS/p2.xhtml", reader.Urls[1].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "3 (3)");
        Assert.Contains("$normevia.page.updateViewStateFromJson(\"{\\\"printedPageNumber\\\":\\\"3\\\"}\")", reader.Scripts);
    }

    [Fact]
    public async Task ReopeningABookStartsWhereTheReaderWasLeft()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        await LoadPage(app, reader, 1);
        await app.OnMain(() => reader.View.SpineNextCommand.Execute(null));
        await LoadPage(app, reader, 2);
        reader.View.ContentViewModel.Response.OnNext(new JsOnPageScrollEvent { Vertical = "120", Horizontal = "0" });
        await app.WaitFor(() => reader.View.PageCounterText == "2 (3)");
        await app.OnMain(() => reader.View.BackButtonCommand.Execute(null));

        var reopened = await OpenFromShelf(app, courseId);

        await LoadPage(app, reopened, 1);
        Assert.Equal("/OEBPS/p1.xhtml", reopened.Urls[0].AbsolutePath);
        await app.WaitFor(() => reopened.View.PageCounterText == "2 (3)");
        Assert.Contains("$normevia.page.updateViewStateFromJson(\"{\\\"verticalScroll\\\":120}\")", reopened.Scripts);
    }

    [Fact]
    public async Task ABookWithoutALicenceIsRefused()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages, unlimited: false));
        var reader = await OpenFromShelf(app, courseId);

        await app.WaitFor(() => reader.View.IsOverlayDialogVisible);
        Assert.Equal(IxveTec.Resources.Strings.ReaderBookLicenseErrorDescription, reader.View.OverlayDialogMessage);
        Assert.True(reader.View.IsOverlayDialogHasNegative);
        Assert.Empty(reader.Urls);

        await app.OnMain(() => reader.View.OverlayDialogTapNegativeCommand.Execute(null));
        await app.WaitForPage<BookshelfView>();
        Assert.Empty(reader.Urls);
    }
}
