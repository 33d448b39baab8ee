/*
 * Backs the welcome screen, whose login and registration commands raise events for the welcome
 * page presenter.
 */
using Microsoft.Maui.Controls;
using IxveTec.Presenters.Navigation;
using IxveTec.Presenters.WelcomePage;
using IxveTec.Views.WelcomePage;
using System;
using System.Windows.Input;


namespace Normevia.ViewModels
{
    public class WelcomeViewModel : BaseViewModel, IWelcomePageView
    {
        private readonly IWelcomePagePresenter _presenter;

        public ICommand LoginCommand { get; private set; }
        public ICommand RegisterCommand { get; private set; }

        public event Action? OnLoginClick;
        public event Action? OnRegistrationClick;

        public WelcomeViewModel(IPageNavigation navigation, IWelcomePagePresenter presenter) : base(navigation)
        {
            _presenter = presenter;
        }

        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
            
            // The event delegates are read here and stored in the commands. The presenter's
            // Initialize therefore runs first, and only handlers subscribed by then are invoked.
            LoginCommand = new Command(OnLoginClick);
            RegisterCommand = new Command(OnRegistrationClick);
        }
    }
}
