namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// State of an agent's watchdog in the firmware; one bit per state.
    /// </summary>
    public enum WatchdogState
    {
        NotStarted = 0x1,
        Stopped = 0x2,
        Running = 0x4,
        Expired = 0x8,
        Suspended = 0x10
    }
}
