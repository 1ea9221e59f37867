namespace Intel.Manageability.NetworkAdmin
{
   public  interface INetworkAdmin
    {
        /// <summary>
        /// Sets both NetworkSettings and DDNS Settings
        /// </summary>
        /// <param name="networkSettings">NetworkSettings</param>
        /// <param name="ddnsSettings">DDNSSettings</param>
        void SetGeneralSetting(NetworkSettings networkSettings, DDNSSettings ddnsSettings);
   
   
        /// <summary>
        /// Sets only Network Settings
        /// </summary>
        /// <param name="networkSettings">NetworkSettings</param>
        void SetGeneralSetting(NetworkSettings networkSettings);

        
        /// <summary>
        /// Sets only DDNS Settings
        /// </summary>
        /// <param name="ddnsSettings">DDNSSettings</param>
        void SetGeneralSetting(DDNSSettings ddnsSettings);

        /// <summary>
        /// Gets both NetSettings and DDNS Settings
        /// </summary>
        /// <param name="networkSettings">NetworkSettings</param>
        /// <param name="ddnsSettings">DDNSSettings</param>
        void GetGeneralSetting(out NetworkSettings networkSettings, out DDNSSettings ddnsSettings);
   
   
        /// <summary>
        /// Gets only Network settings.
        /// </summary>
        /// <param name="networkSettings">NetworkSettings</param>
        void GetGeneralSetting(out NetworkSettings networkSettings);

        
        /// <summary>
        /// Gets only DDNS Settings
        /// </summary>
        /// <param name="ddnsSettings">DDSN Settings</param>
        void GetGeneralSetting(out DDNSSettings ddnsSettings);
   
   
        /// <summary>
        /// Sets the IPv4 address of the System Defense Packet filtering engine to dynamic (DHCP) or static mode
        /// </summary>
        /// <param name="staticIPSetting">IPv4Settings structure contains the Static IP Settings for SD Packet Filtering</param>
        /// <param name="sharedWithHost">bool if true it means that the static IP of the SD is shared with host else it is dedicated</param>
        /// <remarks>
        /// Setting this property enables/disables and resets all SD policies installed on the SD packet filter.
        /// If not IPV4 setting is supplied then default value of IPV4Settings is taken.
        /// </remarks>
        void SetIPv4Mode(IPv4Settings staticIPSetting, bool sharedWithHost);


        /// <summary>
        /// Sets the IPv4 address of the System Defense Packet filtering engine to dynamic (DHCP) or static mode
        /// </summary>
        /// <param name="staticIPSetting"> IPv4Settings structure contains the Static IP Settings for SD Packet Filtering </param>
        void SetIPv4Mode(IPv4Settings staticIPSetting);

        
        /// <summary>
        /// Sets the IPv4 address of the System Defense Packet filtering engine to dynamic DHCP or static sync(with OS) mode
        /// </summary>
        /// <param name="mode"> IPv4Settings Mode</param>
        void SetIPv4Mode(IPv4ConfigMode mode);
       
        /// <summary>
        /// Gets the IPv4 settings of the System Defense engine
        /// </summary>
        IPv4Settings GetIPv4Settings();
        
        /// <summary>
        /// Gets the IPv4 setting of the passed NetworkInterface
        /// </summary>
        /// <param name="networkInerface">networkInerface</param>
        /// <returns> IPv4 setting of passed NetworkInterface </returns>
        IPv4Settings GetIPv4Settings(NetworkInterface networkInerface);

        /// <summary>
        /// Gets the Network Interface setting of the passed NetworkInterface
        /// </summary>
        /// <param name="networkInerface">NetworkInterface</param>
        /// <returns> Network Interface setting of passed NetworkInterface </returns>
        NetworkInterfaceSettings GetNetworkInterfaceSettings(NetworkInterface networkInerface);

        /// <summary>
        /// Set the IPv6 state of the system
        /// </summary>
        /// <param name="networkInterface"> Network Interface to be configured</param>
        /// <param name="enable">true if IPv6 is to be enabled else false</param>
        void SetIPv6State(NetworkInterface networkInterface, bool enable);

        /// <summary>
        /// Gets the IPv6 state of the passed NetworkInterface
        /// </summary>
        /// <param name="networkInterface">network Interface</param>
        /// <returns> IPv6 state (enabled or disabled) of passed Network Interface</returns>
        bool GetIPv6State(NetworkInterface networkInterface);


        /// <summary>
        /// Sets the IPv6 Settings for Wired network interface
        /// </summary>
        /// <param name="wiredIPv6Setting"> network interface settings</param>
        void SetWiredIPv6Setting(WiredIPv6Settings wiredIPv6Setting);

        
        /// <summary>
        /// Gets the IPv6 setting of wired network interface
        /// </summary>
        /// <returns> wired network interface setting such as prefix , prefix length etc</returns>
        WiredIPv6Settings GetWiredIPv6Setting();

        
        /// <summary>
        /// Sets the IPv6 Settings for wirless network interface
        /// </summary>
        /// <param name="wirelessIPv6Setting"> network interface settings</param>
        void SetWirelessIPv6Setting(WirelessIPv6Settings wirelessIPv6Setting);
        
        /// <summary>
        /// Gets the IPv6 setting of wireless network interface
        /// </summary>
        /// <returns> wireless network interface setting such as prefix , prefix length etc</returns>
        WirelessIPv6Settings GetWirelessIPv6Setting();

        /// <summary>
        /// Disables the Network setting
        /// </summary>
        void DisableNetwork();
    }
}
