/*
 * Reader page that passes its JSON argument to the base page and returns a resolved
 * ReaderViewModel as its view model.
 */
namespace Normevia.Views;

using Normevia.Utils;
using Normevia.ViewModels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ReaderView: BasePageView
{
	public ReaderView(string json): base(json) 
    {
		// Loads this page's compiled XAML layout.
		InitializeComponent();
	}

    protected override BaseViewModel BuildViewModel()
    {
        return this.Resolve<ReaderViewModel>();
    }
} 
