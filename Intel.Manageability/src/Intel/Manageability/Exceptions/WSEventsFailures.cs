/*
 * Lists WS-Event failure kinds: general, invalid parameter, unsupported and nonexistent.
 */
namespace Intel.Manageability.Exceptions
{
    public enum WSEventsFailures
    {
        GeneralError,
        InvalidParameter,
        NotSupported,
        NotExist
    }
}
