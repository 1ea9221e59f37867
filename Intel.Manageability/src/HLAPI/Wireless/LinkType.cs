namespace HLAPI.Wireless
{
    /// <summary>
    /// Which side owns the wireless link.
    /// </summary>
    public enum LinkType
    {
        ME = 1,
        HOST = 2
    }
}
