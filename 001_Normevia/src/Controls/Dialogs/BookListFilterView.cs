namespace Normevia.Controls.Dialogs;

/// <summary>
/// Book list filter bar
/// </summary>
public partial class BookListFilterView
{
	//Constructor
	public BookListFilterView()
	{
		InitializeComponent();
	}
}
