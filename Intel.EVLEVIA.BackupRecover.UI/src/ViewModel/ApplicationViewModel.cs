/*
 * Application view model marked with the ApplicationViewModel attribute. It takes the shared
 * IBackupRecover service, reuses that service's application model, and adds the large icon and the
 * module GUID.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.ViewModels;

namespace Intel.EVLEVIA.BackupRecover.UI.ViewModel
{
    [ApplicationViewModel]
    internal class ApplicationViewModel : ApplicationViewModelBase
    {
        [ImportingConstructor]
        public ApplicationViewModel(IBackupRecover service)
        {
            // need to set this app as neutral, otherwise when loading the apps sometimes computes incorrect overall status
            if (service != null && service.Application != null)
            {
                // When the service or its Application is null, nothing is set, and Application and
                // Guid keep their defaults.
                Application = service.Application;
                Application.Status = ApplicationStatus.Neutral;

                service.Application.LargeImage = this.GetType().Assembly.SetBitmap("/View/Images/app-icon_backup_120.png");
                
                Guid = GlobalApplicationInfo.BackupRecoverGuid;
            }
        }

        [Import]
        public SummaryViewModel SummaryViewModel { get; set; }

        public override string ToString()
        {
            // Fixed name, the same text the application model uses as its command-line identifier
            // on mobile.
            return "BackupRecover";
        }
    }
}
