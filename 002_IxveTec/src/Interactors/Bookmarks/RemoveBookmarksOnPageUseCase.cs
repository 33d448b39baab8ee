/*
 * Deletes the default bookmarks on one page of a course through RemoveAllDefaultBookmarksOnPage
 * and emits null whether or not anything was deleted.
 */
using System.Threading.Tasks;
using IxveTec.Repositories;

namespace IxveTec.Interactors.Bookmarks;

public class RemoveBookmarksOnPageUseCase : BaseBookmarkUseCase<object, RemoveBookmarksOnPageUseCase.Params>
{
    public class Params
    {
        public string CourseId { get; set; }
        public int SpineIndex { get; set; }
    }

    public RemoveBookmarksOnPageUseCase(IBookmarksRepository bookmarksRepository) : base(bookmarksRepository)
    {

    }

    protected async override Task<object> GetResultAsync(Params param)
    {
        // A null course id or a negative spine index is skipped without touching the repository,
        // and the call still emits null rather than an error.
        if (param.CourseId == null || param.SpineIndex < 0) return null;
        await RemoveAllDefaultBookmarksOnPage(param.CourseId, param.SpineIndex);

        return null;
    }
}
