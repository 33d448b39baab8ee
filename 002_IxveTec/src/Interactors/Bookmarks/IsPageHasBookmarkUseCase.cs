/*
 * Answers whether the page at SpineId in the given course holds at least one default bookmark of
 * the current user id. SpineId is used as the spine index, and auto-saved bookmarks on the page do
 * not count.
 */
using System.Threading.Tasks;
using IxveTec.Repositories;
using IxveTec.Models.Enums;

namespace IxveTec.Interactors.Bookmarks;

public class IsPageHasBookmarkUseCase : BaseBookmarkUseCase<bool, IsPageHasBookmarkUseCase.Params>
{
    public class Params
    {
        public string CourseId { get; set; }
        public int SpineId { get; set; }
    }

    public IsPageHasBookmarkUseCase(IBookmarksRepository bookmarksRepository) : base(bookmarksRepository)
    {

    }

    protected async override Task<bool> GetResultAsync(Params param)
    {
        var bookmarksAtPage = await GetBookmarksBySpineIndexAsync(param.CourseId, param.SpineId, ReaderBookmarkType.defaultBookmark);
        return bookmarksAtPage.Count > 0;
    }
}
