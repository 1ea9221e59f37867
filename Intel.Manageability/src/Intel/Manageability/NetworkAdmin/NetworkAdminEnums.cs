namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// Represents IPV4 configuration modes
    /// </summary>
    public enum IPv4ConfigMode
    {
        /// <summary>
        /// Dynamic or DHCP mode with ip address shared with Host OS
        /// </summary>
        SharedDHCP,
        
        /// <summary>
        /// Synchronized with Host OS network setting
        /// </summary>
        SyncedWithHost,
        
        /// <summary>
        /// Static IP defined in StaticIpSetting structure
        /// </summary>
        DedicatedStatic,
        
        /// <summary>
        /// Static IP defined in System Defense Agent
        /// </summary>
        SharedStatic,
        
        /// <summary>
        /// Static IPV4 Sync mode
        /// </summary>
        SyncedStatic,
        
        /// <summary>
        /// DHCP IPV4 Sync mode
        /// </summary>
        SyncedDHCP
    }


    /// <summary>
    /// Represents the network interface type.
    /// </summary>
    public enum NetworkInterface
    {
        /// <summary>
        /// Wired interface
        /// </summary>
        Wired,

        /// <summary>
        /// Wireless interface
        /// </summary>
        Wireless
    }


    public enum NetworkState
    {
        Disabled,
        Enabled,
        Reserved
    }

    /// <summary>
    /// Represents the IPV6 state
    /// </summary>
    public enum IPv6State
    {
        /// <summary>
        /// Duplication address detection is in process
        /// </summary>
        DADInProcess,

        /// <summary>
        /// IPv6 is valid
        /// </summary>
        Valid,

        /// <summary>
        /// IPv6 is deprecated
        /// </summary>
        Deprecated,

        /// <summary>
        /// IPv6 is preferred and deprecated
        /// </summary>
        PreferredAndDeprecated,

        /// <summary>
        /// IPv6 valid lifetime expired
        /// </summary>
        ValidLifetimeExpired,

        /// <summary>
        /// IPv6 interface ID collision
        /// </summary>
        InerfaceIDCollision,

        /// <summary>
        /// IPv6 is not owned locally
        /// </summary>
        NotOwnedLocally
    };

    /// <summary>
    /// Represents the IPV6 type
    /// </summary>
    public enum IPv6Type
    {
        /// <summary>
        /// Link local
        /// </summary>
        LocalLink,

        /// <summary>
        /// Router advertized IPv6
        /// </summary>
        RouterAdvertised,

        /// <summary>
        /// IPv6 by DHCPv6 server
        /// </summary>
        DHCPv6Server,

        /// <summary>
        /// Use configured IPv6
        /// </summary>
        UserConfigured,

        /// <summary>
        /// Not owned locally
        /// </summary>
        NotOwnedLocally
    };
    /// <summary>
    /// Represent the interface ID types
    /// </summary>
    public enum InterfaceIDType
    {
        /// <summary>
        /// Randomized
        /// </summary>
        Randomized,

        /// <summary>
        /// Intel defined MAC-based
        /// </summary>
        IntelMACBased,

        /// <summary>
        /// User defined
        /// </summary>
        Manual,

        /// <summary>
        /// Reserved
        /// </summary>
        Reserved,
    };

    /// <summary>
    /// Represents the IP versions
    /// </summary>
    public enum IPVersion
    {
        /// <summary>
        /// IPV4 related
        /// </summary>
        IPV4,

        /// <summary>
        /// IPV6 related
        /// </summary>
        IPV6
        
    };

    /// <summary>
    /// Represents all the options for the link policy
    /// </summary>    
    public enum LinkPolicy
    {
        S0_AC = 1,
        Sx_AC = 14,
        S0_DC = 16,
        Sx_DC = 224
    }
}
