using System;

namespace Intel.Manageability.NetworkAdmin
{
    public interface INetworkAdminInternal
    {
        /// <summary>
        /// Sets both NetworkSettings and DDNS Settings
        /// </summary>
        /// <param name="networksettings">NetworkSettings</param>
        /// <param name="ddnsSettings">DDNSSettings</param>
        void SetGeneralSetting(Nullable<NetworkSettings> networksettings, Nullable<DDNSSettings> ddnsSettings);

        /// <summary>
        /// Gets both NetSettings and DDNS Settings
        /// </summary>
        /// <param name="networksettings">NetworkSettings</param>
        /// <param name="ddnsSettings">DDNSSettings</param>
        void GetGeneralSetting(out NetworkSettings networksettings, out DDNSSettings ddnsSettings);

        /// <summary>
        /// Gets the Wired interface settings.
        /// </summary>
        /// <returns>NetworkInterfaceSetting</returns>
        NetworkInterfaceSettings GetWiredSettings();
        
        /// <summary>
        /// Gets the Wireless interface settings.
        /// </summary>
        /// <returns>NetworkInterfaceSetting</returns>
        NetworkInterfaceSettings GetWirelessSettings();

        /// <summary>
        /// Enables/Disables ipv6 for wired interface.
        /// </summary>
        /// <param name="enable">If true enable else disable.</param>
        void SetWiredIPv6State(bool enable);

        /// <summary>
        /// Enables/Disables ipv6 for wireless interface.
        /// </summary>
        /// <param name="enable">If true enable else disable.</param>
        void SetWirelessIPv6State(bool enable);

        /// <summary>
        /// Gets the ipv6 state of wired interface.
        /// </summary>
        /// <returns>If true interface is enabled.</returns>
        bool GetWiredIPv6state();

        /// <summary>
        /// Gets the ipv6 state of wireless interface.
        /// </summary>
        /// <returns>If true interface is enabled.</returns>
        bool GetWirelessIPv6state();

        /// <summary>
        /// Sets the IPv6 mode for the wired interface.
        /// </summary>
        /// <param name="wiredIPv6Setting">IPv6 mode</param>
        void SetWiredIPv6Setting(WiredIPv6Settings wiredIPv6Setting);

        /// <summary>
        /// Gets the IPv6 mode for the wired interface.
        /// </summary>
        /// <returns>Wired Ipv6 interface mode.</returns>
        WiredIPv6Settings GetWiredIPv6Setting();

        /// <summary>
        /// Sets the IPv6 mode for the wireless interface.
        /// </summary>
        /// <param name="WirelessIPv6Setting">IPv6 mode</param>
        void SetWirelessIPv6Setting(WirelessIPv6Settings WirelessIPv6Setting);

        /// <summary>
        /// Gets the IPv6 mode for the wireless interface.
        /// </summary>
        /// <returns>Wireless Ipv6 interface mode.</returns>
        WirelessIPv6Settings GetWirelessIPv6Setting();

        /// <summary>
        /// Set the IPv4 mode to static mode.
        /// </summary>
        /// <param name="staticIPSetting">StaticIP settings.</param>
        /// <param name="sharedWithHost">If true, StaticIP is shared with host.</param>
        void SetIPv4StaticMode(IPv4Settings staticIPSetting, bool sharedWithHost);

        /// <summary>
        /// Sets the IPv4 mode to DHCP mode.
        /// </summary>
        void SetIPv4DHCPMode();

        /// <summary>
        /// Sets the IPv4 mode to Sync mode.
        /// </summary>
        void SetIPv4SyncMode();

        /// <summary>
        /// Gets the IPv4 mode configuration.
        /// </summary>
        /// <param name="networkInterface">Network Interface type.</param>
        /// <returns>IPv4 Setting.</returns>
        IPv4Settings GetIPv4Settings(NetworkInterface networkInterface);

        /// <summary>
        /// Set the network state on/off
        /// </summary>
        /// <param name="networkState">Network state</param>
        void SetNetworkState(NetworkState networkState);
    }
}
