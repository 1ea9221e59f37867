namespace HLAPI.Wireless
{
    /// <summary>
    /// Data encryption of an admin profile, numbered as the firmware numbers it.
    /// </summary>
    public enum AdminEncryptionMethod
    {
        TKIP = 3,
        CCMP = 4
    }
}
