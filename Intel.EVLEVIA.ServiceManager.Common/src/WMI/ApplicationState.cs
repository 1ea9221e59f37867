/*
 * Client of the service's EVLEVIA_ApplicationState WMI class (root\SynoLor): the severity of each
 * application.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Read-only wrapper for one EVLEVIA_ApplicationState instance, with the instance query as its
    /// only static call.
    /// </summary>
    public class ApplicationState : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_ApplicationState";

        public ApplicationState(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        public string ApplicationId
        {
            // A direct cast: null stays null, and a value that is not a string throws
            // InvalidCastException.
            get { return (string)this["ApplicationId"]; }
        }

        public int ApplicationSeverityLevel
        {
            // Convert.ToInt32 gives 0 for null, so a missing level reads the same as a stored 0.
            get { return Convert.ToInt32(this["ApplicationSeverityLevel"]); }
        }

        public static ApplicationStateCollection GetInstances()
        {
            // Callers cannot filter here, unlike AppMailSettings.GetInstances.
            return new ApplicationStateCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public class ApplicationStateCollection : WmiClassCollection<ApplicationState>
        {
            public ApplicationStateCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new ApplicationState(obj))
            {
            }
        }
    }
}
