/*
 * Serializable snapshot of software monitor settings: a configured flag, a timeout, two lists of
 * SoftwareData, file history and log-read markers and a version string, each written as an XML
 * element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    public class SoftwareMonitorData
    {
        /// <summary>
        /// Timeout defaults to 30, and both lists are created here because their properties have no
        /// setter; XmlSerializer fills such get-only lists by adding to the existing instance.
        /// </summary>
        public SoftwareMonitorData()
        {
            Timeout = 30;
            _softwaresSavedInTheService = new List<SoftwareData>();
            _softwareData = new List<SoftwareData>();
        }

        [XmlElement("Configured")]
        public bool Configured { get; set; }

        [XmlElement("Timeout")]
        public ushort Timeout { get; set; }
        
        [XmlElement("SoftwareData")]
        public List<SoftwareData> SoftwareData
        {
            get { return _softwareData; } 
        }

        [XmlElement("SoftwaresSavedInTheService")]
        public List<SoftwareData> SoftwaresSavedInTheService
        {
            get { return _softwaresSavedInTheService; }
        }

        [XmlElement("FileHistoryConfigured")]
        public bool FileHistoryConfigured { get; set; }

        [XmlElement("LastTimeLogWasRead")] 
        public DateTime LastTimeLogWasRead { get; set; }

        [XmlElement("CurrentVersion")] 
        public string CurrentVersion { get; set; }

        public bool UserConfiguredSoftwareMonitor { get; set; }
        private List<SoftwareData> _softwareData;

        private List<SoftwareData> _softwaresSavedInTheService;
    }
}
