using System.ComponentModel;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// Event filters of the firmware; the description is the filter collection's InstanceID.
    /// </summary>
    public enum FilterName
    {
        [Description("Intel(r) AMT:All")]
        All,
        [Description("Intel(r) AMT:AlertIndication")]
        AlertIndications
    }
}
