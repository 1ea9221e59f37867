/*
 * Client of the service's EVLEVIA_HealthCenterTasks WMI class (root\SynoLor): one instance a PC
 * health task, with its schedule, its last and next run and its state (TaskStatus flags).
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.PCHealthCenter.Common.WMI
{
    /// <summary>
    /// Each property reads the late-bound object by a name that must match a probe of the
    /// provider's EVLEVIA_HealthCenterTasks; Convert turns a null value into 0 or false, and a
    /// string cast leaves null as null.
    /// </summary>
    public class HealthCenterTasks : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_HealthCenterTasks";

        public HealthCenterTasks(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// Separate from HealthCenter.StaticScope because each class keeps its own static;
        /// GetInstances queries through it.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        public int DayOfWeek
        {
            // System.DayOfWeek as a number, Sunday 0 to Saturday 6, so Wednesday reads as 3.
            get { return Convert.ToInt32(this["DayOfWeek"]); }
        }

        public string ExecutionCommand
        {
            get { return (string)this["ExecutionCommand"]; }
        }

        public string ExecutionCommandArguments
        {
            get { return (string)this["ExecutionCommandArguments"]; }
        }

        public string Guid
        {
            get { return (string)this["Guid"]; }
        }

        public bool Ignore
        {
            get { return Convert.ToBoolean(this["Ignore"]); }
        }

        public bool IsSelected
        {
            // True when the task's frequency is anything but None.
            get { return Convert.ToBoolean(this["IsSelected"]); }
        }

        public DateTime LastTimeTaskRun
        {
            get { return ToDateTime(this["LastTimeTaskRun"]); }
        }

        public string Name
        {
            get { return (string)this["Name"]; }
        }

        public DateTime NextTimeScheduled
        {
            get { return ToDateTime(this["NextTimeScheduled"]); }
        }

        public int State
        {
            // The raw TaskStatus flags; the service reports only the worst problem among them,
            // counting a disabled task as misconfigured.
            get { return Convert.ToInt32(this["State"]); }
        }

        public int TaskFrequency
        {
            get { return Convert.ToInt32(this["TaskFrequency"]); }
        }

        public int TaskType
        {
            get { return Convert.ToInt32(this["TaskType"]); }
        }

        /// <summary>
        /// Only the hours and minutes of the task's time of day: 21:30:45 arrives as 21 here and 30
        /// in TimeMinutes, and the seconds are lost.
        /// </summary>
        public int TimeHours
        {
            get { return Convert.ToInt32(this["TimeHours"]); }
        }

        public int TimeMinutes
        {
            get { return Convert.ToInt32(this["TimeMinutes"]); }
        }

        public static HealthCenterTasksCollection GetInstances()
        {
            return new HealthCenterTasksCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public class HealthCenterTasksCollection : WmiClassCollection<HealthCenterTasks>
        {
            /// <summary>
            /// The lambda wraps each returned object in a HealthCenterTasks.
            /// </summary>
            public HealthCenterTasksCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new HealthCenterTasks(obj))
            {
            }
        }
    }
}
