using System.Collections.Generic;

namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// Network Interface Settings
    /// </summary>
    public struct NetworkInterfaceSettings
    {
        /// <summary>
        /// Get the MAC address
        /// </summary>
        public string MACAddress { get; internal set; }

        /// <summary>
        /// Gets if the link of the network interface is up or down
        /// </summary>
        public bool LinkIsUp { get; internal set; }

        /// <summary>
        /// Gets the link policy list
        /// </summary>
        public List<LinkPolicy> LinkPolicy { get; internal set; }
    }
}
