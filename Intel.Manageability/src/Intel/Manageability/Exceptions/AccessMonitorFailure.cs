/*
 * Lists access-monitor failure kinds, including a locked log and failed authentication.
 */
namespace Intel.Manageability.Exceptions
{
    public enum AccessMonitorFailure
    {
        GeneralError,
        UserNotPermitted,
        LogLocked,
        InvalidInput,
        AuthenticationWasFailed,
        InvalidState,
        NotSupported
    }
}
