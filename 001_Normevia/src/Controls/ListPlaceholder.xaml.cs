/*
 * A reusable placeholder view for lists that exposes two one-way bindable strings, Text and
 * BannerSource, for its XAML layout to show.
 */
namespace Normevia.Controls;

public partial class ListPlaceholder : ContentView
{
  public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ListPlaceholder), default(string), BindingMode.OneWay);
  /// <summary>
  /// The setter is private, so outside code must set TextProperty through SetValue or a binding
  /// instead.
  /// </summary>
  public string Text { get => (string)GetValue(TextProperty); private set => SetValue(TextProperty, value); }

  public static readonly BindableProperty BannerSourceProperty = BindableProperty.Create(nameof(BannerSource), typeof(string), typeof(ListPlaceholder), default(string), BindingMode.OneWay);
  public string BannerSource { get => (string)GetValue(BannerSourceProperty); private set => SetValue(BannerSourceProperty, value); }

  public ListPlaceholder() => InitializeComponent();
}
