/*
 * A MAUI content view whose children are built from its paired XAML markup.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;

namespace Normevia.Controls.Dialogs;

public partial class BaseOverlays : ContentView
{
	public BaseOverlays()
	{
		InitializeComponent();
	}
}
