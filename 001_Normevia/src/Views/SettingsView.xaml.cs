/*
 * Settings page that passes its optional argument to the base page and builds its view model by
 * resolving a SettingsViewModel.
 */
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class SettingsView : BasePageView
{
    public SettingsView(object? args) : base(args)
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Chains with a null argument so the page can be created without one.
    /// </summary>
    public SettingsView() : this(null)
    {
    }

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<SettingsViewModel>();
    }
}
