/*
 * One-way converter that turns an EnergySaverConfigurationItem into the short-time text of its
 * wake or sleep time, chosen by the converter parameter. Unselected items yield null, as do
 * parameters other than "WakeTime" or "SleepTime". A selected item whose chosen time is null
 * yields the dash-like placeholder character.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Intel.EVLEVIA.EnergySaver.Common;

namespace Intel.EVLEVIA.EnergySaver.UI
{
    public class IsSelectedTaskConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;

            // The bound value must be a non-null EnergySaverConfigurationItem, because IsSelected
            // is read from it straight away.
            EnergySaverConfigurationItem energySaverConfiguration = (EnergySaverConfigurationItem)value;
            if (energySaverConfiguration.IsSelected)
            {
                string type = (string)parameter;
                if (type == "WakeTime")
                {
                    if (energySaverConfiguration.WakeTime != null)
                        result = energySaverConfiguration.WakeTime.Value.ToShortTimeString();
                    else
                        result = minusCharset.ToString();
                }
                else if (type == "SleepTime")
                {
                    if (energySaverConfiguration.SleepTime != null)
                        result = energySaverConfiguration.SleepTime.Value.ToShortTimeString();
                    else
                        result = minusCharset.ToString();
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }

        #endregion

        #region Fields

        private char minusCharset = '⁃';

        #endregion
    }
}
