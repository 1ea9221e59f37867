using System;
using System.Diagnostics.CodeAnalysis;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// Network Interface
    /// </summary>
    [Flags]
    public enum NetworkInterface
    {
        /// <summary>
        /// Wired interface
        /// </summary>
        Wired = 0x1,

        /// <summary>
        /// Wireless interface
        /// </summary>
        Wireless = 0x2,      
        /// <summary>
        /// Interface that isbeen used to send data and hasn't been enabled or disabled correctly.
        /// </summary>
        Reserved = 0x4,
    }

    /// <summary>
    /// IP versions we support
    /// </summary>
    public enum IPVersion
    {
        /// <summary>
        /// The value equals the IP version number itself.
        /// </summary>
        IPv4 = 0x4,
        IPv6 = 0x6
    }

    /// <summary>
    /// IP Protocls supported by Firmware
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1700:DoNotNameEnumValuesReserved", MessageId = "CMP", Justification = "Don't use Win32 types for enum names " +
        "(and ICMP is already defined for another network engine)")]
    public enum IPProtocols
    {
        /// <summary>
        /// Values are IP protocol numbers. CMP is used because the name ICMP is already taken.
        /// </summary>
        CMP = 1,
        IGMP = 2,
        TCP = 6,
        PUP = 12,
        UDP = 17,
        IPV6 = 41,
    }

    /// <summary>
    /// TCP Flags given as bit fields
    /// </summary>
    [Flags]
    public enum TCPFlag
    {
        /// <summary>
        /// One bit per TCP flag, so flags combine with bitwise OR.
        /// </summary>
        None = 0x0,
        FIN = 0x1,
        SYN = 0x2,
        RST = 0x4,
        PUSH = 0x8,
        ACK = 0x10,
        URG = 0x20,
        ECNE = 0x40,
        CWR = 0x80,
        NS = 0x100,

        /// <summary>
        /// All nine bits set: 0x1FF.
        /// </summary>
        All = FIN | SYN | RST | PUSH | ACK | URG | ECNE | CWR | NS
    }

    /// <summary>
    /// TPC Flags as they appear in the TCP header packet (somewhere in Intel's documentation!)
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "Intel.Manageability.SystemDefense.IAMTHeaderTCPFlag.URG_", Justification = "Firmware related...")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intel.Manageability.SystemDefense.IAMTHeaderTCPFlag.CRW", Justification = "Firmware related...")]
    enum AMTTCPFlag
    {
        /// <summary>
        /// Bit positions, not masks. 1 shifted left by the value gives the matching TCPFlag, e.g.
        /// ACK 4 gives 0x10.
        /// </summary>
        FIN = 0,
        SYN = 1,
        RST = 2,
        PUSH = 3,
        ACK = 4,
        URG = 5,
        ECNE = 6,
        CWR = 7,	
        NS = 8
    }

    /// <summary>
    /// Filter types we have
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Pass the packet to host and keep statistics
        /// </summary>
        StatisticsAndPass = 0,

        /// <summary>
        /// Dropt he packet and keep statistics
        /// </summary>
        StatisticsAndDrop,

        /// <summary>
        /// REMARK!! NOT IMPLEMENTED! SHOULD NOT BE USED! Drop packets in excess of rate <see cref="Policy.FilterThreshold"/>.
        /// Implementing this type requires using CIM Token that is FW or OS independent and closing ports for socket library requests.
        /// </summary>
        RateLimit,

        /// <summary>
        /// Pass the packet to host without keeping statistics
        /// </summary>
        Pass,

        /// <summary>
        /// Drop packet without keeping statistics
        /// </summary>
        Drop,
    }

    /// <summary>
    /// Direction that a filter can apply
    /// </summary>
    public enum FilterDirection
    {
        /// <summary>
        /// This filter is applied to the outgoing traffic
        /// </summary>
        Outgoing = 0,

        /// <summary>
        /// This filter is applied to the incoming traffic
        /// </summary>
        Incoming,

        /// <summary>
        /// This filter is applied to both directions
        /// </summary>
        Both
    }

    /// <summary>
    /// IP Address type in AMT headers terminology.
    /// </summary>
    public enum HeaderIPAddress
    {
        /// <summary>
        /// Applies to packets leaves the host (sent to the wire)
        /// </summary>
        Source,

        /// <summary>
        /// Applies to packets entering the host from wire
        /// </summary>
        Destination,
    }

    /// <summary>
    /// Port Address type in AMT headers terminology.
    /// </summary>
    public enum HeaderPortAddresses
    {
        /// <summary>
        /// Applies to packets leaves the host (sent to the wire)
        /// </summary>
        Source,

        /// <summary>
        /// Applies to packets entering the host from wire
        /// </summary>
        Destination,

        /// <summary>
        /// Matches both source and destination ports.
        /// </summary>
        Both,
    }

    /// <summary>
    /// Anti SpoofingSupport in the firmware per interface
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Represents an option")]
    public enum AntiSpoofingSupport
    {
        /// <summary>
        /// No anti spoffing in this version...or unknown
        /// </summary>
        Off =0,
        /// <summary>
        /// Count and Event generation on match	
        /// </summary>
        EventOnMatch,

        /// <summary>
        /// Incoming packets that match the criteria are counted and also trapped
        /// </summary>
        Count,

        /// <summary>
        /// Count, One Time Event Generation on match
        /// </summary>
        CountingAndEventOnMatch,

        /// <summary>
        /// Count, Ongoing Event Generation on match
        /// </summary>
        OnWithoutCountingOrEventOnMatch
    }

    /// <summary>
    /// Reflects the source that enabled the filters 
    /// </summary>
    public enum EnablingSource
    {
        /// <summary>
        /// The source is System Defense, which means this policy is user defined.
        /// </summary>
        SystemDefense,

        /// <summary>
        /// The source is Agent Presence, which means this policy was defined by ASF capabilities
        /// of AMT.
        /// </summary>
        AgentPresence,

        /// <summary>
        /// Default System hardening policies IBV laid for the customer.
        /// </summary>
        DefaultSystemDefense,

        /// <summary>
        /// A Heuristic Policy that was enabled by OEM or TBA
        /// </summary>
        EnvironmentDetection,

        /// <summary>
        /// Internally used by core. DONT TOUCH PLEASE :-) 
        /// </summary>
        Heuristic,

        /// <summary>
        /// Internally Reserved by core. DONT TOUCH PLEASE :-) 
        /// </summary>
        Reserved,
    }

    /// <summary>
    /// Ether Types that appear on the ether type field. see [http://en.wikipedia.org/wiki/EtherType] 
    /// We use only JUST IPV6 and IPV4, the rest are for completeness.
    /// </summary>
    public enum EtherTypes
    {
        /// <summary>
        /// Standard EtherType field values; only IP and IPV6 are in use.
        /// </summary>
        ETH_TYPE_PUP = 0x0200,
        ETH_TYPE_IP = 0x0800,
        ETH_TYPE_ARP = 0x0806,
        ETH_TYPE_RARP = 0x8035,
        ETH_TYPE_8021Q = 0x8100,
        ETH_TYPE_IPV6 = 0x86DD,
    }
}
