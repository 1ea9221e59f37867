/*
 * Turns a true/false value into a WPF window ResizeMode so a binding can switch resizing on or
 * off; it only converts in one direction.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Intel.EVLEVIA.Utils
{
    public class BoolResizeModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boxed bool, including null or a string such as "true", falls
            // back to NoResize.
            if (value is bool == false)
                return ResizeMode.NoResize;
            
            bool boolValue = (bool)value;
            return (boolValue ? ResizeMode.CanResize : ResizeMode.NoResize);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always returns boolean false whatever the input, so a two-way binding never maps a
            // ResizeMode back into a bool.
            return (false);
        }
    }
}
