namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// Ordered from the most detailed to the most severe: a log writes the lines at and above its
    /// own level.
    /// </summary>
    public enum LoggingLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
