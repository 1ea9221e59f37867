namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// A common failures for all Events management types.
    /// </summary>
    public enum EventsFailures
    {
        DuplicateSubscription,
        IPv6DoesNotSupported,
        SubscribersMaxLimitReached,
        AccessDenied,
        GeneralError,
        IllegalError,
        WSEventsGeneralError,
        PETEventsGeneralError

    }
}
