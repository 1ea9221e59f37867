namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum SendMailFrequency
    {
        None,
        Immediately,
        OnceAday
    }
}
