namespace Intel.EVLEVIA.Common
{
    public enum ConfigurationFileLoadStatus
    {
        OK = 0,
        NewFileCreated = 1,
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
        Partial
    }
}
