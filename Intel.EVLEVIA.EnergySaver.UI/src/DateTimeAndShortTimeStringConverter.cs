/*
 * Two-way WPF value converter between a nullable DateTime and its short-time text. Convert pads
 * short results, shows a dash-like character for null and throws for any other type. ConvertBack
 * parses strings with the binding culture, and returns null for null input or for text that cannot
 * be parsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Intel.EVLEVIA.EnergySaver.UI
{
    public class DateTimeAndShortTimeStringConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Nullable<DateTime>)
            {
                Nullable<DateTime> date = (Nullable<DateTime>)value;
                string result = date.Value.ToShortTimeString();
                // Results shorter than eight characters get two trailing spaces. For example,
                // "9:05 AM" (7 characters) becomes "9:05 AM  ".
                if (date.Value.ToShortTimeString().Length < 8)
                {
                    result = date.Value.ToShortTimeString() + "  ";
                }

                return result;
            }

            if (value == null)
                return minusCharset.ToString();
            // Any non-null value that is not a DateTime ends up here.
            throw new InvalidOperationException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (!(value is string))
            {
                throw new ArgumentException("value");
            }

            try
            {
                return System.Convert.ToDateTime(value.ToString(), culture);
            }
            catch (FormatException)
            {
                // Text that cannot be parsed maps to null instead of raising an error.
                return null;
            }
        }
        #endregion

        #region Fields

        private char minusCharset = '⁃';

        #endregion
    }
}
