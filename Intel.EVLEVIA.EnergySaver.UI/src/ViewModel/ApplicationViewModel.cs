/*
 * Registers the energy saver applet with the main window through MEF: the applet's model with this
 * assembly's icon, the energy saver's identifier and its summary.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.ViewModels;

namespace Intel.EVLEVIA.EnergySaver.UI.ViewModel
{
    [ApplicationViewModel]
    internal class ApplicationViewModel : ApplicationViewModelBase
    {
        [ImportingConstructor]
        public ApplicationViewModel(ApplicationModel application)
        {
            Application = application;
            Application.PropertyChanged += ApplicationOnPropertyChanged;
            Application.LargeImage = GetType().Assembly.SetBitmap("/View/Images/app-icon_energy_120.png");
            Guid = GlobalApplicationInfo.EnergySaverGuid;
        }

        [Import]
        public SummaryViewModel SummaryViewModel { get; set; }

        public override string ToString()
        {
            return "EnergySaver";
        }
    }
}
