using System;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Windows power management data.
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    [XmlRoot(Namespace = "urn:evlevia:ServiceManager")]
    public class WindowsPowerManagementData
    {
        /// <summary>
        /// Power scheme settings
        /// </summary>
        [XmlElement("PowerSchemeSettings")]
        public PowerSchemeSettings PowerSchemeSettings { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public WindowsPowerManagementData()
        {
            PowerSchemeSettings = null;
        }
    }

    /// <summary>
    /// Settings of a power scheme.
    /// </summary>
    public class PowerSchemeSettings
    {
        /// <summary>
        /// Power scheme id
        /// </summary>
        public Guid SchemeGuid { get; set; }

        /// <summary>
        /// Sleep timeout when on AC power
        /// </summary>
        public ulong SleepAfterOnAC { get; set; }

        /// <summary>
        /// Sleep timeout when on battery
        /// </summary>
        public ulong SleepAfterOnDC { get; set; }
    }
}
