using Microsoft.Maui.Controls;
using Normevia.ViewModels;
using Normevia.Utils;

namespace Normevia.Views
{
    public partial class UserRegistrationView : BasePageView
    {
        public UserRegistrationView(object args)
        : base(args)
        {
            // XAML initialization is handled by the MAUI source generator
            InitializeComponent();

            // Hide the navigation bar and the system-provided back button
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override BaseViewModel BuildViewModel()
        {
            // Create the view model
            return this.Resolve<UserRegistrationViewModel>();
        }
    }
}
