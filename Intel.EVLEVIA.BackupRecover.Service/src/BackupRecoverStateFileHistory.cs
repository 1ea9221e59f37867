/*
 * Relies only on the shared base behaviour; the task-update hook is left empty because this state
 * never subscribes to a backup task.
 */
namespace Intel.EVLEVIA.BackupRecover.Service
{
    internal class BackupRecoverStateFileHistory : BackupRecoverStateBase
    {
        public BackupRecoverStateFileHistory(BackupRecoverContext context) : base(context)
        {
        }

        protected override void WindowsBackupRestoreTaskUpdate(string name)
        {
        }
    }
}
