/*
 * MEF-exported descriptor for this module: it fills in the display name, the short description and
 * a Neutral status from shared resources, and sets a command-line identifier only when the
 * platform manager reports a mobile platform.
 */
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Utils;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    [Export]
    internal class ApplicationModel : ApplicationModelBase
    {
        public ApplicationModel()
        {
            ApplicationName = Resources.Data_Backup_and_Restore_App_Name; 
            ShortDescription = Resources.ApplicationModel_ApplicationModel_Backup_ShortDescription;
            Status = ApplicationStatus.Neutral;
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.Mobile)
            {
                CommandLineIdentifier = "BackupRecover";
            }
        }
    }
}
