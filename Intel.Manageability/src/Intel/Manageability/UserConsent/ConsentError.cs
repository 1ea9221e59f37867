namespace Intel.Manageability.UserConsent
{
    /// <summary>
    /// Return values of the firmware's opt-in (user consent) service.
    /// </summary>
    internal enum ConsentError : uint
    {
        INVALID_STATE = 2,
        BLOCKED = 3,
        INVALID_CODE = 4,
        WRONG_CODE = 5
    }
}
