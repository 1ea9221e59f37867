namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// Capabilities that are firmware specific but depends on a network interface.
    /// </summary>
    public partial class NetworkInterfaceSystemDefenseCapabilities
    {
        #region Implementation Members

        /// <summary>
        /// Indicates whether SD Capabilities exist
        /// </summary>
        public bool DoesSDCapabilitiesExist { get; private set; }

        /// <summary>
        /// Gets the network interface the capabilities refer to.
        /// </summary>
        public NetworkInterface NetworkIfc { get; private set; }

        /// <summary>
        /// Gets the firmware type (Manageability, hidden OS type INTEL_LAF).
        /// </summary>
        public FirmwareType TargetFirmware { get; private set; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// Is full implementation supported or partial
        /// </summary>
        public bool FullImplementation { get; private set; }

        /// <summary>
        /// Is JOIN IGMP is supported
        /// </summary>
        public bool JoinIGMPSendSupported { get; private set; }

        /// <summary>
        /// Is the implementation of the ping/pong responder supported and local
        /// </summary>
        public bool PingResponseSupported { get; private set; }

        /// <summary>
        /// Is IPv6 Filtering feature supported?
        /// </summary>
        public bool IsIPv6Supported { get; private set; }

        #endregion

        /// <summary>
        /// Internal, so only this assembly creates these objects. After construction every property
        /// is read-only to callers.
        /// </summary>
        internal NetworkInterfaceSystemDefenseCapabilities(
            bool fDoesCapabilitiesExist,
            NetworkInterface networkIfc,
            FirmwareType targerFirmware,
            string firmwareVersion,
            bool fFullImplementation,
            bool fJoinIGMPSendSupported,
            bool fPingResponseSupported,
            bool fIsIPv6Supported)
        {
            DoesSDCapabilitiesExist = fDoesCapabilitiesExist;
            NetworkIfc = networkIfc;
            TargetFirmware = targerFirmware;
            FirmwareVersion = firmwareVersion;
            FullImplementation = fFullImplementation;
            JoinIGMPSendSupported = fJoinIGMPSendSupported;
            PingResponseSupported = fPingResponseSupported;
            IsIPv6Supported = fIsIPv6Supported;
        }
    }
}
