namespace Intel.EVLEVIA.Common
{
    public enum XmlFileSecurity
    {
        None,
        Signed,
        DpApi
    }
}
