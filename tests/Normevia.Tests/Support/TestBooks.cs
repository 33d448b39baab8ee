/*
 * Builds zip book files for tests in two layouts. One is a version 3.0 config with content and
 * navigation lists; the other is a version 2.0 config with a content map beside a content.opf
 * package. Both put one XHTML page per input string under OEBPS and a small cover image under
 * __addition. Both then hand the entry map to Write, which stores it as courseId plus .entry in
 * the given folder and returns that path.
 */
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;

namespace Normevia.Tests.Support;

/// <summary>
/// Writes small book files (plain zips) in the format the reader loads: config.json at the root,
/// pages as HTML, the cover under __addition/.
/// </summary>
public static class TestBooks
{
    /// <summary>
    /// The body is inserted as is, without escaping, so callers can pass markup such as script
    /// tags.
    /// </summary>
    public static string PageHtml(string title, string body) =>
        $"<html><head><title>{title}</title></head><body>{body}</body></html>";

    /// <summary>A V3 book: one page a text, navigation in the same order, pages[i] on printed page i+1.</summary>
    public static string WriteV3(string folder, string courseId, string name, string[] pages, bool unlimited = true, string author = "Автор", string description = "Описание")
    {
        // Ids and paths come from the page index, e.g. index 2 yields id p2, path OEBPS/p2.xhtml,
        // printed page 3 and task task2.
        var content = pages.Select((_, i) => new
        {
            id = $"p{i}",
            path = $"OEBPS/p{i}.xhtml",
            mime = "application/xhtml+xml",
            props = new { pages = new[] { $"{i + 1}" }, tasks = new[] { $"task{i}" } }
        }).ToList();
        // Navigation follows the same order, and each entry points at one portrait variant of the
        // matching content id.
        var navigation = pages.Select((_, i) => new
        {
            id = $"nav{i}",
            index = i,
            variants = new[] { new { item = $"p{i}", type = "portrait" } }
        });
        // JsonConvert writes the anonymous members' names as they stand, so content, navigation
        // and formatVersion appear in camel case while the other keys start with a capital.
        var config = new
        {
            formatVersion = "3.0",
            Id = Guid.NewGuid().ToString(),
            CourseId = courseId,
            Name = name,
            Author = author,
            Description = description,
            Cover = "cover.png",
            Version = "1",
            Type = "book",
            License = new { IsUnlimitedLicense = unlimited },
            content,
            navigation
        };
        var entries = new Dictionary<string, byte[]>
        {
            ["config.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config)),
            ["__addition/cover.png"] = Png(60, 80),
        };
        for (int i = 0; i < pages.Length; i++)
        {
            entries[$"OEBPS/p{i}.xhtml"] = Encoding.UTF8.GetBytes(PageHtml($"Страница {i + 1}", pages[i]));
        }
        return Write(folder, courseId, entries);
    }

    /// <summary>
    /// A V2 book: content.opf with one manifest item and spine entry a page; the config's content map puts
    /// pages[spineOrder[i]] (by default pages[i]) at spine position i, on printed page i+1.
    /// </summary>
    public static string WriteV2(string folder, string courseId, string name, string[] pages, bool unlimited = true, int[] spineOrder = null)
    {
        // ContentMap walks spineOrder, which defaults to 0..n-1. For spineOrder {2, 0, 1}, spine
        // position 0 maps to content p2 with task0 and printed page 1, and position 1 maps to p0.
        // The opf spine below stays in file order.
        var config = new
        {
            FormatVersion = "2.0",
            Id = Guid.NewGuid().ToString(),
            CourseId = courseId,
            Name = name,
            Author = "Автор",
            Description = "Описание",
            Cover = "cover.png",
            Version = "1",
            Type = "book",
            License = new { IsUnlimitedLicense = unlimited },
            ContentMap = (spineOrder ?? Enumerable.Range(0, pages.Length).ToArray()).Select((page, i) => new
            {
                ContentId = $"p{page}",
                SpineIndex = i,
                ContentType = "Page",
                TasksInPage = new[] { $"task{i}" },
                NumberMarkersInPage = new[] { $"{i + 1}" }
            })
        };
        // Manifest and spine list every page in file order, with ids matching the p{i} ContentId
        // values.
        var manifest = string.Concat(pages.Select((_, i) => $"<item id=\"p{i}\" href=\"OEBPS/p{i}.xhtml\" media-type=\"application/xhtml+xml\"/>"));
        var spine = string.Concat(pages.Select((_, i) => $"<itemref idref=\"p{i}\"/>"));
        var opf = "<?xml version=\"1.0\" encoding=\"utf-8\"?><package xmlns=\"http://www.idpf.org/2007/opf\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" version=\"3.0\">"
            + $"<metadata><dc:title>{name}</dc:title></metadata><manifest>{manifest}</manifest><spine>{spine}</spine></package>";
        var entries = new Dictionary<string, byte[]>
        {
            ["config.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config)),
            ["content.opf"] = Encoding.UTF8.GetBytes(opf),
            ["__addition/cover.png"] = Png(60, 80),
        };
        for (int i = 0; i < pages.Length; i++)
        {
            entries[$"OEBPS/p{i}.xhtml"] = Encoding.UTF8.GetBytes(PageHtml($"Страница {i + 1}", pages[i]));
        }
        return Write(folder, courseId, entries);
    }

    public static string Write(string folder, string courseId, Dictionary<string, byte[]> entries)
    {
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, courseId + ".entry");
        // Create mode opens the file as a new file, so writing the same course id twice into one
        // folder throws instead of overwriting.
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        foreach (var entry in entries)
        {
            // Each entry stream is disposed before the next entry is created, because an archive
            // in Create mode allows only one entry open for writing at a time.
            using var s = zip.CreateEntry(entry.Key).Open();
            s.Write(entry.Value);
        }
        return path;
    }

    /// <summary>A PNG header and IHDR of the given size (enough for a bounds-only decode).</summary>
    public static byte[] Png(int width, int height)
    {
        var data = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
        // BitConverter yields the host's byte order; reversing it writes the value most
        // significant byte first on a little-endian host, e.g. 60 becomes 0, 0, 0, 60.
        data.AddRange(BitConverter.GetBytes(width).Reverse());
        data.AddRange(BitConverter.GetBytes(height).Reverse());
        data.AddRange(new byte[] { 8, 6, 0, 0, 0, 0, 0, 0, 0 });
        return data.ToArray();
    }
}
