/*
 * Welcome page that hides its navigation bar and supplies WelcomeViewModel, obtained through
 * Resolve, as its view model.
 */
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class WelcomeView : BasePageView
{
    public WelcomeView(object args) : base(args)
    {
			
        InitializeComponent();
        // The navigation stack draws no bar on this page, so no title or back button.
        NavigationPage.SetHasNavigationBar(this, false);
    }

    /// <summary>
    /// Builds the WelcomeViewModel.
    /// </summary>
    /// <returns>The WelcomeViewModel.</returns>
    protected override BaseViewModel BuildViewModel() => this.Resolve<WelcomeViewModel>();
}
