/*
 * Declares the backup-and-recover service that SummaryViewModel consumes. It raises
 * PropertyChanged, which that view model handles by re-reading BackupSettings to refresh its
 * buttons.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.BackupRecover.UI.ViewModel;
using Intel.EVLEVIA.Common.Contracts;
using System.Security;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    interface IBackupRecover : INotifyPropertyChanged
    {
        BackupSettings BackupSettings { get; }
        IApplicationModel Application { get; }
        List<BackupAndRestoreTaskViewModel> Tasks { get; }
        void LaunchBackup(SecureString password);
        void BrowseRetoredFiles();
    }
}
