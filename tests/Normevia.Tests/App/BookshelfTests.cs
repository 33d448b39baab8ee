/*
 * Checks the book list pages, the bookshelf and the briefcase, with books written as files into
 * the books folder shared by every session or into a new user's book storage. Each test names its
 * books with a fresh NewId, and its checks look for those ids rather than for whole lists.
 * ShelfWith waits for a list to contain given books, Settle waits for background rebuilds to end,
 * and Tap and ChooseMenu act on the page in front on the main thread.
 */
using IxveTec.Models.Presenters.BookList;
using IxveTec.Repositories;
using IxveTec.Resources;
using Microsoft.Maui.Controls;
using Normevia.Controls;
using Normevia.Controls.Dialogs;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class BookshelfTests
{
    /// <summary>
    /// Ids of the entries in the toolbar's context menu, matched against OverlayContextMenuItems'
    /// Id by ChooseMenu.
    /// </summary>
    private const int MenuFavorites = 1;
    private const int MenuRemove = 0;

    [Fact]
    public async Task TheShelfListsAWebBookAndAStoredBookWithItsCover()
    {
        var id = NewId();
        // The web book is written to the shared books folder before the session starts; the stored
        // one goes into the new user's storage in StartWithStoredBook.
        TestBooks.WriteV3(AppSession.BooksFolder, "web" + id, "Веб " + id, new[] { "a" });
        using var app = await StartWithStoredBook("st" + id);
        var vm = await ShelfWith(app, "web" + id, "st" + id);

        var web = await app.OnMain(() => Item(vm, "web" + id));
        Assert.False(web.IsInBookStorage);
        Assert.Equal("Веб " + id, web.Name);
        Assert.Equal("Автор", web.Author);
        Assert.True(await app.OnMain(() => Item(vm, "st" + id).IsInBookStorage));
        // The cover file may only appear after the list does, so the test waits for it to exist.
        await app.WaitFor(() => File.Exists(Item(vm, "st" + id).CoverFilePath));
    }

    [Fact]
    public async Task TheInfoButtonOfAnItemShowsItsDetails()
    {
        var id = NewId();
        TestBooks.WriteV3(AppSession.BooksFolder, "info" + id, "Сведения " + id, new[] { "a" }, description: "Подробно");
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, "info" + id);
        var page = (BookshelfView)app.Host.FrontPage;

        await app.OnMain(() =>
        {
            // The item's template is instantiated alone with the item as its binding context; its
            // only ImageButton is the info button, whose click shows the page's BookListInfoView.
            var view = (View)((DataTemplate)page.Resources["BookListItemTemplate"]).CreateContent();
            view.BindingContext = Item(vm, "info" + id);
            ((IButtonController)view.GetVisualTreeDescendants().OfType<ImageButton>().Single()).SendClicked();
        });

        var details = await app.OnMain(() => page.GetVisualTreeDescendants().OfType<BookListInfoView>().Single());
        Assert.True(await app.OnMain(() => details.IsVisible));
        Assert.Contains("Подробно", await app.OnMain(() => details.GetVisualTreeDescendants().OfType<Label>().Select(x => x.Text).ToList()));

        // The info view's own single ImageButton hides it again.
        await app.OnMain(() => ((IButtonController)details.GetVisualTreeDescendants().OfType<ImageButton>().Single()).SendClicked());
        Assert.False(await app.OnMain(() => details.IsVisible));
    }

    [Fact]
    public async Task AQueryOrAFilterNarrowsTheListAndResetRestoresIt()
    {
        var id = NewId();
        TestBooks.WriteV3(AppSession.BooksFolder, "phys" + id, "Учебник " + id, new[] { "a" }, description: "Физика, 7 класс");
        TestBooks.WriteV3(AppSession.BooksFolder, "hist" + id, "Хрестоматия " + id, new[] { "a" });
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, "phys" + id, "hist" + id);
        var page = (BookshelfView)app.Host.FrontPage;
        var entry = await app.OnMain(() => page.GetVisualTreeDescendants().OfType<AppSearchBar>().Single().GetVisualTreeDescendants().OfType<Entry>().Single());

        // The query has a lower-case word and an upper-case id, while the title is capitalised and
        // NewId's hex is lower-case, so a match shows that the search ignores case; SendCompleted
        // submits it as the return key would.
        await app.OnMain(() => { entry.Text = "учебник " + id.ToUpperInvariant(); entry.SendCompleted(); });
        await app.WaitFor(() => vm.BookListItems.Select(x => x.CourseId).SequenceEqual(new[] { "phys" + id }));

        // An empty query brings back the full list.
        await app.OnMain(() => { entry.Text = ""; entry.SendCompleted(); });
        await ShelfWith(app, "phys" + id, "hist" + id);

        await app.OnMain(() =>
        {
            ((IButtonController)page.GetVisualTreeDescendants().OfType<ImageButton>().Single(x => x.Command == vm.FiltersShowCommand)).SendClicked();
            var filters = page.GetVisualTreeDescendants().OfType<BookListFilterView>().Single();
            Assert.True(filters.IsVisible);
            // The subject picker is the one bound to BookListString.SubjectList; choosing Физика
            // must keep the book whose description names that subject and drop the other.
            filters.GetVisualTreeDescendants().OfType<Picker>().Single(x => x.ItemsSource == BookListString.SubjectList).SelectedIndex = BookListString.SubjectList.IndexOf("Физика");
            filters.GetVisualTreeDescendants().OfType<Button>().Single(x => x.Command == vm.FiltersSubmitCommand).SendClicked();
        });
        await app.WaitFor(() => vm.BookListItems.Any(x => x.CourseId == "phys" + id) && vm.BookListItems.All(x => x.CourseId != "hist" + id));

        await app.OnMain(() =>
        {
            ((IButtonController)page.GetVisualTreeDescendants().OfType<ImageButton>().Single(x => x.Command == vm.FiltersShowCommand)).SendClicked();
            // The filter panel is opened again before its reset button is clicked, and the full
            // list must return.
            page.GetVisualTreeDescendants().OfType<Button>().Single(x => x.Command == vm.FiltersResetCommand).SendClicked();
        });
        await ShelfWith(app, "phys" + id, "hist" + id);
    }

    [Fact]
    public async Task ASubmittedQueryRebuildsTheListOnce()
    {
        var id = NewId();
        TestBooks.WriteV3(AppSession.BooksFolder, "once" + id, "Однажды " + id, new[] { "a" });
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, "once" + id);
        // Settling first keeps the downloader's own rebuilds from being counted as the query's.
        await Settle(app, vm);
        var page = (BookshelfView)app.Host.FrontPage;
        var lists = 0;

        await app.OnMain(() =>
        {
            vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.BookListItems)) lists++; };
            var entry = page.GetVisualTreeDescendants().OfType<AppSearchBar>().Single().GetVisualTreeDescendants().OfType<Entry>().Single();
            entry.Text = "однажды " + id;
            entry.SendCompleted();
        });
        await app.WaitFor(() => lists > 0 && !vm.IsListRefreshing);
        // After the first rebuild ends, another second passes so that a late duplicate rebuild
        // would still be counted.
        await Task.Delay(1000);

        Assert.Equal(1, await app.OnMain(() => lists));
        Assert.Equal(new[] { "once" + id }, await app.OnMain(() => vm.BookListItems.Select(x => x.CourseId).ToArray()));
    }

    [Fact]
    public async Task AFavouriteStoredBookIsInTheBriefcaseUntilRemoved()
    {
        var id = "fav" + NewId();
        using var app = await StartWithStoredBook(id);
        var vm = await ShelfWith(app, id);
        await Settle(app, vm);

        // The favourites entry makes items show their mark button; a tap then stores the book in
        // the briefcase repository.
        await ChooseMenu(app, vm, MenuFavorites);
        await app.WaitFor(() => Item(vm, id).IsMarkBookButtonVisible);
        await Tap(app, id);
        await app.WaitFor(() => app.Resolve<IBriefcaseRepository>().GetAll().Any(x => x.CourseId == id));

        await app.OnMain(() => Shell.Current.GoToAsync("//BriefcaseView"));
        await app.WaitForPage<BriefcaseView>();
        var briefcase = (BriefcaseViewModel)app.Host.FrontPage.BindingContext;
        await app.WaitFor(() => briefcase.BookListItems.Any(x => x.CourseId == id));
        await Settle(app, briefcase);

        // In the briefcase the remove entry switches items to delete mode, and a tap removes the
        // book from both the list and the repository.
        await ChooseMenu(app, briefcase, MenuRemove);
        await app.WaitFor(() => Item(briefcase, id).IsDeleteButtonVisible);
        await Tap(app, id);
        await app.WaitFor(() => briefcase.BookListItems.All(x => x.CourseId != id));
        await app.WaitFor(() => app.Resolve<IBriefcaseRepository>().GetAll().All(x => x.CourseId != id));
    }

    internal static string NewId() => Guid.NewGuid().ToString("N")[..8];

    /// <summary>A new user's app with a book file already in its book storage.</summary>
    internal static async Task<AppSession> StartWithStoredBook(string courseId)
    {
        var app = new AppSession();
        // The book file is written into the configured storage path once the welcome page is up
        // and before the login, so the new user's shelf finds it already stored.
        await app.WaitForPage<WelcomeView>();
        TestBooks.WriteV3(app.Resolve<IxveTec.Configuration.IAppConfiguration>().AppBookStoragePath, courseId, "Книга " + courseId, new[] { "b" });
        return await app.LogInNewUser();
    }

    /// <summary>Waits until the page in front lists the books and returns its view model.</summary>
    internal static async Task<BasicBookListViewModel> ShelfWith(AppSession app, params string[] courseIds)
    {
        var page = await app.WaitForPage<BasicBookListView>();
        var vm = (BasicBookListViewModel)page.BindingContext;
        // The list may hold other books as well; only the given ids must be present.
        await app.WaitFor(() => courseIds.All(id => vm.BookListItems.Any(x => x.CourseId == id)));
        return vm;
    }

    /// <summary>
    /// Waits until the list is rebuilt no more on its own (after the downloader's first poll and the indexing it
    /// starts), so that a tap meets the items, and their states, it was aimed at.
    /// </summary>
    internal static async Task Settle(AppSession app, BasicBookListViewModel vm)
    {
        await app.WaitForFirstDownloaderPoll();
        await app.WaitFor(() => !vm.IsListRefreshing);
    }

    /// <summary>
    /// Single throws when the id is absent or listed twice.
    /// </summary>
    internal static UIListItem Item(BasicBookListViewModel vm, string courseId) => vm.BookListItems.Single(x => x.CourseId == courseId);

    /// <summary>Taps a book in the list of the page in front.</summary>
    internal static Task Tap(AppSession app, string courseId) => app.OnMain(() =>
    {
        // Setting the CollectionView's SelectedItem acts as the user's tap; the list is the one
        // whose ItemsSource holds UIListItem values.
        var list = app.Host.FrontPage.GetVisualTreeDescendants().OfType<CollectionView>().Single(x => x.ItemsSource is IEnumerable<UIListItem>);
        list.SelectedItem = ((IEnumerable<UIListItem>)list.ItemsSource).Single(x => x.CourseId == courseId);
    });

    /// <summary>Opens the toolbar's context menu and picks an entry.</summary>
    internal static Task ChooseMenu(AppSession app, BasicBookListViewModel vm, int menuId) => app.OnMain(() =>
    {
        ((IMenuItemController)app.Host.FrontPage.ToolbarItems.Single()).Activate();
        // The toolbar's single item opens the context menu; the entry is then picked through the
        // selection command with the menu item whose Id matches.
        vm.OverlayContextMenuItemselectedCommand.Execute(vm.OverlayContextMenuItems.Single(x => x.Id == menuId));
    });
}
