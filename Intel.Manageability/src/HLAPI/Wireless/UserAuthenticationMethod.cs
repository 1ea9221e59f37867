namespace HLAPI.Wireless
{
    /// <summary>
    /// Authentication of a user profile, numbered as the firmware numbers it.
    /// </summary>
    public enum UserAuthenticationMethod
    {
        OpenSystem = 2,
        SharedKey = 3,
        WPA_PSK = 4,
        WPA2_PSK = 6
    }
}
