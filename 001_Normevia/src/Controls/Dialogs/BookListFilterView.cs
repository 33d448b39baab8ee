namespace Normevia.Controls.Dialogs;

/// <summary>
/// 书单筛选栏
/// </summary>
public partial class BookListFilterView
{
	//构造
	public BookListFilterView()
	{
		InitializeComponent();
	}
}
