/*
 * Binding converter that yields true only for a string with at least one non-whitespace character,
 * while null and non-string values give false.
 */
using System;
using System.Globalization;

namespace Normevia.Converters
{
    internal class NonEmptyStringToBoolConverter : Microsoft.Maui.Controls.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
