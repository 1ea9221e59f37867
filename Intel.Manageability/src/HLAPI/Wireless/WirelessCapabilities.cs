namespace HLAPI.Wireless
{
    /// <summary>
    /// What each kind of wireless profile supports.
    /// </summary>
    public class WirelessCapabilities
    {
        public UserCapabilities UserCapabilities { get; set; }
        public AdminCapabilities AdminCapabilities { get; set; }
        public Admin1XCapabilities Admin1XCapabilities { get; set; }
    }
}
