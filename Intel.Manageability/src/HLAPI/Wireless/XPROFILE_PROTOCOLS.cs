namespace HLAPI.Wireless
{
    /// <summary>
    /// 802.1X authentication protocols of a wireless profile, numbered as AuthenticationProtocol.
    /// </summary>
    internal enum XPROFILE_PROTOCOLS : uint
    {
        EAP_TLS,
        EAP_TTLS_MSCHAPv2,
        EAP_PEAP_MSCHAPV2,
        EAP_FAST_MSCHAPv2,
        EAP_FAST_GTC,
        EAP_FAST_TLS_TUNNELED,
        EAP_FAST_GTC_TUNNELED
    }
}
