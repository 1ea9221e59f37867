namespace HLAPI.Services
{
    /// <summary>
    /// The AlertType values of a CIM alert indication.
    /// </summary>
    public enum AlertTypes
    {
        Unknown = 0,
        Other = 1,
        CommunicationsAlert = 2,
        QualityOfServiceAlert = 3,
        ProcessingError = 4,
        DeviceAlert = 5,
        EnvironmentalAlert = 6,
        ModelChange = 7,
        SecurityAlert = 8
    }
}
