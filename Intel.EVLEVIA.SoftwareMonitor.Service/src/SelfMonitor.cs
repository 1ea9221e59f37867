namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    /// <summary>
    /// Has no members and is not referenced by any other class.
    /// </summary>
    class SelfMonitor
    {
    }
}
