 /*
  * Code-behind for a search bar view that only loads its layout from the paired XAML.
  */
 namespace Normevia.Controls;

public partial class AppSearchBar : ContentView
{
    #region Constructor

    public AppSearchBar()
    {
        InitializeComponent();
    }

    #endregion
}
