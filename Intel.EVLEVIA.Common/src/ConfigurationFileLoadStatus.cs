/*
 * Lists the outcomes of loading a configuration file. These run from success or a newly created
 * file, through corruption, deletion and signature or certificate faults, to partial, failed or
 * unvalidated loads.
 */
namespace Intel.EVLEVIA.Common
{
    public enum ConfigurationFileLoadStatus
    {
        OK = 0,
        NewFileCreated = 1,
        /// <summary>
        /// Implicit values continue from NewFileCreated = 1, so Corrupted is 2, UntrustedRoot is 8
        /// and FailedValidation is 14.
        /// </summary>
        Corrupted,
        Deleted,
        BadSignature,
        InvalidSignature,
        InvalidCertificate,
        OfflineRevocation,
        UntrustedRoot,
        LocalizedVersionNotOK,
        NotCodeSigning,
        CertExpired,
        Partial,
        Failed,
        FailedValidation,

        // Names that callers of other versions use for the statuses above
        Success = OK,
        /// <summary>
        /// An alias has the same value as its target, so ToString on value 2 may return any one of
        /// the four names that share it.
        /// </summary>
        Malformed = Corrupted,
        BadXmlInFile = Corrupted,
        InvalidConfigurationFile = Corrupted,
        ChainBroken = UntrustedRoot,
        InvalidX509Usage = NotCodeSigning,
        InvalidX509Certificate = InvalidCertificate,
        X509CertificateExpired = CertExpired
    }
}
