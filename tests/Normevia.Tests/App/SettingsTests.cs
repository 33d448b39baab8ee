/*
 * Tests the settings page. The first test sets up one shelf book, one book already in storage and
 * 100000 bytes of cached content, reads the formatted sizes and confirms a cache purge. The cache
 * must then be smaller, book storage unchanged, and both covers rewritten by the indexer. The
 * second test checks that a loading overlay, opened from the handler that runs when a book storage
 * purge is confirmed, is still on screen after the confirmation dialog closes.
 */
using System.Globalization;
using IxveTec.Configuration;
using IxveTec.Storages;
using Microsoft.Maui.Controls;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class SettingsTests
{
    /// <summary>
    /// The index of a unit is its power of 1024.
    /// </summary>
    static readonly string[] Units = { "Б", "КБ", "МБ", "ГБ", "ТБ" };

    // A size read back as the page shows it ("97,66 КБ").
    static double Bytes(string text)
    {
        var parts = text.Split(' ');
        // Parses with the current culture, so a decimal comma reads correctly. For example, "97,66
        // КБ" gives 97.66 × 1024 ≈ 100004 bytes.
        return double.Parse(parts[0], CultureInfo.CurrentCulture) * Math.Pow(1024, Array.IndexOf(Units, parts[1]));
    }

    [Fact]
    public async Task PurgingTheCacheLeavesItSmallerTheBookStorageAsItWasAndTheCoversWrittenBack()
    {
        var courseId = "settings-" + Guid.NewGuid().ToString("N")[..8];
        TestBooks.WriteV3(AppSession.BooksFolder, courseId, "Книга на полке", new[] { "Текст" });
        using var first = new AppSession();
        await first.WaitForPage<WelcomeView>();
        // Written into book storage before login, so the app lists it as a stored book. Together
        // with the shelf book this gives the two covers awaited below.
        TestBooks.WriteV3(first.Resolve<IAppConfiguration>().AppBookStoragePath, courseId + "-local", "Скачанная книга", new[] { "Текст" });
        using var app = await first.LogInNewUser();
        await app.WaitForPage<BookshelfView>();
        var covers = app.Resolve<IAppConfiguration>().AppBookCoversStoragePath;
        await app.WaitFor(() => Directory.Exists(covers) && Directory.GetFiles(covers).Length == 2);
        // The newest cover write time, used later to tell that every cover was written again after
        // the purge.
        var coversWritten = Directory.GetFiles(covers).Max(File.GetLastWriteTimeUtc);
        const int content = 100_000;
        // Puts 100000 bytes into the content cache under this course, so the cache size before the
        // purge is certain to exceed that amount.
        await app.Resolve<IContentFSCacheStorage>().CreateItemFromStreamAsync(new MemoryStream(new byte[content]), courseId, "OEBPS/video.mp4", CancellationToken.None, null);

        await app.OnMain(() => Shell.Current.GoToAsync("//SettingsView"));
        var settings = (SettingsViewModel)(await app.WaitForPage<SettingsView>()).BindingContext;
        // The sizes are computed after the page appears, so they are read only once the cache size
        // is set.
        await app.WaitFor(() => settings.CacheSizeFormatted != null);
        var (books, cache) = await app.OnMain(() => (settings.BookStorageSizeFormatted, settings.CacheSizeFormatted));
        Assert.True(Bytes(books) > 0);

        await app.OnMain(() => settings.CachePurgeButtonTap.Execute(null));
        // The purge runs only after the confirmation dialog's positive command.
        await app.OnMain(() => settings.OverlayDialogTapPositiveCommand.Execute(null));

        // The form becoming enabled again together with a changed cache size marks the end of the
        // purge.
        await app.WaitFor(() => settings.IsFormEnabled && settings.CacheSizeFormatted != cache);
        Assert.True(Bytes(cache) > content);
        Assert.True(Bytes(settings.CacheSizeFormatted) < content);
        // The formatted book storage size must be exactly as before, since the purge touches only
        // the cache.
        Assert.Equal(books, settings.BookStorageSizeFormatted);
        // The covers were cleared, and the indexer wrote them again.
        await app.WaitFor(() => Directory.GetFiles(covers).Length == 2 && Directory.GetFiles(covers).All(x => File.GetLastWriteTimeUtc(x) > coversWritten));
    }

    [Fact]
    public async Task AnOverlayOpenedByTheConfirmingButtonStaysOnScreen()
    {
        using var first = new AppSession();
        await first.WaitForPage<WelcomeView>();
        using var app = await first.LogInNewUser();
        await app.WaitForPage<BookshelfView>();
        await app.OnMain(() => Shell.Current.GoToAsync("//SettingsView"));
        var settings = (SettingsViewModel)(await app.WaitForPage<SettingsView>()).BindingContext;
        // As a presenter would on the confirmed purge: show that it is under way.
        settings.OnSubmitBookStoragePurge += () => settings.ShowOverlayLoadingDialog("Удаление");

        // Tapping the button and confirming raises OnSubmitBookStoragePurge, whose handler opens
        // the loading overlay while the confirmation dialog closes.
        await app.OnMain(() => settings.BookStoragePurgeButtonTap.Execute(null));
        await app.OnMain(() => settings.OverlayDialogTapPositiveCommand.Execute(null));

        Assert.True(await app.OnMain(() => settings.IsOverlayVisible && settings.IsOverlayLoadingDialogVisible && !settings.IsOverlayDialogVisible));
        Assert.Equal("Удаление", settings.OverlayLoadingDialogMessage);
    }
}
