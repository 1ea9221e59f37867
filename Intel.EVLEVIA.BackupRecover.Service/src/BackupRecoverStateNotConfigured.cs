using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    /// <summary>
    /// When the state is NotConfigured
    /// </summary>
    internal class BackupRecoverStateNotConfigured : BackupRecoverStateBase
    {
        /// <summary>
        /// State const
        /// </summary>
        /// <param name="context">The state machine context</param>
        public BackupRecoverStateNotConfigured( BackupRecoverContext context )
            : base( context )
        {
        }

        /// <summary>
        /// <see cref="BackupRecoverStateBase.Start()"/> <seealso cref="BackupRecoverStateBase.Start()"/> <seealso cref="BackupRecoveryFSM.Configuration"/>
        /// </summary>
        public override void Start()
        {
            // The task is checked once on start, before the base start runs. If it is already
            // enabled, the state moves to ProperlyConfigured without waiting for an update.
            WindowsBackupRestoreTaskUpdate( null );
            base.Start(); 
        }

        #region Protected Methods

        /// <summary>
        /// <see cref="BackupRecoverStateBase.WindowsBackupRestoreTaskUpdate(string)"/>
        /// </summary>
        /// <param name="name">The analyzed task name, if equal null analyze all tasks</param>
        protected override void WindowsBackupRestoreTaskUpdate( string name )
        {
            // A disabled task keeps this state and adds no message.
            if( Context.WindowsBackupRestoreTask.Enabled )
            {
                SetOrCheckHealthCenterTask();
                BackupRecoverStateChange( BackupRecoverConfigurationState.BackupRecoverConfigurationStateProperlyConfigured );
            }
        }

        #endregion Protected Methods
    }
}
