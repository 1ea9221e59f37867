using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// System Defense interface for full capabilities (policyStore & statistics) 
    /// </summary>
    [Guid("1A1A83AC-4DF9-4ae7-A03E-FE54E04A3A93"), ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISystemDefense
    {
        /// <summary>
        /// Gets the policy store.
        /// </summary>
        IPolicyStore PolicyStore { get; }

        /// <summary>
        /// Gets the supported interface.
        /// </summary>
        NetworkInterface GetSupportedInterface();

        /// <summary>
        /// Gets the general capabilities that do not relate to a specific interface (and can be implemented at the host)
        /// </summary>
        /// <returns>A list of general capabilities in which OEM can utilize from the FW</returns>
        GeneralSystemDefenseCapabilities GetGeneralCapabilities();

        /// <summary>
        /// Gets the capabilities that are depend on the network interface.
        /// </summary>
        /// <param name="networkInterface">The network interface to get capabilities for.</param>
        /// <returns>Capabilities for this interface.</returns>
        NetworkInterfaceSystemDefenseCapabilities GetNetworkInterfaceCapabilities(NetworkInterface networkInterface);
    }
}
