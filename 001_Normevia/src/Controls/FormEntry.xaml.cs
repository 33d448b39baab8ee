/*
 * Code-behind for a labeled text field that wraps an inner Entry named pEntry and exposes bindable
 * properties for its text, password masking, placeholder, length limit, error and description.
 * Text flows both ways: a new Text value is copied into pEntry, and edits in pEntry raise
 * OnTextChanged, which writes back into Text. An image button reveals the password while it is
 * pressed and masks it again on release.
 */
namespace Normevia.Controls;

public partial class FormEntry : ContentView
{
    #region Constructor

    public FormEntry()
    {
        InitializeComponent();
    }

    #endregion

    #region Bindable Properties & Events

    /// <summary>
    /// Two-way by default, so a bound string follows user edits; the callback skips the copy into
    /// pEntry when the old and new values are the same object.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(FormEntry), null, BindingMode.TwoWay, propertyChanged:
            (bindable, oldValue, newValue) =>
            {
                FormEntry mFormEntry = bindable as FormEntry;
                if (oldValue != newValue)
                {
                    mFormEntry.pEntry.Text = newValue as string;
                }
            }
        );

    public string Text
    {
        get => (string)GetValue(TextProperty);
        // Setters here and below are private; callers set these values through the
        // BindableProperty fields, usually by XAML bindings.
        private set => SetValue(TextProperty, value);
    }

    public static readonly BindableProperty IsPasswordProperty =
        BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(FormEntry), false, BindingMode.OneWay, propertyChanged:
            (bindable, oldValue, newValue) =>
            {
                FormEntry mFormEntry = bindable as FormEntry;

                if (newValue != null && oldValue != newValue)
                {
                    mFormEntry.pEntry.IsPassword = (bool)newValue;
                    // Password fields never show the clear button, while plain fields show it only
                    // while editing.
                    mFormEntry.pEntry.ClearButtonVisibility = mFormEntry.pEntry.IsPassword ? ClearButtonVisibility.Never : ClearButtonVisibility.WhileEditing;
                }
            }
        );


    public bool IsPassword { 
        get => (bool)GetValue(IsPasswordProperty);
        private set => SetValue(IsPasswordProperty, value); 
    }

    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(FormEntry), null, BindingMode.OneWay);

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        private set => SetValue(PlaceholderProperty, value);
    }

    /// <summary>
    /// Defaults to 30 characters when nothing is bound.
    /// </summary>
    public static readonly BindableProperty MaxLengthProperty =
        BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(FormEntry), 30, BindingMode.OneWay);

    public int MaxLength
    {
        get => (int)GetValue(MaxLengthProperty);
        private set => SetValue(MaxLengthProperty, value);
    }

    public static readonly BindableProperty HasErrorProperty =
        BindableProperty.Create(nameof(HasError), typeof(bool), typeof(FormEntry), false, BindingMode.OneWay);
    
    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        private set => SetValue(HasErrorProperty, value);
    }
    public static readonly BindableProperty ErrorTextProperty =
        BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(FormEntry), null, BindingMode.OneWay);

    public string ErrorText
    {
        get => (string)GetValue(ErrorTextProperty);
        private set => SetValue(ErrorTextProperty, value);
    }

    public static readonly BindableProperty DescriptionTextProperty =
        BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(FormEntry), null, BindingMode.OneWay);

    public string DescriptionText
    {
        get => (string)GetValue(DescriptionTextProperty);
        private set => SetValue(DescriptionTextProperty, value);
    }
    #endregion

    #region Event Handling

    /// <summary>
    /// Handles text update.
    /// </summary>
    void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is Entry entry)
        {
            // Writing Text runs TextProperty's callback, which copies the same text back into
            // pEntry.
            Text = entry.Text;
        }
    }

    void OnButtonPressed(object sender, EventArgs e)
    {
        if (sender is ImageButton button)
        {
            // Holding the button shows the plain text with the closed-eye icon, and
            // OnButtonReleased restores masking, so the password stays visible only during the
            // press.
            button.Source = Normevia.Resources.Assets.IcVisOff;
            pEntry.IsPassword = false;
        }
    }

    void OnButtonReleased(object sender, EventArgs e)
    {
        if (sender is ImageButton button)
        {
            button.Source = Normevia.Resources.Assets.IcVisOn;
            pEntry.IsPassword = true;
        }
    }

    #endregion
}
