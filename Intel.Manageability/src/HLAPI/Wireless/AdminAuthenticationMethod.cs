namespace HLAPI.Wireless
{
    /// <summary>
    /// Authentication of an admin (pre-shared key) profile, numbered as the firmware numbers it.
    /// </summary>
    public enum AdminAuthenticationMethod
    {
        WPA_PSK = 4,
        WPA2_PSK = 6
    }
}
