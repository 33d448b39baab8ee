/*
 * Initialize binds the login view and navigation and returns an ILoginPagePresenter; this
 * presenter is not IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.LoginPage;

namespace IxveTec.Presenters.LoginPage
{
    public interface ILoginPagePresenter
    {
        ILoginPagePresenter Initialize(ILoginPageView loginPageView, IPageNavigation navigation);
    }
}
