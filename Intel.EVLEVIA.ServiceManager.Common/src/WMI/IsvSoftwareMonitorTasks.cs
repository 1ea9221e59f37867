/*
 * Client of the service's EVLEVIA_IsvSoftwareMonitorTasks WMI class (root\SynoLor): the programs
 * that third-party applications registered for monitoring.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Read-only view of one EVLEVIA_IsvSoftwareMonitorTasks instance; each property reads the
    /// wrapped WMI object by name on every access, so no values are cached.
    /// </summary>
    public class IsvSoftwareMonitorTasks : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_IsvSoftwareMonitorTasks";

        public IsvSoftwareMonitorTasks(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        public string ApplicationName
        {
            get { return (string)this["ApplicationName"]; }
        }

        public string ExecutableName
        {
            get { return (string)this["ExecutableName"]; }
        }

        public string Guid
        {
            get { return (string)this["Guid"]; }
        }

        public int Type
        {
            // Convert.ToInt32 turns an unset (null) property into 0.
            get { return Convert.ToInt32(this["Type"]); }
        }

        public static IsvSoftwareMonitorTasksCollection GetInstances()
        {
            // A null condition selects every instance of the class, and the query runs when the
            // returned collection is first read.
            return new IsvSoftwareMonitorTasksCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public class IsvSoftwareMonitorTasksCollection : WmiClassCollection<IsvSoftwareMonitorTasks>
        {
            /// <summary>
            /// Each enumerated WMI object is wrapped in a new IsvSoftwareMonitorTasks.
            /// </summary>
            public IsvSoftwareMonitorTasksCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new IsvSoftwareMonitorTasks(obj))
            {
            }
        }
    }
}
