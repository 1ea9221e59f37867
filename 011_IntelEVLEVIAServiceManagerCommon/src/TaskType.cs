namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum TaskType
    {
        WindowsTaskScheduler,
        WindowsUpdate,
        DiskDefrag,
        WindowsBackupAndRestore,
        ServiceTools,
        WindowsMaintenance
    }
}
