/*
 * Client of the service's EVLEVIA_HealthCenter WMI class (root\SynoLor): the configuration status of
 * the PC health tasks, scheduling a task and repairing the settings. Each method returns the
 * service's status code (ReturnValue).
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.PCHealthCenter.Common.WMI
{
    /// <summary>
    /// Every member goes through the shared StaticScope and the class name below; only
    /// ConfigurationStatus reads an instance, and the rest are static calls on the WMI class.
    /// </summary>
    public class HealthCenter : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_HealthCenter";

        public HealthCenter(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// Static, so one value serves every call of this class on any thread; HealthCenterTasks
        /// keeps a separate one, so each class's scope is set on its own.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        public int ConfigurationStatus
        {
            // The service fills this from its stored TaskStatus flags; Convert.ToInt32 turns a
            // null value into 0.
            get { return Convert.ToInt32(this["ConfigurationStatus"]); }
        }

        #region Methods

        public static int IsTaskEnabled(string name, int taskType, out bool isEnabled)
        {
            var outParams = Invoke("IsTaskEnabled", "name", name, "taskType", taskType);
            // Read before the status code is taken, so isEnabled is assigned even when the call
            // reports a failure; a null value reads as false.
            isEnabled = Convert.ToBoolean(outParams["isEnabled"]);
            return ReturnValue(outParams);
        }

        public static int RepairHealthCenterSettings()
        {
            return ReturnValue(Invoke("RepairHealthCenterSettings"));
        }

        public static int ScheduleTask(int dayOfWeek, string executionCommand, string executionCommandArguments, string guid, string name, char[] servicePassword, int taskFrequency, int taskType, int timeMinutes, int timeHours)
        {
            // Ten name-value pairs, each name matching a parameter of the provider's ScheduleTask,
            // which builds the time of day as TimeSpan(timeHours, timeMinutes, 0), so 1 and 90
            // give 02:30.
            return ReturnValue(Invoke("ScheduleTask", "dayOfWeek", dayOfWeek, "executionCommand", executionCommand,
                "executionCommandArguments", executionCommandArguments, "guid", guid, "name", name, "servicePassword", servicePassword,
                "taskFrequency", taskFrequency, "taskType", taskType, "timeMinutes", timeMinutes, "timeHours", timeHours));
        }

        #endregion

        public static HealthCenterCollection GetInstances()
        {
            return new HealthCenterCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        /// <summary>
        /// nameValuePairs alternates names and values, so IsTaskEnabled passes four items, two
        /// pairs.
        /// </summary>
        private static ManagementBaseObject Invoke(string methodName, params object[] nameValuePairs)
        {
            return InvokeStaticMethod(StaticScope, CreatedClassName, methodName, nameValuePairs);
        }

        public class HealthCenterCollection : WmiClassCollection<HealthCenter>
        {
            public HealthCenterCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new HealthCenter(obj))
            {
            }
        }
    }
}
