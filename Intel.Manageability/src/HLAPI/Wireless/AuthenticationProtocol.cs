namespace HLAPI.Wireless
{
    /// <summary>
    /// 802.1X authentication protocols of a wireless profile, numbered as XPROFILE_PROTOCOLS.
    /// </summary>
    public enum AuthenticationProtocol
    {
        EAP_TLS,
        EAP_TTLS_MSCHAPv2,
        PEAPv0_EAP_MSCHAPv2,
        EAP_FAST_MSCHAPv2,
        EAP_FAST_GTC,
        EAP_FAST_TLS
    }
}
