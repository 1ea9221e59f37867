/*
 * Lists PET subscription failure kinds: duplicates, IPv6, subscriber and filter limits, missing
 * filters or subscriptions, and access and input errors.
 */
namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Failures for PET events management.
    /// </summary>
    public enum PETEventsFailures
    {
        DuplicateSubscription,
        IPv6DoesNotSupported,
        SubscribersMaxLimitReached,
        FiltersMaxLimitReached,
        FilterDoesNotExist,
        SubscriptionDoesNotExist,
        AccessDenied,
        IllegalInput,
        GeneralError
    }
}
