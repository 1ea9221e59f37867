namespace HLAPI.Services
{
    /// <summary>
    /// The AlertingElementFormat values of a CIM alert indication: how the alerting element is named.
    /// </summary>
    public enum AlertingElementFormats
    {
        Unknown = 0,
        Other = 1,
        CIMObjectPath = 2
    }
}
