/*
 * Declares a backup behavior contract: a watcher string, loading BackupSettings, a list of task
 * view models, launching a backup with a SecureString password, and browsing restored files.
 */
using System.Collections.Generic;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.BackupRecover.UI.ViewModel;
using System.Security;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    interface IBackupBehavior
    {
        string WatcherString { get; }
        BackupSettings LoadSettings();
        List<BackupAndRestoreTaskViewModel> Tasks { get; }
        void LaunchBackup(SecureString password);
        void BrowseRestoredFiles();
    }
}
