/*
 * Holds the settings of an administrator-managed 802.1X wireless profile. WirelessManager adds the
 * certificates first, then sends their handles along with the remaining fields.
 */
namespace HLAPI.Wireless
{
    /// <summary>
    /// A wireless 802.1X profile, managed by the administrator.
    /// </summary>
    public class Admin1XProfile : Profile
    {
        public Admin1XAuthenticationMethod AuthenticationMethod { get; set; }
        public AdminEncryptionMethod EncryptionMethod { get; set; }
        public AuthenticationProtocol? AuthenticationProtocol { get; set; }
        public string RoamingIdentity { get; set; }
        public CACertificate CACertificate { get; set; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 ClientCertificate { get; set; }
        public UserCredential UserCredential { get; set; }
        public PAC PAC { get; set; }
        /// <summary>
        /// When written, this decides through GetAvailablePriority whether the profile gets the
        /// lowest priority number.
        /// </summary>
        public bool IsPrimary { get; set; }
    }
}
