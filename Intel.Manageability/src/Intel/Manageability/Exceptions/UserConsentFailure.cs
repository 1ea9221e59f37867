/*
 * Lists user-consent failure kinds, including a blocked state and a wrong code.
 */
namespace Intel.Manageability.Exceptions
{
    public enum UserConsentFailure
    {
        GeneralError,
        InvalidState,
        Blocked,
        InvalidInput,
        WrongCode,
        NotPermitted,
        NotSupported
    }
}
