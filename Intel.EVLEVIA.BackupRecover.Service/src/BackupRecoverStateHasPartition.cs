using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    /// <summary>
    /// When the state is HasPartition
    /// </summary>
    internal class BackupRecoverStateHasPartition : BackupRecoverStateBase
    {
        /// <summary>
        /// State const
        /// </summary>
        /// <param name="context">The state machine context</param>
        public BackupRecoverStateHasPartition( BackupRecoverContext context )
            : base( context )
        {
        }

        /// <summary>
        /// <see cref="BackupRecoverStateBase.Start()"/> <seealso cref="BackupRecoverStateBase.Start()"/> <seealso cref="BackupRecoveryFSM.Configuration"/>
        /// </summary>
        public override void Start()
        {
            base.Start(); 
        }

        #region Protected Methods

        /// <summary>
        /// <see cref="BackupRecoverStateBase.WindowsBackupRestoreTaskUpdate(string)"/>
        /// </summary>
        /// <param name="name">The analyzed task name, if equal null analyze all tasks</param>
        protected override void WindowsBackupRestoreTaskUpdate( string name )
        {
            // Only an enabled task moves this state forward. A disabled task leaves the machine in
            // HasPartition with no message, so the user is warned only from the
            // ConfiguredOutsideTheOffice state.
            if( Context.WindowsBackupRestoreTask.Enabled )
            {
                // The health center task is set or checked before the state changes, so the
                // ProperlyConfigured state starts with it already handled.
                SetOrCheckHealthCenterTask();
                BackupRecoverStateChange( BackupRecoverConfigurationState.BackupRecoverConfigurationStateProperlyConfigured );
            }
        }
        #endregion Protected Methods
    }
}
