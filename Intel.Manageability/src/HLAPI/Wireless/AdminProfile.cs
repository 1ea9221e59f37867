namespace HLAPI.Wireless
{
    /// <summary>
    /// A wireless profile with a pre-shared key, managed by the administrator.
    /// </summary>
    public class AdminProfile : Profile
    {
        public AdminAuthenticationMethod AuthenticationMethod { get; set; }
        public AdminEncryptionMethod EncryptionMethod { get; set; }
        public byte[] PSKValue { get; set; }
        public string PSKPassphrase { get; set; }
        public bool IsPrimary { get; set; }
    }
}
