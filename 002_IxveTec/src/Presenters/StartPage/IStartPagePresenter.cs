/*
 * Initialize binds the start view and navigation and returns an IStartPagePresenter; not
 * IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.StartPage;

namespace IxveTec.Presenters.StartPage
{
    public interface IStartPagePresenter
    {
        IStartPagePresenter Initialize(IStartPageView view, IPageNavigation navigation);
    }
}
