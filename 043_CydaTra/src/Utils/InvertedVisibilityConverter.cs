/*
 * Maps a bool binding value to Visibility in reverse: true collapses and false shows. Converting
 * back gives true for any value other than Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CydaTra.Utils
{
    public class InvertedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool) value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility) value != Visibility.Visible;
        }
    }
}
