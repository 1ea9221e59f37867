/*
 * Supplies the text for the About dialog. AboutDetailsViewModel builds the version and description
 * strings from resource format strings on each read. AboutViewModel wraps it as the dialog's
 * details with a localized title, and its second constructor also stores the custom-product-name
 * flag on the details.
 */
using System.Reflection;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ViewModels
{
    using Properties = Intel.EVLEVIA.Common.UI.Properties;

    internal class AboutDetailsViewModel : ViewModelBase
    {
        public string ApplicationVersion
        {
            get
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format(Properties.Resources.AboutDetailsView_AppVersion, version.Major, version.Minor,
                                     version.Build, version.Revision);
            } // get
        } // ApplicationVersion

        public string PoweredBy
        {
            get { return LocalizedMessages.GetMessage(MessagesId.PoweredByIntel); }
        }

        public bool UseCustomProductName { get; set; }

        public string AboutDescription
        {
            get
            {
                return string.Format(Properties.Resources.AboutDetailsView_AppDescription, ProductName);
            }
        }
        public bool ShowUpAppString { get { return false; } }
    }

    /// <summary>
    /// ViewModel for the about screen
    /// </summary>
    internal class AboutViewModel : DialogViewViewModel<AboutDetailsViewModel>
    {
        public AboutViewModel()
        {
            DetailsViewModel = new AboutDetailsViewModel();
            Title = Properties.Resources.About;
        }
        public AboutViewModel(bool userCustomProductName)
        {
            DetailsViewModel =  new AboutDetailsViewModel{ UseCustomProductName = userCustomProductName };
            Title = Properties.Resources.About;
        }
    } // AboutViewModel
}
