/*
 * Code-behind for a content view built by InitializeComponent from its XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Normevia.Controls.Dialogs;

public partial class BookListInfoView : ContentView {
    public BookListInfoView() {
        InitializeComponent();
    }
}
