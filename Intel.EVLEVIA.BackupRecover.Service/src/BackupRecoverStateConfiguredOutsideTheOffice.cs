/*
 * Handles Windows backup/restore task updates while the backup-recover state machine is in this
 * state, replacing the partition state's handling. When the task is enabled, it only syncs the
 * health-center task and makes no state change. When the task is disabled, it pauses watching,
 * makes sure a disabled task exists, and raises a warning unless the health-center task is
 * selected. It then resumes watching.
 */
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.PCHealthCenter.Common;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    /// <summary>
    /// When the state is ConfiguredOutsideTheOffice
    /// </summary>
    internal class BackupRecoverStateConfiguredOutsideTheOffice : BackupRecoverStateHasPartition
    {
        /// <summary>
        /// State const
        /// </summary>
        /// <param name="context">The state machine context</param>
        public BackupRecoverStateConfiguredOutsideTheOffice( BackupRecoverContext context )
            : base( context )
        {
        }

        #region Protected Methods

        /// <summary>
        /// <see cref="BackupRecoverStateBase.WindowsBackupRestoreTaskUpdate(string)"/>
        /// </summary>
        /// <param name="name">The analyzed task name, if equal null analyze all tasks</param>
        protected override void WindowsBackupRestoreTaskUpdate( string name )
        {
            if( Context.WindowsBackupRestoreTask.Enabled )
            {
                SetOrCheckHealthCenterTask();
            }
            else
            {
                // Watching stays off from here until the warning decision is made, so task
                // creation below happens while not watching.
                Context.WindowsBackupRestoreTask.StopWatchingForUpdates();
                Context.WindowsBackupRestoreTask.CreateAsDisabledIfTaskNotExist();
                WindowsBackupRestoreTask windowsBackupRestoreTask = GetHealthCenterTask();
                // A missing health-center task counts as unselected, so both cases raise the
                // warning.
                if( windowsBackupRestoreTask == null || windowsBackupRestoreTask.IsSelected == false )
                {
                    // The severity is recorded first so the bookkeeper State passed to AddMessage
                    // already includes this warning.
                    Context.SeverityStateBookkeeper.Set( MessagesId.BackupRecoverWindowsTaskState.ToString(), SeverityLevel.Warning );
                    Context.Messages.AddMessage( BackupRecoverImpl.ApplicationId, MessagesId.BackupRecoverWindowsTaskDisabled, MessagesId.AppIsNotOptimized, SeverityLevel.Warning, Context.SeverityStateBookkeeper.State );
                }
                Context.WindowsBackupRestoreTask.StartWatchingForUpdates();
            }
        }
        #endregion Protected Methods
    }
}
