/*
 * Checks that renaming a stored book item to the id it already has keeps its bytes: the item
 * 101.entry is found by id 101 and still holds 1, 2, 3 afterwards.
 */
using IxveTec.Providers;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class FileSystemStorageTests
{
    [Fact]
    public void RenamingABookFileToTheNameItHasKeepsItsData()
    {
        var storage = new FileSystemStorage(new TestConfiguration());
        storage.AddSectionEntry("101.entry", new byte[] { 1, 2, 3 }, FileSystemCacheSection.bookStorage);

        storage.FindStorageItemById("101", FileSystemCacheSection.bookStorage).Rename("101");

        Assert.Equal(new byte[] { 1, 2, 3 }, storage.FindStorageItemById("101", FileSystemCacheSection.bookStorage).ReadToEnd());
    }
}
