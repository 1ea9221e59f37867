namespace HLAPI.Wireless
{
    /// <summary>
    /// The certificate authority that signs the 802.1X server's certificate, and how the server name is checked.
    /// </summary>
    public class CACertificate
    {
        public System.Security.Cryptography.X509Certificates.X509Certificate2 RootCertificate { get; set; }
        public string ServerCertificateName { get; set; }
        public ServerCertificateNamesComparison? ServerCertificateNameComparison { get; set; }
    }
}
