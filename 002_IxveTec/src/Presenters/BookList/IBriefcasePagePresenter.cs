/*
 * Another empty extension of IBookListPresenter, distinct only by type.
 */
namespace IxveTec.Presenters.BookList
{
    public interface IBriefcasePagePresenter : IBookListPresenter
    {
    }
}
