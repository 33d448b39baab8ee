/*
 * Initialize binds the registration view and navigation and returns an
 * IUserRegistrationPagePresenter for chaining; this presenter is not IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.UserRegistrationPage;

namespace IxveTec.Presenters.UserRegistrationPage
{
    public interface IUserRegistrationPagePresenter
    {
        IUserRegistrationPagePresenter Initialize(IUserRegistrationPageView view, IPageNavigation navigation);
    }
}
