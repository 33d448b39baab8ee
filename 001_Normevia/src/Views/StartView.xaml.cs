/*
 * Start page that passes its argument to the base page, hides the navigation bar and builds its
 * view model by resolving a StartViewModel.
 */
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class StartView : BasePageView
{
    public StartView(object args) : base(args)
    {
        this.InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);
    }

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<StartViewModel>();
    }
}
