/*
 * Supplies the password setup description, formatted with the product name, and the PC health
 * application name from global info.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System.Windows;
    using Common.Configuration;
    using Common.UI;
    using Common.UI.Properties;
    using Utils;

    class PasswordProtectionViewModel : ViewModelBase
    {
        public string CreatePasswordDescription
        {
            get{
                return string.Format(Resources.PasswordProtectionViewModel_CreatePasswordDescription, ProductName);
            }
        }

        public string PcHealthName
        {
            get
            {
                return GlobalApplicationInfo.PcHealthAppName;
            }
        }
    }
}
