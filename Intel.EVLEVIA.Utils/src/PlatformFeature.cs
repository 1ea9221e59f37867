namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// Optional parts of the product; the "PlatformFeatures" setting lists those the platform has.
    /// </summary>
    public enum PlatformFeature
    {
        EnergySaver,
        IntelEnergyChecker,
        SystemDefenseFirmware,
        PlatformAdminVcm,
        UseConnectedStandbyInterfaceAPIs,
        Nva,
        Language
    }
}
