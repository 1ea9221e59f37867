/*
 * Holds a per-application list of priority and default-monitoring entries that is read from an XML
 * file under the application data directory. Load keeps a single instance in a static field and
 * hands it back on every later call. The list getter sorts the entries in place each time it is
 * read.
 */
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    [XmlRoot("SoftwareMonitorOrderAndDefaultData")]
    public class SoftwareMonitorOrderAndDefaultData : XmlFile<SoftwareMonitorOrderAndDefaultData>
    {
        protected static string OrderAndDefaultToMonitorFileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.OrderAndDefaultToMonitorXml);
        private static SoftwareMonitorOrderAndDefaultData _softwareMonitorOrderAndDefaultData = null;

        private readonly List<SoftwarePriorityAndDefaultToMonitor> _softwarePriorityAndDefaultToMonitor;

        public SoftwareMonitorOrderAndDefaultData()
        {
            this._softwarePriorityAndDefaultToMonitor = new List<SoftwarePriorityAndDefaultToMonitor>();
        }

        public static SoftwareMonitorOrderAndDefaultData Load()
        {
            if (_softwareMonitorOrderAndDefaultData == null)
            {
                try
                {
                    _softwareMonitorOrderAndDefaultData = Load(OrderAndDefaultToMonitorFileName, XmlFileSecurity.None);
                }
                catch
                {
                    // Any read error, including a missing file, yields an empty instance instead
                    // of an exception. Because the field is now non-null, the file is not read
                    // again.
                    _softwareMonitorOrderAndDefaultData = new SoftwareMonitorOrderAndDefaultData();
                }
            }

            return _softwareMonitorOrderAndDefaultData;
        }

        [XmlElement("SoftwarePriorityAndDefaultToMonitor")]
        public List<SoftwarePriorityAndDefaultToMonitor> SoftwarePriorityAndDefaultToMonitor
        {
            get
            {
                // Sorting on each get means callers see ordered entries even after adding to the
                // returned list. The element type has to be comparable for List.Sort to work.
                _softwarePriorityAndDefaultToMonitor.Sort();
                return _softwarePriorityAndDefaultToMonitor;
            }
        }
    }

    public class SoftwarePriorityAndDefaultToMonitor : ApplicationPriority
    {

        public bool DefaultToMonitor { get; set; }
    }
}
