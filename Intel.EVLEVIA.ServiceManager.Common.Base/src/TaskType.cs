/*
 * Lists the kinds of task, numbered 0 to 11 in declaration order, with alias names mapped onto
 * four of them.
 */
namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum TaskType
    {
        WindowsTaskScheduler,
        WindowsUpdate,
        DiskDefrag,
        WindowsBackupAndRestore,
        ServiceTools,
        WindowsMaintenance,
        IsvTask,
        Drs,
        Registry,
        VendorRegistry,
        DellDriverUpdates,
        DellPcHealthCheck,

        // Names that callers of other versions use for the values above
        WindowsScheduledTask = WindowsTaskScheduler,
        /// <summary>
        /// An alias has the same number as its target, so the two compare equal and cannot both be
        /// case labels in one switch.
        /// </summary>
        BackupRestore = WindowsBackupAndRestore,
        PCHealthServiceTools = ServiceTools,
        MMT = WindowsMaintenance
    }
}
