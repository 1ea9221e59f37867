namespace Intel.Manageability.CertificateManagement
{
    /// <summary>
    /// Certificates the firmware holds for TLS and 802.1X.
    /// </summary>
    public interface ICertificateManagement
    {
        /// <summary>
        /// When set, the caller adds and removes certificates itself instead of the profile
        /// operations doing it.
        /// </summary>
        bool ManageCertificateManually { get; set; }
    }
}
