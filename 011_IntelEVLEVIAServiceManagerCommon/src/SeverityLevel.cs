namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum SeverityLevel
    {
        None,
        Normal,
        Warning,
        Error
    }
}
