/*
 * Holds the services and shared state that BackupRecover hands to every state object it builds.
 * One instance is reused across state changes, so a WindowsBackupRestoreTask set by one state
 * stays visible to the next state and to BackupRecover's getters.
 */
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.Service;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    class BackupRecoverContext
    {
        public IMessages Messages { get; set; }
        public ILogger Logger { get; set; }
        public IServiceCredentials ServiceCredentials { get; set; }
        public IServiceData ServiceData { get; set; }
        public IHealthCenter HealthCenter { get; set; }
        public BackupRecoverData Data { get; set; }
        public SeverityStateBookkeeper<string> SeverityStateBookkeeper { get; set; }
        public WindowsBackupRestoreTask WindowsBackupRestoreTask { get; set; }
    }
}
