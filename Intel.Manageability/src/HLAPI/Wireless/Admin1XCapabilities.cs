namespace HLAPI.Wireless
{
    /// <summary>
    /// What admin 802.1X profiles support.
    /// </summary>
    public class Admin1XCapabilities
    {
        public System.Collections.Generic.List<PortType> SupportedPortTypes { get; set; }
    }
}
