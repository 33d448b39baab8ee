/*
 * Page navigation keyed by NavigationPagesEnum, with an optional untyped argument object that
 * defaults to null.
 */
namespace IxveTec.Presenters.Navigation
{
    public interface IPageNavigation
    {
        void NavigateTo(NavigationPagesEnum tag, object args = null);
        void NavigateBack();
        void SetPageTo(NavigationPagesEnum tag, object args = null);
        NavigationPagesEnum GetCurrentPage();
    }
}
