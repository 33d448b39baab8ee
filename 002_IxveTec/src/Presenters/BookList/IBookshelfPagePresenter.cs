/*
 * Adds no members to IBookListPresenter; only its type sets it apart.
 */
namespace IxveTec.Presenters.BookList
{
    public interface IBookshelfPagePresenter : IBookListPresenter
    {
    }
}
