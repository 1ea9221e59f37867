/*
 * Lists certificate-management failure kinds, including invalid certificates or chains, missing
 * entries and reached limits.
 */
namespace Intel.Manageability.Exceptions
{
    public enum CertificateManagementFailures
    {
        MaxLimitReached,
        InvalidCertificateOrChain,
        DoesNotExist,
        NotSupported,
        NotPermitted,
        GeneralError
    }
}
