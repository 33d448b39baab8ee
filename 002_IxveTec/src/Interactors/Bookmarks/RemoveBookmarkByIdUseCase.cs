/*
 * Deletes the bookmark with the given Id, whatever its type or user, and emits null once the
 * removal has finished.
 */
using System.Threading.Tasks;
using IxveTec.Repositories;

namespace IxveTec.Interactors.Bookmarks;

public class RemoveBookmarkByIdUseCase : BaseBookmarkUseCase<object, int>
{
    public RemoveBookmarkByIdUseCase(IBookmarksRepository bookmarksRepository) : base(bookmarksRepository)
    {

    }

    protected async override Task<object> GetResultAsync(int param)
    {
        await RemoveByIdAsync(param);

        return null;
    }
}
