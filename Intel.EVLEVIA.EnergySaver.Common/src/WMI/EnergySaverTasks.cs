/*
 * Client of the service's EVLEVIA_EnergySaverTasks WMI class (root\SynoLor): one instance per day
 * of the week with its wake and sleep times.
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.EnergySaver.Common.WMI
{
    /// <summary>
    /// Wraps one EVLEVIA_EnergySaverTasks instance, one per weekday, whose values are read through
    /// the property getters.
    /// </summary>
    public class EnergySaverTasks : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_EnergySaverTasks";

        public EnergySaverTasks(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public int DayOfWeek
        {
            get { return Convert.ToInt32(this["DayOfWeek"]); }
        }

        /// <summary>
        /// Convert.ToBoolean gives false for a null object, so a missing value reads as unselected.
        /// </summary>
        public bool IsSelected
        {
            get { return Convert.ToBoolean(this["IsSelected"]); }
        }

        /// <summary>
        /// Minutes after midnight, so 1080 is 18:00. The service treats a negative value as no
        /// sleep on that day.
        /// </summary>
        public double SleepTimeOfDayInMinutes
        {
            get { return Convert.ToDouble(this["SleepTimeOfDayInMinutes"]); }
        }

        public double WakeTimeOfDayInMinutes
        {
            get { return Convert.ToDouble(this["WakeTimeOfDayInMinutes"]); }
        }

        /// <summary>
        /// Queries through EnergySaver.StaticScope, not a scope of its own, so that scope must be
        /// set before this call.
        /// </summary>
        public static EnergySaverTasksCollection GetInstances()
        {
            return new EnergySaverTasksCollection(GetInstances(EnergySaver.StaticScope, CreatedClassName, null));
        }

        public class EnergySaverTasksCollection : WmiClassCollection<EnergySaverTasks>
        {
            public EnergySaverTasksCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new EnergySaverTasks(obj))
            {
            }
        }
    }
}
