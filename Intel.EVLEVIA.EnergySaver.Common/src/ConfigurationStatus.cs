namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Whether the Energy Saver schedule is configured. The service resets it to NotSet on
    /// unconfigure, which the clients read as NotConfigured.
    /// </summary>
    public enum ConfigurationStatus
    {
        NotConfigured = 0,
        NotSet = NotConfigured,
        Configured = 1
    }
}
