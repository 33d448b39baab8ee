/*
 * Back-button view that exposes its ICommand as a bindable property for the XAML layout to use.
 */
using System.Windows.Input;

namespace Normevia.Controls;

public partial class FormBackButton : ContentView
{
    #region Constructor

    public FormBackButton()
    {
        InitializeComponent();
    }

    #endregion

    #region Bindable Properties & Events

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FormBackButton), 
            null);

    public ICommand Command {
        get => (ICommand)GetValue(CommandProperty);
        // The setter is private, so the command is supplied through CommandProperty, for example
        // by a binding.
        private set => SetValue(CommandProperty, value);
    }
    #endregion
}
