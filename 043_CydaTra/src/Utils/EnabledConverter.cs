/*
 * Binding converter that returns true only when the bound value is a ChannelDescription whose
 * archiving is enabled and whose archive is allowed; null or any other value gives false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using CydaTra.ConfigObjects;

namespace CydaTra.Utils
{
    public class EnabledConverter: IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var chd = value as ChannelDescription;
            return chd != null && (chd.IsArchivingEnabled && chd.AllowedArchive);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            return new object();
        }

        #endregion
    }
}
