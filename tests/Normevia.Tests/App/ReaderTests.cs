/*
 * Runs the reader against books that TestBooks writes. Each test starts an app holding one book,
 * opens it from the shelf with the ReaderPage helpers and awaits numbered page loads with
 * reader.Load. It then checks the requested URLs, the scripts sent to the page and the view
 * model's page counter. The tests cover turning pages by command and by swipe, full screen, V2
 * books jumping to a printed page, reopening at the saved position, refusing a book without a
 * licence, range replies read off a raw socket, and text search within and across page borders.
 */
using System.IO.Compression;
using System.Net.Sockets;
using System.Text;
using Microsoft.Maui.Controls;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;
using static Normevia.Tests.Support.ReaderPage;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class ReaderTests
{
    /// <summary>
    /// TestBooks writes these pages as OEBPS/p0.xhtml to p2.xhtml, as the URL checks expect, and
    /// their count gives the "(3)" in the page counter.
    /// </summary>
    static readonly string[] Pages = { "<p>Первая страница</p>", "<p>Вторая страница</p>", "<p>Третья страница</p>" };

    static readonly HttpClient Http = new();

    /// <summary>
    /// An element counts as shown while it and each VisualElement above it are visible. A null
    /// parent or an element that is not a VisualElement ends the walk as shown. For example, a
    /// visible button inside a hidden grid is not shown.
    /// </summary>
    static bool IsShown(Element element) =>
        element == null || element is not VisualElement visual || (visual.IsVisible && IsShown(element.Parent));

    [Fact]
    public async Task AStoredBookOpensOnItsFirstPageAndTurnsPages()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        var view = reader.View;

        // Load(app, n) waits for the n-th page request of this reader and returns its HTML, and
        // Urls[n-1] holds that request's URL.
        var html = await reader.Load(app, 1);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[0].AbsolutePath);
        // The served page carries the loader script just before </head>. The next line fetches
        // that script from the same local server.
        Assert.Contains("<script src=\"/__addition/normevia.loader.v1.js\"></script></head>", html);
        Assert.Contains("updateViewStateFromJson", await Http.GetStringAsync(new Uri(reader.Urls[0], "/__addition/normevia.loader.v1.js")));
        await app.WaitFor(() => view.PageCounterText == "1 (3)" && view.Title == "Книга" && view.IsNavigationControlsVisible);

        await app.OnMain(() => view.SpineNextCommand.Execute(null));
        await reader.Load(app, 2);
        Assert.Equal("/OEBPS/p1.xhtml", reader.Urls[1].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "2 (3)");

        // A swipe right, pushed into the response stream as if the page had sent it, goes back:
        // the third load is p0 again.
        view.ContentViewModel.Response.OnNext(new SwipeRightResponse());
        await reader.Load(app, 3);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[2].AbsolutePath);

        var fullScreen = await app.OnMain(() => reader.Page.GetVisualTreeDescendants().OfType<ImageButton>().Single(x => x.Command == view.FullScreenButtonCommand));
        await app.OnMain(() => fullScreen.Command.Execute(null));
        // In full screen the full-screen button itself must be hidden, either directly or through
        // a hidden ancestor.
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
        await reader.Load(app, 1);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[0].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "1 (3)");

        // "99" is past the last of the three pages, so it must cause no load. Load 2 therefore
        // comes from the "3" that follows, and it is p2.
        await GoToPage(app, view, "99");
        await GoToPage(app, view, "3");
        await reader.Load(app, 2);
        Assert.Equal("/OEBPS/p2.xhtml", reader.Urls[1].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "3 (3)");
        // The printed page number reaches the page as JSON through updateViewStateFromJson.
        Assert.Contains("$normevia.page.updateViewStateFromJson(\"{\\\"printedPageNumber\\\":\\\"3\\\"}\")", reader.Scripts);
    }

    [Fact]
    public async Task AV2BookWhoseFirstPageComesAgainAtTheEndGoesToAPrintedPage()
    {
        var courseId = NewCourseId();
        // Two files with a spine order of 0, 1, 0 give three spine items (p0, p1, p0), hence the
        // "(3)". Going to page 2 must land on p1 even though p0 occurs twice.
        using var app = await StartWithBook(folder => TestBooks.WriteV2(folder, courseId, "Книга", Pages[..2], spineOrder: new[] { 0, 1, 0 }));
        var reader = await OpenFromShelf(app, courseId);
        await reader.Load(app, 1);

        await GoToPage(app, reader.View, "2");
        await reader.Load(app, 2);
        Assert.Equal("/OEBPS/p1.xhtml", reader.Urls[1].AbsolutePath);
        await app.WaitFor(() => reader.View.PageCounterText == "2 (3)");
    }

    /// <summary>
    /// Opens the "more" menu, picks the item at index 2, which opens a text input dialog, then
    /// enters the number and confirms it.
    /// </summary>
    static async Task GoToPage(AppSession app, ReaderViewModel view, string number)
    {
        await app.OnMain(() => view.MoreButtonCommand.Execute(null));
        await app.OnMain(() => view.OverlayContextMenuItemselectedCommand.Execute(view.OverlayContextMenuItems[2]));
        await app.WaitFor(() => view.IsOverlayTextInputDialogVisible);
        await app.OnMain(() => { view.OverlayTextInputDialogValue = number; view.OverlayDialogTapPositiveCommand.Execute(null); });
    }

    [Fact]
    public async Task ReopeningABookStartsWhereTheReaderWasLeft()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        await reader.Load(app, 1);
        await app.OnMain(() => reader.View.SpineNextCommand.Execute(null));
        await reader.Load(app, 2);
        // The page reports a vertical scroll of 120 on p1. After the reader is reopened, it must
        // start on p1 and send verticalScroll 120 to the page.
        reader.View.ContentViewModel.Response.OnNext(new JsOnPageScrollEvent { Vertical = "120", Horizontal = "0" });
        await app.WaitFor(() => reader.View.PageCounterText == "2 (3)");
        await app.OnMain(() => reader.View.BackButtonCommand.Execute(null));

        // A new ReaderPage with its own URL list, so the first load of the reopened book is Load 1
        // again.
        var reopened = await OpenFromShelf(app, courseId);

        await reopened.Load(app, 1);
        Assert.Equal("/OEBPS/p1.xhtml", reopened.Urls[0].AbsolutePath);
        await app.WaitFor(() => reopened.View.PageCounterText == "2 (3)");
        Assert.Contains("$normevia.page.updateViewStateFromJson(\"{\\\"verticalScroll\\\":120}\")", reopened.Scripts);
    }

    [Fact]
    public async Task ABookWithoutALicenceIsRefused()
    {
        var courseId = NewCourseId();
        // With unlimited set to false the book carries no licence, so the reader shows an error
        // dialog and requests no page, both before and after the negative button returns to the
        // shelf.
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

    [Fact]
    public async Task ARangeOfAMediaFileIsServedAsThoseBytesAlone()
    {
        var courseId = NewCourseId();
        // The bytes run 0 to 255 and repeat, so a reply with shifted or extra bytes does not match
        // by chance.
        var clip = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
        using var app = await StartWithBook(folder =>
        {
            using var zip = ZipFile.Open(TestBooks.WriteV3(folder, courseId, "Книга", Pages), ZipArchiveMode.Update);
            using var entry = zip.CreateEntry("OEBPS/clip.mp4").Open();
            entry.Write(clip);
        });
        var reader = await OpenFromShelf(app, courseId);
        await reader.Load(app, 1);

        // Read off the socket, so that whatever is written past the declared length shows too.
        using var tcp = new TcpClient("127.0.0.1", reader.Urls[0].Port);
        // A hand-written HTTP/1.1 request for bytes 0 to 1023. Connection: close makes the server
        // end the stream, so CopyToAsync returns once the reply is complete.
        tcp.GetStream().Write(Encoding.ASCII.GetBytes($"GET /OEBPS/clip.mp4 HTTP/1.1\r\nHost: localhost:{reader.Urls[0].Port}\r\nRange: bytes=0-1023\r\nConnection: close\r\n\r\n"));
        var reply = new MemoryStream();
        await tcp.GetStream().CopyToAsync(reply);
        // Latin-1 maps each byte to exactly one character and back, so the body bytes survive the
        // round trip through a string.
        var text = Encoding.Latin1.GetString(reply.ToArray());
        Assert.StartsWith("HTTP/1.1 206", text);
        Assert.Contains("Content-Range: bytes 0-1023/10000", text);
        // The body is everything after the first blank line, and it must equal the first 1024
        // bytes exactly. Any byte written past the declared length makes it differ.
        Assert.Equal(clip[..1024], Encoding.Latin1.GetBytes(text[(text.IndexOf("\r\n\r\n") + 4)..]));
    }

    /// <summary>
    /// Opens the search, sets the text and submits it, all in one main-thread call.
    /// </summary>
    static Task Search(AppSession app, ReaderViewModel view, string text) => app.OnMain(() =>
    {
        view.SearchButtonCommand.Execute(null);
        view.SearchText = text;
        view.TextSearchSubmitCommand.Execute(null);
    });

    [Fact]
    public async Task TextSearchGoesToThePageHoldingTheText()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        var view = reader.View;
        await reader.Load(app, 1);
        await app.WaitFor(() => view.PageCounterText == "1 (3)");

        // "третья" appears only on the third page, so the search loads p2 and passes the search
        // text to it as JSON.
        await Search(app, view, "третья");
        await reader.Load(app, 2);
        Assert.Equal("/OEBPS/p2.xhtml", reader.Urls[1].AbsolutePath);
        await app.WaitFor(() => view.PageCounterText == "3 (3)");
        Assert.Contains("$normevia.page.updateViewStateFromJson(\"{\\\"searchText\\\":\\\"третья\\\"}\")", reader.Scripts);
        Assert.True(await app.OnMain(() => view.IsTextSearchOpened));
        await app.OnMain(() => view.TextSearchNextCommand.Execute(null));
        Assert.Contains("$normevia.search.moveToNextResult(false)", reader.Scripts);

        // This text is on no page, so no new page is loaded and the URL count stays at 2.
        await Search(app, view, "лес");
        await Task.Delay(1000);
        Assert.Equal(2, reader.Urls.Count);
        Assert.Empty(reader.ChangedOffMainThread);
    }

    [Fact]
    public async Task AtTheBorderOfAPageTheSearchGoesOnToTheNextOrPreviousPage()
    {
        var courseId = NewCourseId();
        // Every page holds the search word, so the search finds it on the current page and load 2
        // is p0 again.
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", new[] { "<p>река</p>", "<p>река</p>", "<p>река</p>" }));
        var reader = await OpenFromShelf(app, courseId);
        await reader.Load(app, 1);
        await app.WaitFor(() => reader.View.PageCounterText == "1 (3)");
        await Search(app, reader.View, "река");
        await reader.Load(app, 2);
        Assert.Equal("/OEBPS/p0.xhtml", reader.Urls[1].AbsolutePath);

        // The script reports the cursor at the bottom (1) or the top (0) border of the page.
        var expected = new[] { ("1", "/OEBPS/p1.xhtml"), ("0", "/OEBPS/p0.xhtml"), ("0", "/OEBPS/p2.xhtml"), ("1", "/OEBPS/p0.xhtml") };
        // The trace starts on p0. Bottom border from p0 goes to p1. Top border from p1 goes back
        // to p0. Top border from p0 wraps to p2. Bottom border from p2 wraps to p0. Step i is load
        // i+3, recorded at Urls[i+2].
        for (var i = 0; i < expected.Length; i++)
        {
            reader.View.ContentViewModel.Response.OnNext(new JsOnTextSearchCursorReachedBorder { Value = expected[i].Item1 });
            await reader.Load(app, i + 3);
            Assert.Equal(expected[i].Item2, reader.Urls[i + 2].AbsolutePath);
        }
    }
}
