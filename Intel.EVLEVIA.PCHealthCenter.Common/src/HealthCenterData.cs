/*
 * Holds per-task data and a list of severity-state entries. Both lists are created empty in the
 * constructor and exposed without setters, so callers change their contents instead of replacing
 * them. The MEF Shared policy gives one instance per container.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HealthCenterData
    {
        private List<TaskData> _tasksData;
        private List<DataItem> _severityStateBookkeeper;

        public List<TaskData> TasksData
        {
            get { return _tasksData; }
        }

        public TaskStatus ConfigurationStatus { get; set; }

        [XmlElement("SeverityStateBookkeeper")]
        public List<DataItem> SeverityStateBookkeeper
        {
            get { return _severityStateBookkeeper; }
        }

        public HealthCenterData()
        {
            _tasksData = new List<TaskData>();
            _severityStateBookkeeper = new List<DataItem>();
        }
    }
}
