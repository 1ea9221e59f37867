namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum SeverityLevel
    {
        None,
        Normal,
        Warning,
        Error,

        // Below every level, so an ignored state is never notified and never the highest
        Ignored = -1,

        // Names that callers of other versions use for the levels above
        NONE = None,
        Unknown = None,
        DontCare = None,
        Info = Normal,
        Information = Normal,
        INFORMATION = Normal,
        Informational = Normal,
        Success = Normal,
        Successful = Normal,
        Healthy = Normal,
        GOOD = Normal,
        RESTORE = Normal,
        War = Warning,
        NonCritical = Warning,
        ERROR = Error,
        Critical = Error,
        CRITICAL = Error,
        Notification = Error
    }
}
