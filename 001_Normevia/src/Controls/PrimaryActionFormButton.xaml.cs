/*
 * A MAUI content view that exposes a label text, a busy flag and a command as one-way bindable
 * properties. The CLR setters are private, so values arrive through bindings or SetValue on the
 * static property fields.
 */
using System.Windows.Input;

namespace Normevia.Controls;

public partial class PrimaryActionFormButton : ContentView
{
	public PrimaryActionFormButton()
	{
		// Loads the paired XAML markup, which must happen before any of its named elements exist.
		InitializeComponent();
	}

	public static readonly BindableProperty TextProperty = BindableProperty.Create(
		"Text",
		typeof(string),
		typeof(PrimaryActionFormButton),
		default(string),
		BindingMode.OneWay);

	public string Text
	{
		// Returns null until a value is set, because the property default is null.
		get => (string?)GetValue(TextProperty);
		private set => SetValue(TextProperty, value);
	}

	public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
		"IsBusy",
		typeof(bool),
		typeof(PrimaryActionFormButton),
		default(bool),
		BindingMode.OneWay);

	public bool IsBusy
	{
		get => (bool)GetValue(IsBusyProperty);
		private set => SetValue(IsBusyProperty, value);
	}

	public static readonly BindableProperty CommandProperty =
		BindableProperty.Create("Command", typeof(ICommand), typeof(PrimaryActionFormButton), default(ICommand), BindingMode.OneWay);

	public ICommand? Command
	{
		get => (ICommand?)GetValue(CommandProperty);
		private set => SetValue(CommandProperty, value);
	}
}
