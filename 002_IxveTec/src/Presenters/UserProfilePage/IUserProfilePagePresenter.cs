/*
 * Initialize binds the profile view and navigation and returns an IUserProfilePagePresenter for
 * chaining; not IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.UserProfilePage;

namespace IxveTec.Presenters.UserProfilePage
{
    public interface IUserProfilePagePresenter
    {
        IUserProfilePagePresenter Initialize(IUserProfilePageView view, IPageNavigation navigation);
    }
}
