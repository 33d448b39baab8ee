/*
 * Looks up a bookmark by Id across all stored bookmarks and returns it only if it is a default
 * bookmark; otherwise it returns null. An auto-saved bookmark with that Id also yields null, and
 * no user filter is applied.
 */
using System.Threading.Tasks;
using IxveTec.Repositories;
using System.Linq;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Enums;

namespace IxveTec.Interactors.Bookmarks;

public class GetBookmarkByIdUseCase : BaseBookmarkUseCase<ReaderBookmarkEntity, int>
{
    public GetBookmarkByIdUseCase(IBookmarksRepository bookmarksRepository)
        : base(bookmarksRepository)
    {

    }

    protected async override Task<ReaderBookmarkEntity> GetResultAsync(int param)
    {
        var allBookmarks = await GetAllAsync();
        return allBookmarks
            .Where(x => x.Id == param && x.Type == ReaderBookmarkType.defaultBookmark)
            .FirstOrDefault();
    }
}
