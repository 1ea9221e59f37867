using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Represents EnergySaver data
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [XmlRoot(Namespace = "urn:evlevia:energySaver")]
    public class EnergySaverData
    {
        private readonly List<EnergySaverDataItem> _tasksData;

        /// <summary>
        /// List of all tasks
        /// </summary>
        public List<EnergySaverDataItem> TasksData
        {
            get { return _tasksData; }
        }

        /// <summary>
        /// Configuration status
        /// </summary>
        public ConfigurationStatus ConfigurationStatus { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public EnergySaverData()
        {
            _tasksData = new List<EnergySaverDataItem>();;
        }
    }
}
