namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// The outcome of an operation that the service ran, as its WMI methods return it (Status).
    /// </summary>
    public enum EvleviaOperationExecutionStatus
    {
        EvleviaExecutionSuccess = Status.Success
    }
}
