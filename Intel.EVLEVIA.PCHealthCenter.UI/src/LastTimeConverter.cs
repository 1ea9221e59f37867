/*
 * One-way WPF converter that shows the last run time as a short date and time, or "--" when no
 * time is recorded.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Intel.EVLEVIA.PCHealthCenter.UI
{
  public  class LastTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // DateTime.MinValue marks "never ran", so it shows "--" just like null; any other
                // boxed DateTime is formatted with the thread's current culture, not the culture
                // argument.
                if (!((DateTime)value).Equals(DateTime.MinValue))
                {
                    var dateTime = (DateTime)value; 
                    return dateTime.ToString("g");
                }
            }
            return "--";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
