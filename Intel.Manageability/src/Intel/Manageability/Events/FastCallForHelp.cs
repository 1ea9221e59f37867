namespace Intel.Manageability.Events
{
    /// <summary>
    /// Which interfaces may start a user initiated (fast call for help) connection; the values
    /// are the firmware's requested states for its user initiated connection service.
    /// </summary>
    public enum FastCallForHelp : ushort
    {
    }
}
