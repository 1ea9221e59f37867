/*
 * Client of the service's EVLEVIA_ServiceSoftware WMI class (root\SynoLor): the software that the
 * service pieces (Backup and Recover) store for monitoring.
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.SoftwareMonitor.Common.WMI
{
    /// <summary>
    /// Read-only wrapper over one instance of the EVLEVIA_ServiceSoftware class; every property
    /// reads its value through the base indexer, and none of them can be set here.
    /// </summary>
    public class ServiceSoftware : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_ServiceSoftware";

        public ServiceSoftware(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public string ApplicationName
        {
            get { return (string)this["ApplicationName"]; }
        }

        public string[] ExecutableName
        {
            // The direct cast throws InvalidCastException when the stored value is not a string
            // array, while a null value passes through as null.
            get { return (string[])this["ExecutableName"]; }
        }

        public string Guid
        {
            get { return (string)this["Guid"]; }
        }

        public int Type
        {
            // Convert.ToInt32 turns a null value into 0 instead of throwing, so a missing Type
            // reads as 0.
            get { return Convert.ToInt32(this["Type"]); }
        }

        public static ServiceSoftwareCollection GetInstances()
        {
            return new ServiceSoftwareCollection(GetInstances(null, CreatedClassName, null));
        }

        public class ServiceSoftwareCollection : WmiClassCollection<ServiceSoftware>
        {
            /// <summary>
            /// The factory lambda wraps each object of the collection as a ServiceSoftware.
            /// </summary>
            public ServiceSoftwareCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new ServiceSoftware(obj))
            {
            }
        }
    }
}
