namespace Intel.EVLEVIA.Common
{
    public enum XmlFileSecurity
    {
        None,
        Signed,
        DpApi,
        NoCheck,

        // Names that callers of other versions use for the levels above
        DPAPI_Local = DpApi,
        Encrypted = DpApi
    }
}
