/*
 * One-way WPF converter for the next scheduled run: dates after 1 January 1900 are shown as short
 * date and time, and earlier ones as an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Intel.EVLEVIA.PCHealthCenter.UI
{
    public class NextTimeConverter : IValueConverter
    {
        /// <summary>
        /// Cutoff for "no schedule". A value exactly equal to it is not later, so it also yields an
        /// empty string.
        /// </summary>
        private readonly DateTime MinValue = new DateTime(1900, 1, 1);
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and any non-DateTime value are returned unchanged rather than converted.
            if (value == null || ! (value is DateTime))
            {
                return value;
            }
            var dateTime=(DateTime) value;
            // Example: 1900-01-01 00:00 or DateTime.MinValue gives CompareTo ≤ 0 and shows "",
            // while 2024-03-05 14:00 is later and becomes, for instance, "3/5/2024 2:00 PM" under
            // en-US.
            if (dateTime.CompareTo(MinValue) > 0)
            {
                return dateTime.ToString("g");
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
