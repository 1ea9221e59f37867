namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum TaskFrequency
    {
        None,
        Daily,
        Weekly,
        Monthly,
        LastDayOfTheMonth
    }
}
