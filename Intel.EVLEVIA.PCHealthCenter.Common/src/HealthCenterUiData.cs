/*
 * XML-serialized holder of task items read from HealthCenterTaskData elements; the constructor
 * creates an empty list, so HealthCenterTasks is never null on a new instance and deserialization
 * fills it through the getter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    [XmlRoot("HealthCenterUiData")]
    public class HealthCenterUiData : XmlFile<HealthCenterUiData>
    {
        private List<HealthCenterConfigurationItem> _healthCenterTasks;
        [XmlElement("HealthCenterTaskData")]
        public List<HealthCenterConfigurationItem> HealthCenterTasks
        {
            get { return _healthCenterTasks; }
        }

        public HealthCenterUiData()
        {
            _healthCenterTasks = new List<HealthCenterConfigurationItem>();
        }
    }
}
