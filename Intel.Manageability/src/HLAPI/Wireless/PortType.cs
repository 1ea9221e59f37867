namespace HLAPI.Wireless
{
    /// <summary>
    /// Wireless standards a port supports.
    /// </summary>
    public enum PortType
    {
        IEEE_802_11a,
        IEEE_802_11b,
        IEEE_802_11g,
        IEEE_802_11n
    }
}
