/*
 * Formats a double for data binding as a multiplier label in the invariant culture with a trailing
 * "x", so 1.5 is shown as "1.5x".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CydaTra.Utils
{
    public class DoubleToStringConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws unless value is a boxed double.
            var x = (double) value;
           return x.ToString(CultureInfo.InvariantCulture) + "x";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var x = (string) value;
            return Double.Parse(x);
        }

        #endregion
    }
}
