/*
 * Carries one software entry reported by the service, shaped for XmlSerializer: each property maps
 * to a named element, and the ShouldSerialize methods drop IsIntelApp when it is false and PID
 * when it is -1. GetSwMonitorData builds these from WMI instances.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    /// <summary>
    /// Represents the software data computed by the Software module
    /// </summary>
    public class SoftwareData
    {
        #region Public Methods
        /// <summary>
        /// Reading soft.ExecutableName creates the source's list if it was null, so the copy never
        /// gets a null there; both lists are assigned by reference, so the copy and the source
        /// share them.
        /// </summary>
        public SoftwareData(SoftwareData soft)
        {
            ApplicationName = soft.ApplicationName;
            ExecutableName = soft.ExecutableName;
            ExecutableType = soft.ExecutableType;
            FileCertInfoObject = soft.FileCertInfoObject;
            Guid = soft.Guid;
            Ignore = soft.Ignore;
            InstallationRegistryKey = soft.InstallationRegistryKey;
            InstallationRegistryValue = soft.InstallationRegistryValue;
            IsIntelApp = soft.IsIntelApp;
            Pid = soft.Pid;
        }

        /// <summary>
        /// Pid starts at -1 so ShouldSerializePid omits PID until a real value is set.
        /// </summary>
        public SoftwareData()
        {
            IsIntelApp = false;
            Pid = -1;
        }
        #endregion

        #region Public Properties
        [XmlElement("ExecutableName")]
        public List<string> ExecutableName
        {
            // Creates the list on first read, so the getter never returns null and callers can Add
            // to it directly, as the collection initializer in GetSwMonitorData does.
            get 
            {
                if (_executableName == null)
                {
                    _executableName = new List<string>();
                }
                return _executableName;
            }
            set
            {
                _executableName = value;
            }
        }

        [XmlElement("GUID")]
        public Guid Guid { get; set; }

        [XmlElement("ExecutableType")]
        public SoftwareType ExecutableType { get; set; }

        [XmlElement("ApplicationName")]
        public string ApplicationName { get; set; }

        [XmlElement("InstallationRegistryKey")]
        public string InstallationRegistryKey { get; set; }

        [XmlElement("InstallationRegistryValue")]
        public List<string> InstallationRegistryValue { get; set; }

        [XmlElement("Ignore")]
        public bool Ignore { get; set; }

        [XmlElement("PID")]
        public int Pid { get; set; }

        [XmlElement("FileCertInfoObject")]
        public FileCertInfo FileCertInfoObject { get; set; }

        [XmlElement("IsIntelApp")]
        public bool IsIntelApp { get; set; }

        public bool ShouldSerializeIsIntelApp()
        {
            return IsIntelApp;
        }

        /// <summary>
        /// Follows XmlSerializer's ShouldSerialize convention: a Pid of 0 or 4242 is written, while
        /// -1 is left out.
        /// </summary>
        public bool ShouldSerializePid()
        {
            return Pid == -1 ? false : true;
        }

        public bool IsResellerTask { get; set; }
        #endregion

        #region Private members

        private List<string> _executableName;
        #endregion
    }
}
