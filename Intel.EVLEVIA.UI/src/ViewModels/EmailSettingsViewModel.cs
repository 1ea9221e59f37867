/*
 * Supplies the send-mail description, formatted with the product name.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System.Windows;
    using Intel.EVLEVIA.Common.UI;
    using Intel.EVLEVIA.Common.UI.Properties;

    class EmailSettingsViewModel : ViewModelBase
    {
        public string DefaultSendMailDescription
        {
            get
            {
                return string.Format(Resources.EmailSettingsViewModel_SendMailDescription, ProductName);
            }
        }

    }
}
