namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// General network settings of the device.
    /// </summary>
    public struct NetworkSettings
    {
        public bool NetworkInterfaceEnabled { get; set; }

        public bool PingResponseEnabled { get; set; }

        public bool RmcpPingResponseEnabled { get; set; }

        public bool WsmanOnlyMode { get; set; }
    }
}
