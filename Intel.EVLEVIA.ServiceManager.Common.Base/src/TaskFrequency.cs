namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum TaskFrequency
    {
        None,
        Daily,
        Weekly,
        Monthly,
        LastDayOfTheMonth,
        Once,
        Immediate,
        EveryTwoWeeks,
        OnSystemInstallRepairAndEveryMonth,

        // Names that callers of other versions use for the values above
        Never = None,
        Off = None,
        NoSchedule = None,
        Lastday = LastDayOfTheMonth
    }
}
