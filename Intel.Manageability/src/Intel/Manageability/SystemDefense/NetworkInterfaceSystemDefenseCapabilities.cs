namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// untagged, network interface system defense capabilities
    /// </summary>
    public partial class NetworkInterfaceSystemDefenseCapabilities
    {
        /// <summary>
        /// Internal constructor; the counts are filled in by the library and are read-only to
        /// callers.
        /// </summary>
        internal NetworkInterfaceSystemDefenseCapabilities()
        { }
        /// <summary>
        /// maximum ipv4 tx policy filters
        /// </summary>
        public ushort IPv4MaxTxFilters { get; internal set; }
        /// <summary>
        /// maximum ipv4 tx counters
        /// </summary>
        public ushort IPv4MaxTxCounters { get; internal set; }
        /// <summary>
        /// maximum ipv4 rx policy filters
        /// </summary>
        public ushort IPv4MaxRxFilters { get; internal set; }
        /// <summary>
        /// maximum ipv4 rx counters
        /// </summary>
        public ushort IPv4MaxRxCounters { get; internal set; }
        /// <summary>
        /// Does the NIC support anti-spoofing in ipv4 pakcet?
        /// </summary>
        public bool IPv4AntiSpoofingCapable { get; internal set; }
        /// <summary>
        /// maximum ipv6 tx policy filters
        /// </summary>
        public ushort IPv6MaxTxFilters { get; internal set; }
        /// <summary>
        /// maximum ipv6 tx counters
        /// </summary>
        public ushort IPv6MaxTxCounters { get; internal set; }
        /// <summary>
        /// maximum ipv6 rx policy filters
        /// </summary>
        public ushort IPv6MaxRxFilters { get; internal set; }
        /// <summary>
        /// maximum ipv6 rx counters
        /// </summary>
        public ushort IPv6MaxRxCounters { get; internal set; }
        /// <summary>
        /// Does the NIC support anti-spoofing in ipv6 pakcet?
        /// </summary>
        public bool IPv6AntiSpoofingCapable { get; internal set; }
        /// <summary>
        /// Ratio between the maximum number of IPv6 and IPv4 of policy filters and counters
        /// For NICs that share policy filters and counters between IPv6 and IPv4 policies.
        /// </summary>
        public ushort IPv6ToIPv4Ratio { get; internal set; }
    }
}
