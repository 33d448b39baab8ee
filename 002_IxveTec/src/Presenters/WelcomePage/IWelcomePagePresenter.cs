/*
 * Initialize binds the welcome view and navigation and returns an IWelcomePagePresenter; not
 * IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.WelcomePage;

namespace IxveTec.Presenters.WelcomePage
{
    public interface IWelcomePagePresenter
    {
        IWelcomePagePresenter Initialize(IWelcomePageView view, IPageNavigation navigation);
    }
}
