namespace Intel.Manageability
{
    /// <summary>
    /// Top level manageability operations on a single Intel AMT device.
    /// </summary>
    public interface IAMTInstance
    {
        HLAPI.Interface.IConfig Config { get; }

        AlarmClock.IAlarmClock AlarmClock { get; }

        AgentPresence.IAgentPresence AgentPresence { get; }

        Events.IEvents Events { get; }

        PowerPackages.IPowerPackages PowerPackages { get; }

        TimeSynchronization.ITimeSynchronization TimeSynchronization { get; }

        BootControl.IBootControl BootControl { get; }
    }
}
