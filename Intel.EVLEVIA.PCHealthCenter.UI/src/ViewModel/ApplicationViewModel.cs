/*
 * Registers the health application's view model. It sets the application's large image before
 * keeping a reference to the application and listening for its property changes.
 */
using System.ComponentModel.Composition;

using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.PCHealthCenter.Common;

namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    [ApplicationViewModel]
    class ApplicationViewModel : ApplicationViewModelBase
    {
        [ImportingConstructor]
        public ApplicationViewModel(IHealthCenterService service)
        {
            // A null service or a null application leaves the model without an application, a
            // change handler or a Guid.
            if (service != null && service.Application != null)
            {
                service.Application.LargeImage =
                    GetType().Assembly.SetBitmap(
                        "/View/Images/app-icon_HeathMonitor_120.png");
                Application = service.Application;
                Application.PropertyChanged += ApplicationOnPropertyChanged;
                Guid = GlobalApplicationInfo.PcHealthGuid;
            }
        }

        [Import]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        public SummaryViewModel SummaryViewModel { get; set; }

        /// <summary>
        /// Returns a fixed identifier instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "PCHealthCenter";
        }
    }
}
