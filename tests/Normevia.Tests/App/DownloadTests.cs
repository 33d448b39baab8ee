/*
 * Tests downloading books from the bookshelf end to end. Each test writes a test book into the
 * shared books folder and logs a new user in. It then waits, through the BookshelfTests helpers,
 * for the shelf to list the book and settle, and taps the book. The tests check five cases: a
 * successful download lands in book storage as "<id>.entry"; a source deleted before the download
 * gives the common error toast and an OnError call with nothing stored; with the downloads
 * provider absent, a toast says the service is off; a second tap cancels a planned download; and
 * deleting a stored book removes both its file and its index row.
 */
using System.Resources;
using Android.Content.PM;
using Android.Widget;
using IxveTec.Configuration;
using IxveTec.Models.Database.BookList;
using IxveTec.Repositories;
using IxveTec.Services.Background;
using Normevia.Tests.Support;
using static Normevia.Tests.App.BookshelfTests;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class DownloadTests
{
    /// <summary>
    /// Index of the delete-files entry in the shelf's menu, passed to ChooseMenu.
    /// </summary>
    private const int MenuDeleteFiles = 0;

    [Fact]
    public async Task TappingAWebBookDownloadsItIntoBookStorage()
    {
        // A fresh suffix for each test keeps this book apart from the others in the shared books
        // folder.
        var id = "dl" + NewId();
        TestBooks.WriteV3(AppSession.BooksFolder, id, "Загрузка " + id, new[] { "a" });
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, id);
        await Settle(app, vm);

        await Tap(app, id);

        await app.WaitFor(() => Item(vm, id).IsInBookStorage);
        Assert.True(File.Exists(Path.Combine(StoragePath(app), id + ".entry")));
    }

    [Fact]
    public async Task AFailingDownloadLeavesNothingInStorageAndReportsTheError()
    {
        var id = "lost" + NewId();
        var file = TestBooks.WriteV3(AppSession.BooksFolder, id, "Потерянная " + id, new[] { "a" });
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, id);
        await Settle(app, vm);
        // The file is deleted only after the shelf has listed the book, so the download fails when
        // it runs and not at indexing.
        File.Delete(file);
        var error = new ResourceManager("Normevia.Resources.Strings", typeof(GalteVia.MAUI.App).Assembly).GetString("ErrorBookDownloadCommon");
        // The count is taken before the tap, so Skip(toasts) below looks only at toasts shown
        // after it.
        var toasts = Toast.Shown.Count;
        var downloader = app.Resolve<BookDownloaderBackgroundServiceHandler>();
        var errors = new List<string>();
        // OnError may be raised off the test thread, so the list is read later inside OnMain.
        downloader.OnError += (courseId, _) => errors.Add(courseId);

        await Tap(app, id);
        // The main thread is busy, as a device's often is, until the downloader is done with the failed download.
        await app.OnMain(() => SpinWait.SpinUntil(() => !downloader.IsRuning, 20000));

        await app.WaitFor(() => Toast.Shown.Skip(toasts).Contains(error));
        await app.WaitFor(() => errors.Count > 0);
        Assert.Equal(id, await app.OnMain(() => errors[0]));
        // Waiting for the refresh to end as well avoids reading a list that is still being
        // rebuilt.
        await app.WaitFor(() => !vm.IsListRefreshing && vm.BookListItems.All(x => x.CourseId != id || !x.IsInBookStorage));
        Assert.Empty(FilesIn(StoragePath(app), $"*{id}*"));
    }

    [Fact]
    public async Task WithoutTheDownloadsProviderATapSaysTheServiceIsOff()
    {
        var id = "off" + NewId();
        TestBooks.WriteV3(AppSession.BooksFolder, id, "Без загрузчика " + id, new[] { "a" });
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, id);
        await Settle(app, vm);
        var error = new ResourceManager("Normevia.Resources.Strings", typeof(GalteVia.MAUI.App).Assembly).GetString("ErrorBookDownloadServiceDeactivated");
        var toasts = Toast.Shown.Count;
        // The flag is static, so the finally block restores it even when an assertion fails, and
        // later tests in the collection see the provider again.
        PackageManager.DownloadsProviderInstalled = false;
        try
        {
            await Tap(app, id);

            await app.WaitFor(() => Toast.Shown.Skip(toasts).Contains(error));
            // Besides the toast, the tap must not leave the book planned for download.
            Assert.False(await app.OnMain(() => Item(vm, id).IsPlannedForDownload));
        }
        finally
        {
            PackageManager.DownloadsProviderInstalled = true;
        }
    }

    [Fact]
    public async Task TappingAPlannedDownloadCancelsIt()
    {
        var id = "stop" + NewId();
        TestBooks.WriteV3(AppSession.BooksFolder, id, "Отмена " + id, new[] { "a" });
        using var app = await new AppSession().LogInNewUser();
        var vm = await ShelfWith(app, id);
        await Settle(app, vm);

        await Tap(app, id);
        // The first tap only plans the download. The second tap, made while the book is still
        // planned, must cancel it.
        await app.WaitFor(() => Item(vm, id).IsPlannedForDownload);
        await Tap(app, id);

        await app.WaitFor(() => !Item(vm, id).IsPlannedForDownload);
        // Waiting two refresh periods gives the downloader time to act if the cancel had not taken
        // effect. Only after that are storage and the downloads folder checked.
        await Task.Delay(2 * Normevia.Services.Background.Impl.BookDownloaderService.DEFAULT_REFRESH_TIMEOUT_MS);
        Assert.False(await app.OnMain(() => Item(vm, id).IsInBookStorage));
        Assert.Empty(FilesIn(StoragePath(app), $"*{id}*"));
        // The downloads folder under the data folder must hold no file at all, not even a partial
        // one.
        Assert.Empty(FilesIn(Path.Combine(app.DataFolder, "downloads"), "*"));
    }

    [Fact]
    public async Task ADeletedStoredBookLosesItsFileAndIndexRow()
    {
        var id = "del" + NewId();
        using var app = await StartWithStoredBook(id);
        var vm = await ShelfWith(app, id);
        await Settle(app, vm);

        // Delete mode must first show the item's delete button. The tap then opens a confirmation
        // dialog, and its positive command confirms the delete.
        await ChooseMenu(app, vm, MenuDeleteFiles);
        await app.WaitFor(() => Item(vm, id).IsDeleteButtonVisible);
        await Tap(app, id);
        await app.WaitFor(() => vm.IsOverlayDialogVisible);
        await app.OnMain(() => vm.OverlayDialogTapPositiveCommand.Execute(null));

        await app.WaitFor(() => vm.BookListItems.All(x => x.CourseId != id));
        Assert.False(File.Exists(Path.Combine(StoragePath(app), id + ".entry")));
        // The index must keep no file-system row for the book, not just lose the file.
        Assert.DoesNotContain(app.Resolve<IBookIndexRepository>().GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem), x => x.CourseId == id);
    }

    private static string StoragePath(AppSession app) => app.Resolve<IAppConfiguration>().AppBookStoragePath;

    /// <summary>
    /// A folder that does not exist counts as holding no files, so a storage folder that was never
    /// created does not throw.
    /// </summary>
    private static string[] FilesIn(string folder, string pattern) => Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : [];
}
