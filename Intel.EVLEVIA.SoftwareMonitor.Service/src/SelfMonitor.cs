namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    /// <summary>
    /// Has no members and is not referenced by the other classes shown.
    /// </summary>
    class SelfMonitor
    {
    }
}
