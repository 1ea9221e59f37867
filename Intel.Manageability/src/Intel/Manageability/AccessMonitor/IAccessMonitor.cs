namespace Intel.Manageability.AccessMonitor
{
    /// <summary>
    /// Access monitor (audit log) of an Intel AMT device.
    /// </summary>
    public interface IAccessMonitor
    {
    }
}
