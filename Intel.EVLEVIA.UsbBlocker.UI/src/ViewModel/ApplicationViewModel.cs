/*
 * Registers the USB blocker applet with the main window through MEF: the blocker service's
 * application model with this assembly's icon, the USB blocker's identifier and its summary.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.ViewModels;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    [ApplicationViewModel]
    internal class ApplicationViewModel : ApplicationViewModelBase
    {
        [ImportingConstructor]
        public ApplicationViewModel(IUsbBlocker service)
        {
            // A null service or application leaves the model without an application or a Guid.
            if (service != null && service.Application != null)
            {
                service.Application.LargeImage = GetType().Assembly.SetBitmap("/View/Images/app-icon_USBblocker_120.png");
                Application = service.Application;
                Application.PropertyChanged += ApplicationOnPropertyChanged;
                Guid = GlobalApplicationInfo.UsbBlockerGuid;
            }
        }

        [Import]
        public SummaryViewModel SummaryViewModel { get; set; }

        public override string ToString()
        {
            return "UsbBlocker";
        }
    }
}
