/*
 * Supplies three description strings for the update details view. Each one is built on every read
 * by inserting ProductName into a localized resource format string.
 */
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using System;

namespace Intel.EVLEVIA.UI.ViewModels
{
    internal class UpdateDetailsViewModel : ViewModelBase
    {
        public string IUM_UpdateSettingsDescription
        {
            // ProductName fills the {0} placeholder; String.Format throws a FormatException if the
            // resource text refers to a higher index.
            get { return String.Format(Resources.IUM_UpdateSettingsDescription, ProductName); }
        }

        public string IUM_UpdateSettingsDescription2
        {
            get { return String.Format(Resources.IUM_UpdateSettingsDescription2, ProductName); }
        }

        public string IUM_UpdateSettingsDescription3
        {
            get { return String.Format(Resources.IUM_UpdateSettingsDescription3, ProductName); }
        }
    }
}
