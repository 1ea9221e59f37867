namespace HLAPI.Wireless
{
    /// <summary>
    /// Authentication of an admin 802.1X profile, numbered as the firmware numbers it.
    /// </summary>
    public enum Admin1XAuthenticationMethod
    {
        WPA_IEEE_802_1x = 5,
        WPA2_IEEE_802_1x = 7
    }
}
