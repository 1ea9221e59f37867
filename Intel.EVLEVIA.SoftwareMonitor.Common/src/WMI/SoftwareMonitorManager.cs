/*
 * Client of the service's EVLEVIA_SoftwareMonitorManager WMI class (root\SynoLor): whether the
 * user has configured the Software Monitor.
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.SoftwareMonitor.Common.WMI
{
    /// <summary>
    /// Read-only wrapper over one instance of the EVLEVIA_SoftwareMonitorManager class, exposing a
    /// single flag through the base indexer.
    /// </summary>
    public class SoftwareMonitorManager : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_SoftwareMonitorManager";

        public SoftwareMonitorManager(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public bool UserConfiguredSoftwareMonitor
        {
            // Convert.ToBoolean maps null to false, so an instance without this value reads as not
            // configured.
            get { return Convert.ToBoolean(this["UserConfiguredSoftwareMonitor"]); }
        }

        public static SoftwareMonitorManagerCollection GetInstances()
        {
            // Same query shape as ServiceSoftware.GetInstances, differing only in the class name
            // passed.
            return new SoftwareMonitorManagerCollection(GetInstances(null, CreatedClassName, null));
        }

        public class SoftwareMonitorManagerCollection : WmiClassCollection<SoftwareMonitorManager>
        {
            /// <summary>
            /// The factory lambda wraps each object of the collection as a SoftwareMonitorManager.
            /// </summary>
            public SoftwareMonitorManagerCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new SoftwareMonitorManager(obj))
            {
            }
        }
    }
}
