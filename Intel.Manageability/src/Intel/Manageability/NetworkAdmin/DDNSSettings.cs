namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// Dynamic DNS settings of the device.
    /// </summary>
    public struct DDNSSettings
    {
        public bool DDNSUpdateEnabled { get; set; }
    }
}
