/*
 * Builds the book content storage from working parts: a book index holding one file-system row,
 * file-system storage, a file-system content cache, and an addition storage that holds nothing, so
 * every key goes on to the book file. The test checks that a page is found and that its size and
 * bytes match the HTML TestBooks writes for it. It also checks that a missing key is reported as
 * absent, with a null stream.
 */
using System.Text;
using IxveTec.Database.Impl;
using IxveTec.Models.Database.BookList;
using IxveTec.Providers;
using IxveTec.Repositories;
using IxveTec.Repositories.Impl;
using IxveTec.Services.Compression.Impl;
using IxveTec.Storages;
using IxveTec.Storages.Impl;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class BookContentDataStorageTests
{
    /// <summary>An addition storage with nothing in it: every key goes on to the book.</summary>
    private class EmptyAdditionStorage : IBookAdditionContentStorage
    {
        public Task<bool> IsItemExistsAsync(string key) => Task.FromResult(false);
        public Task<long> GetItemSizeAsync(string key) => Task.FromResult(0L);
        public Task<Stream> GetItemStreamAsync(string key) => Task.FromResult<Stream>(null);
        public Task<byte[]> GetItemBytesAsync(string key) => Task.FromResult<byte[]>(null);
        public Task<string> GetItemTextAsync(string key) => Task.FromResult<string>(null);
    }

    private static BookContentDataStorageImpl OpenBook(TestConfiguration config, string courseId)
    {
        var index = new BookIndexDatabaseRepository(new AppBookStorageIndexDatabaseSqliteProvider(config));
        // The row names "<id>.entry" in book storage, the file that WriteV3 writes there for this
        // id.
        index.Add(new BooksTableModel { CourseId = courseId, BookFileName = courseId + ".entry", ItemSource = BookIndexRepositoryItemSourceEnum.fileSystem });
        var fileSystem = new FileSystemStorage(config);
        var fsCache = new ContentFSCacheStorageImpl(config, new ContentCacheIndexDatabaseRepository(new ContentCacheIndexDatabaseSqliteProvider(config)), fileSystem);
        var storage = new BookContentDataStorageImpl(config, new EmptyAdditionStorage(), new BookFileRepositoryImpl(config, fileSystem, index), new CompressionFactoryImpl(), fsCache);
        // Ties the storage to this course before any key is read.
        storage.Initialize(courseId);
        return storage;
    }

    [Fact]
    public async Task ServesAPageOfTheBookAndReportsAMissingKey()
    {
        var config = new TestConfiguration();
        TestBooks.WriteV3(config.AppBookStoragePath, "202", "Алгебра", new[] { "первая", "вторая" });
        // The storage is disposable, so using releases it at the end of the test.
        using var storage = OpenBook(config, "202");

        // Key p1 is the second page, whose HTML TestBooks titles "Страница 2": file indexes count
        // from 0 and titles from 1.
        var expected = Encoding.UTF8.GetBytes(TestBooks.PageHtml("Страница 2", "вторая"));
        Assert.True(await storage.IsItemExistsAsync("OEBPS/p1.xhtml"));
        Assert.Equal(expected.Length, await storage.GetItemSizeAsync("OEBPS/p1.xhtml"));
        Assert.Equal(expected, await storage.GetItemBytesAsync("OEBPS/p1.xhtml"));

        Assert.False(await storage.IsItemExistsAsync("OEBPS/missing.xhtml"));
        Assert.Null(await storage.GetItemStreamAsync("OEBPS/missing.xhtml"));
    }
}
