/*
 * Checks the in-memory content cache: 8 MiB written through the stream from CreateItem must be
 * readable, at full size and byte for byte, once that stream is disposed. An item never written
 * must report a size of -1.
 */
using IxveTec.Providers;
using IxveTec.Storages.Impl;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class ContentMemoryCacheStorageTests
{
    [Fact]
    public async Task AnItemWrittenThroughItsStreamIsThereOnceClosedAndAMissingOneHasNoSize()
    {
        using var cache = new ContentMemoryCacheStorageImpl(new TestConfiguration(), new MemoryLog());
        var data = Enumerable.Range(0, 8 * 1024 * 1024).Select(i => (byte)i).ToArray();

        using (var stream = cache.CreateItem("101", "OEBPS/video.mp4")) stream.Write(data);

        Assert.Equal(data.Length, await cache.GetItemSizeAsync("101", "OEBPS/video.mp4"));
        Assert.Equal(data, await cache.GetItemBytesAsync("101", "OEBPS/video.mp4"));
        Assert.Equal(-1, await cache.GetItemSizeAsync("101", "OEBPS/missing.mp4"));
    }
}
