namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Specifies failure types for Event Log component.
    /// </summary>
    public enum EventLogFailures
    { 
        Success,
        GeneralError,
        Timeout,
        NotSupported,
        FlashWriteLimitExceeded,
        EventLogFrozen,
        FilterInUse,
        FilterIsNotExist,
        InvalidInput
    }
}
