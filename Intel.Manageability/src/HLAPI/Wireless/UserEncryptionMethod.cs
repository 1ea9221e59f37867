namespace HLAPI.Wireless
{
    /// <summary>
    /// Data encryption of a user profile, numbered as the firmware numbers it.
    /// </summary>
    public enum UserEncryptionMethod
    {
        WEP = 2,
        TKIP = 3,
        CCMP = 4,
        None = 5
    }
}
