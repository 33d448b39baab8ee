/*
 * Returns the most recent auto-saved bookmark for the course id given as the parameter, or null
 * when there is none. It takes the first item of the descending CreatedOn list built by
 * GetBookmarksAsync.
 */
using System.Threading.Tasks;
using IxveTec.Repositories;
using System.Linq;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Enums;

namespace IxveTec.Interactors.Bookmarks;

public class GetAutoSavedPositionUseCase : BaseBookmarkUseCase<ReaderBookmarkEntity, string>
{
    public GetAutoSavedPositionUseCase(IBookmarksRepository bookmarksRepository) 
        : base(bookmarksRepository)
    {

    }

    protected async override Task<ReaderBookmarkEntity> GetResultAsync(string param)
    {
        var autoBookmarks = await GetBookmarksAsync(param, ReaderBookmarkType.autoSavedBookmark);
        return autoBookmarks.FirstOrDefault();
    }
}
