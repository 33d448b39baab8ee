/*
 * Page view that hands its constructor argument to BasePageView and supplies a resolved
 * CodeActivationViewModel when the base asks for one.
 */
using Normevia.Utils;
using Normevia.ViewModels;

namespace Normevia.Views;

public partial class CodeActivationView : BasePageView
{
    public CodeActivationView(object args) : base(args)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Chains with null so the page can also be created without arguments.
    /// </summary>
    public CodeActivationView() : this(null) { }

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<CodeActivationViewModel>();
    }
}
