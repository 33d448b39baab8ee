/*
 * Turns the welcome page's two buttons into navigation: login goes to LoginPage and registration
 * goes to UserRegistrationPage, both with a null argument. Show and hide handlers are attached,
 * but their bodies are empty.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Views.WelcomePage;

namespace IxveTec.Presenters.WelcomePage.Impl
{
    internal class WelcomePagePresenterImpl : IWelcomePagePresenter
    {
        private IWelcomePageView View;
        private IPageNavigation Navigation;

        public WelcomePagePresenterImpl() { }

        public IWelcomePagePresenter Initialize(IWelcomePageView view, IPageNavigation navigation)
        {
            View = view;
            Navigation = navigation;

            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;

            View.OnLoginClick += OnViewLoginClick;
            View.OnRegistrationClick += OnVewRegistrationClick;
            return this;
        }

        private void OnVewRegistrationClick()
        {
            // Null-conditional, so if Initialize received a null navigation the click does
            // nothing.
            this.Navigation?.NavigateTo(NavigationPagesEnum.UserRegistrationPage, null);
        }

        private void OnViewLoginClick()
        {
            this.Navigation?.NavigateTo(NavigationPagesEnum.LoginPage, null);
        }



        private void OnViewShow()
        {
           
        }

        private void OnViewHide()
        {
            
        }

    }
}
