using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class WelcomeView : BasePageView
{
    public WelcomeView(object args) : base(args)
    {
			
        InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);
    }

    /// <summary>
    /// Construeix el WelcomeViewModel.
    /// </summary>
    /// <returns>El WelcomeViewModel.</returns>
    protected override BaseViewModel BuildViewModel() => this.Resolve<WelcomeViewModel>();
}
