/*
 * Binding converter that negates a bool in both directions, so a view property can bind to the
 * opposite of a source flag.
 */
using System;
using System.Globalization;

namespace Normevia.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        #region IValueConverter Implementation
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InverseBool(value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InverseBool(value, targetType);
        }

        private static object InverseBool(object value, Type targetType)
        {
            // Both directions throw unless the target type is exactly bool, and a null or non-bool
            // value fails the cast below.
            if (targetType != typeof(bool))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }
        #endregion
    }
}
