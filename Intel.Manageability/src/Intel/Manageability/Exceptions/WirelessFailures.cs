/*
 * Lists wireless failure kinds, such as an active profile, a failed certificate addition and a
 * reached limit.
 */
namespace Intel.Manageability.Exceptions
{
    public enum WirelessFailures
    {
        GeneralError,
        InvalidParameter,
        NotSupported,
        NotExist,
        ActiveProfile,
        AddCertificateFailed,
        GetOSAdminFailed,
        MaxLimitReached
    }
}
