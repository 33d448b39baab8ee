/*
 * Builds a version 2.0 book file whose first two pages carry a split-mode script, indexes it as a
 * file-system book, and opens it through ContentReaderHandler at its second page. The test expects
 * the handler to serve the combined page at the splscr0_1_ path and report spine position 0, the
 * start of the pair, instead of page p1 alone.
 */
using System.Text;
using IxveTec.Database.Impl;
using IxveTec.Handlers;
using IxveTec.Models.Data;
using IxveTec.Models.Database.BookList;
using IxveTec.Providers;
using IxveTec.Providers.Database;
using IxveTec.Repositories;
using IxveTec.Repositories.Impl;
using IxveTec.Services.Compression.Impl;
using Newtonsoft.Json;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class ContentReaderHandlerTests
{
    /// <summary>A book whose first two pages make a split-screen pair and whose third stands alone.</summary>
    private static void WriteSplitBook(string folder, string courseId)
    {
        // The first two pages carry this script and the third does not, which is what separates
        // the pair from the lone page.
        var split = "<script>var page = { \"IsSupportsSplitMode\": true };</script>";
        var pages = new[] { split + "<p>первая</p>", split + "<p>вторая</p>", "<p>третья</p>" };
        var config = new
        {
            FormatVersion = "2.0",
            CourseId = courseId,
            Name = "Книга",
            Index = "content.opf",
            License = new { IsUnlimitedLicense = true },
            ContentMap = pages.Select((_, i) => new { ContentId = $"p{i}", SpineIndex = i, ContentType = "Page" })
        };
        // The package lists one manifest item and one spine entry per page, in page order, with
        // ids matching the ContentId values in the config's content map.
        var opf = "<?xml version=\"1.0\" encoding=\"utf-8\"?><package xmlns=\"http://www.idpf.org/2007/opf\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" version=\"3.0\">"
            + "<metadata><dc:title>Книга</dc:title></metadata><manifest>"
            + string.Concat(pages.Select((_, i) => $"<item id=\"p{i}\" href=\"OEBPS/p{i}.html\" media-type=\"text/html\"/>"))
            + "</manifest><spine>" + string.Concat(pages.Select((_, i) => $"<itemref idref=\"p{i}\"/>")) + "</spine></package>";
        var entries = new Dictionary<string, byte[]>
        {
            ["config.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config)),
            ["content.opf"] = Encoding.UTF8.GetBytes(opf),
        };
        // Each body is wrapped in a full HTML document titled by its one-based number, e.g.
        // pages[1] becomes OEBPS/p1.html titled Страница 2.
        for (var i = 0; i < pages.Length; i++) entries[$"OEBPS/p{i}.html"] = Encoding.UTF8.GetBytes(TestBooks.PageHtml($"Страница {i + 1}", pages[i]));
        TestBooks.Write(folder, courseId, entries);
    }

    [Fact]
    public void OpeningABookOnTheSecondPageOfAPairRestoresThePairsPage()
    {
        var config = new TestConfiguration();
        WriteSplitBook(config.AppBookStoragePath, "301");
        var index = new BookIndexDatabaseRepository(new AppBookStorageIndexDatabaseSqliteProvider(config));
        // The index row names the 301.entry file that TestBooks.Write created in
        // AppBookStoragePath, which is how the storage finds the book.
        index.Add(new BooksTableModel { CourseId = "301", BookFileName = "301.entry", ItemSource = BookIndexRepositoryItemSourceEnum.fileSystem });
        var log = new MemoryLog();
        var fileSystem = new FileSystemStorage(config);
        var database = new SqliteAppDatabase(new AppDatabaseSqliteProvider(config));
        var storage = new BookStorage(log, fileSystem, database, index, config, new CompressionFactoryImpl());
        var handler = new ContentReaderHandler(log, storage, fileSystem, null, null, database, new CourseLicenseProvider(config, database, null, storage, index));

        // Asking for p1.html, the second page of the pair, is the case under test.
        handler.PrepareContent(new PrepareContentData { CourseId = "301", ContentFileId = "OEBPS/p1.html" });

        Assert.EndsWith("/OEBPS/splscr0_1_.html", handler.CurrentContentPath);
        Assert.Equal(0, handler.CurrentSpinePosition);
    }
}
