/*
 * Maps a bool binding value to Visibility: true shows and false collapses. Converting back gives
 * true only for Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CydaTra.Utils
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool) value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility) value == Visibility.Visible;
        }
    }
}
