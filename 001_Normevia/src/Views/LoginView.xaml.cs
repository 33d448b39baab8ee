/*
 * Shows the login page with the navigation bar and back button hidden, and supplies a resolved
 * LoginViewModel to the base page as its view model.
 */
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class LoginView : BasePageView
{
	#region Constructors

	public LoginView(object args) : base(args)
	{
		InitializeComponent();
		NavigationPage.SetHasNavigationBar(this, false);
		NavigationPage.SetHasBackButton(this, false);
	}

	#endregion
	#region Overrides

	protected override BaseViewModel BuildViewModel()
	{
		return this.Resolve<LoginViewModel>();
	}

	#endregion
}
