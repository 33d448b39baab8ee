/*
 * Returns every default bookmark of the current user id across all courses, in repository order.
 * Unlike GetBookmarksAsync it neither filters by course nor sorts, and the parameter is ignored.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxveTec.Repositories;
using IxveTec.Models.Data.Bookmarks;
using System.Linq;
using IxveTec.Models.Enums;

namespace IxveTec.Interactors.Bookmarks;

public class GetAllDefaultBookmarksUseCase : BaseBookmarkUseCase<List<ReaderBookmarkEntity>, object>
{
    public GetAllDefaultBookmarksUseCase(IBookmarksRepository bookmarksRepository) : base(bookmarksRepository)
    {

    }

    protected async override Task<List<ReaderBookmarkEntity>> GetResultAsync(object param)
    {
        var userId = await GetUserIdAsync();

        var bookmarkList = await GetAllAsync();
        return bookmarkList
            .Where(x => x.UserId == userId && x.Type == ReaderBookmarkType.defaultBookmark)
            .ToList();
    }
}
