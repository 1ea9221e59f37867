namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum SendMailFrequency
    {
        None,
        Immediately,
        OnceAday,

        // Names that callers of other versions use for the values above
        Never = None,
        ImmediateSent = Immediately,
        PendingDaily = OnceAday
    }
}
