/*
 * A MAUI view that carries a book content view model as a one-way bindable property and implements
 * the ICustomControl lifecycle hooks with empty bodies.
 */
using Microsoft.Maui.Controls;

using Normevia.ViewModels;

namespace Normevia.Controls.Reader;

public class BookContentView : View, IBookContentView, ICustomControl
{
    public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(IBookContentViewModel), typeof(BookContentView), null, BindingMode.OneWay);

    public IBookContentViewModel ViewModel {
        // Returns null until a view model is bound or assigned, because the registered default is
        // null.
        get => (IBookContentViewModel)GetValue( ViewModelProperty );
        set => SetValue( ViewModelProperty, value );
    }

    void ICustomControl.WillDisconnect() {
    }

    void ICustomControl.Connected() {
    }

    void ICustomControl.Disconnected() {
    }
}
