/*
 * Picks the state object by Windows version: versions newer than Windows 8 get the File History
 * state, and Windows 8 and earlier get the scheduled-task state.
 */
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    internal class BackupRecoverStateFactory
    {
        public static BackupRecoverStateBase GetBackupRecoverState(BackupRecoverContext context)
        {
            if (WindowsVersion.Version > OperatingSystemVersion.Win8)
            {
                return new BackupRecoverStateFileHistory(context);
            }
            return new BackupRecoverStateConfiguredInTheOffice(context);
        }
    }
}
