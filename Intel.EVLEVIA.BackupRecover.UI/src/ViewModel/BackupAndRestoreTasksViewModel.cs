/*
 * MEF-created view model that receives the exported IBackupRecover service through its constructor
 * and exposes it as Service for bindings.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.BackupRecover.UI.ViewModel
{
    [Export]
    internal class BackupAndRestoreTasksViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public BackupAndRestoreTasksViewModel(IBackupRecover service)
        {
            Service = service;
        }

        public IBackupRecover Service { get; set; }
    }
}
