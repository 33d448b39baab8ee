/*
 * Checks reader bookmarks end to end: one set on a page of a generated three-page book must show
 * in the bookmarks list and reopen that page, and ones stored straight through the repository must
 * be removable from the list after a confirmation. Reader pages are followed through the
 * statically imported ReaderPage helpers, whose ChangedOffMainThread collections must stay empty.
 */
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Enums;
using IxveTec.Repositories;
using Microsoft.Maui.Controls;
using Normevia.Models;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;
using static Normevia.Tests.Support.ReaderPage;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class BookmarksTests
{
    /// <summary>
    /// Each string is one page's body; with three pages the counter reads 3 (3) on the last.
    /// </summary>
    static readonly string[] Pages = { "<p>Первая страница</p>", "<p>Вторая страница</p>", "<p>Третья страница</p>" };

    static async Task<BookmarksListViewModel> OpenBookmarksList(AppSession app)
    {
        await app.OnMain(() => Shell.Current.GoToAsync("//BookmarksListView"));
        var page = await app.WaitForPage<BookmarksListView>();
        return await app.OnMain(() => (BookmarksListViewModel)page.BindingContext);
    }

    [Fact]
    public async Task ABookmarkSetInTheReaderIsListedAndOpensItsPage()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", Pages));
        var reader = await OpenFromShelf(app, courseId);
        var view = reader.View;
        await reader.Load(app, 1);
        // Two SpineNext steps move from the first page to the third; each Load call is awaited
        // before the next step.
        await app.OnMain(() => view.SpineNextCommand.Execute(null));
        await reader.Load(app, 2);
        await app.OnMain(() => view.SpineNextCommand.Execute(null));
        await reader.Load(app, 3);
        await app.WaitFor(() => view.PageCounterText == "3 (3)");
        Assert.False(view.IsPageHasBookmark);

        await app.OnMain(() => view.BookmarkButtonCommand.Execute(null));
        await app.WaitFor(() => view.IsOverlayTextInputDialogVisible);
        Assert.Equal(30, view.OverlayTextInputDialogMaxLength);
        await app.OnMain(() => { view.OverlayTextInputDialogValue = "Моя закладка"; view.OverlayDialogTapPositiveCommand.Execute(null); });
        await app.WaitFor(() => view.IsPageHasBookmark);
        await app.OnMain(() => view.BackButtonCommand.Execute(null));
        await app.WaitForPage<BookshelfView>();

        var list = await OpenBookmarksList(app);
        await app.WaitFor(() => list.BookmarksListItems.Count == 1);
        var item = list.BookmarksListItems[0];
        // The item is rendered through the page's own BookmarksListItemTemplate on the main
        // thread, so the check covers the template's bindings as well: comment first, then book
        // name and page title.
        var labels = await app.OnMain(() =>
        {
            var cell = (View)((DataTemplate)app.Host.FrontPage.Resources["BookmarksListItemTemplate"]).CreateContent();
            cell.BindingContext = item;
            return cell.GetVisualTreeDescendants().OfType<Label>().Select(x => x.Text).ToList();
        });
        Assert.Equal(new[] { "Моя закладка", "Книга, Страница 3" }, labels);

        var opened = await ReaderPage.WaitFor(app, () =>
        {
            list.SelectedBookmarkItem = item;
            list.BookmarksListItemClickCommand.Execute(null);
        });
        await opened.Load(app, 1);
        // The reopened reader starts at the bookmarked third page: its first loaded URL is that
        // page's file, and the counter and bookmark flag match the saved bookmark.
        Assert.Equal("/OEBPS/p2.xhtml", opened.Urls[0].AbsolutePath);
        await app.WaitFor(() => opened.View.PageCounterText == "3 (3)" && opened.View.IsPageHasBookmark);

        // On a page that has a bookmark, the bookmark button removes it rather than asking for a
        // new comment.
        await app.OnMain(() => opened.View.BookmarkButtonCommand.Execute(null));
        await app.WaitFor(() => !opened.View.IsPageHasBookmark);
        Assert.Empty(reader.ChangedOffMainThread.Concat(opened.ChangedOffMainThread));
    }

    [Fact]
    public async Task InDeleteModeATappedBookmarkIsRemovedOnceConfirmed()
    {
        using var app = await new AppSession().LogInNewUser();
        await app.WaitForPage<BookshelfView>();
        var bookmarks = app.Resolve<IBookmarksRepository>();
        foreach (var comment in new[] { "Первая", "Вторая" })
        {
            // The bookmarks go into the repository directly, without the reader, so the list only
            // has to load them.
            bookmarks.Add(new ReaderBookmarkEntity { CourseId = "c1", BookName = "Книга", CommentText = comment, PageTitle = "Страница", Type = ReaderBookmarkType.defaultBookmark, CreatedOn = DateTime.Now });
        }
        var list = await OpenBookmarksList(app);
        await app.WaitFor(() => list.BookmarksListItems.Count == 2);
        var page = app.Host.FrontPage;

        // The toolbar shows delete; in delete mode it shows cancel.
        Assert.Equal(BaseActionToolbarState.delete, list.ToolbarActionState);
        await app.OnMain(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
        await app.WaitFor(() => list.BookmarksListItems.All(x => x.IsDeleteButtonVisible) && list.ToolbarActionState == BaseActionToolbarState.cancel);

        // In delete mode a tap asks for confirmation instead of opening the bookmark; only the
        // positive answer removes it from both the list and the repository.
        await app.OnMain(() => { list.SelectedBookmarkItem = list.BookmarksListItems[0]; list.BookmarksListItemClickCommand.Execute(null); });
        await app.WaitFor(() => list.IsOverlayDialogVisible);
        Assert.Equal(IxveTec.Resources.Strings.ReaderDialogRemoveBookmark, list.OverlayDialogMessage);
        await app.OnMain(() => list.OverlayDialogTapPositiveCommand.Execute(null));
        await app.WaitFor(() => list.BookmarksListItems.Count == 1);
        Assert.Equal("Вторая", list.BookmarksListItems[0].CommentText);
        Assert.Single(bookmarks.GetAll());
    }
}
