using System;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Update data stored in serviceManager XML configuration file.
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class UpdateData
    {
        /// <summary>
        /// Date and time LastCheckForUpdate was performed in string format.
        /// </summary>
        [XmlElement("LastCheckForUpdate")]
        public string LastCheckForUpdate { get; set; }

        /// <summary>
        /// Has a update available.  Defaults to false.
        /// </summary>
        [XmlElement("UpdateAvailable")]
        public bool UpdateAvailable { get; set; }

        /// <summary>
        /// This indicates whether automatic check for update once a day is enabled (Done by the use of License Agreement message)
        /// </summary>
        [XmlElement("AutoUpdateEnableByAcceptingLicense")]
        public bool AutoUpdateEnableByAcceptingLicense { get; set; }

        /// <summary>
        /// Constructor.  Sets LastCheckForUpdate = MinDateTime, UpdateAvailable = false, AutoUpdateEnableByAcceptingLicense = false
        /// </summary>
        public UpdateData()
        {
            DateTime dtMin = DateTime.MinValue;
            // required for serialization
            LastCheckForUpdate = dtMin.ToString(System.Globalization.CultureInfo.InvariantCulture);
            UpdateAvailable = false;
            AutoUpdateEnableByAcceptingLicense = false;
        }
    }
}
