namespace HLAPI.Wireless
{
    /// <summary>
    /// When the firmware may use the wireless link.
    /// </summary>
    public enum WiFiLinkPolicy
    {
        Disable,
        EnableS0,
        EnableS0AndSxAC
    }
}
