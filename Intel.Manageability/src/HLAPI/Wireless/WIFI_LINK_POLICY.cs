namespace HLAPI.Wireless
{
    /// <summary>
    /// Link policy values sent to the wireless implementations; WiFiLinkPolicy casts to them.
    /// </summary>
    public enum WIFI_LINK_POLICY
    {
        WIFI_ENABLE_S0 = 1,
        WIFI_ENABLE_S0_SX_AC = 2
    }
}
