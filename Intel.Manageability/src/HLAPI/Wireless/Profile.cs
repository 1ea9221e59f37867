namespace HLAPI.Wireless
{
    /// <summary>
    /// A wireless profile stored in the firmware.
    /// </summary>
    public abstract class Profile
    {
        public string ProfileName { get; set; }
        public string SSID { get; set; }
    }
}
