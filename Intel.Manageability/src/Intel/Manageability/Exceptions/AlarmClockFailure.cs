/*
 * Lists alarm-clock failure kinds, from missing entries to reached limits.
 */
namespace Intel.Manageability.Exceptions
{
    public enum AlarmClockFailure
    {
        NotExist,
        NotSupported,
        InvalidInput,
        GeneralError,
        MaxLimitReached
    }
}
