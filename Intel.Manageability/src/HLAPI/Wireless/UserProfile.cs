/*
 * Holds a local user's wireless profile. WirelessLocalManager sends its enums as firmware numbers.
 */
namespace HLAPI.Wireless
{
    /// <summary>
    /// A wireless profile the local user manages.
    /// </summary>
    public class UserProfile : Profile
    {
        public UserAuthenticationMethod AuthenticationMethod { get; set; }
        public UserEncryptionMethod EncryptionMethod { get; set; }
        /// <summary>
        /// A null list is passed on as null, not as an empty array.
        /// </summary>
        public System.Collections.Generic.List<string> Keys { get; set; }
        public uint? KeyIndex { get; set; }
        public byte[] PSKValue { get; set; }
        public string PSKPassphrase { get; set; }
    }
}
