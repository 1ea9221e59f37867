/*
 * Client of the service's EVLEVIA_EnergySaver WMI class (root\SynoLor): the configuration status
 * and the scheduling of the Energy Saver tasks.
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.EnergySaver.Common.WMI
{
    public class EnergySaver : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_EnergySaver";

        public EnergySaver(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// Read by both EnergySaver and EnergySaverTasks, so one assignment sets the scope for
        /// every instance query and for ScheduleTasks.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        /// <summary>
        /// Returns the raw number, not the enum: 0 is NotConfigured (also NotSet after an
        /// unconfigure) and 1 is Configured.
        /// </summary>
        public int ConfigurationStatus
        {
            get { return Convert.ToInt32(this["ConfigurationStatus"]); }
        }

        public static EnergySaverCollection GetInstances()
        {
            return new EnergySaverCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        /// <summary>
        /// The four arrays go to the WMI method as name/value pairs under these parameter names,
        /// and their lengths are not compared here. Times are minutes of the day, so 480 is 08:00.
        /// </summary>
        public static int ScheduleTasks(int[] dayOfWeek, bool[] isSelected, double[] sleepTimeOfDayInMinutes, double[] wakeTimeOfDayInMinutes)
        {
            return ReturnValue(InvokeStaticMethod(StaticScope, CreatedClassName, "ScheduleTasks", "dayOfWeek", dayOfWeek, "isSelected", isSelected,
                "sleepTimeOfDayInMinutes", sleepTimeOfDayInMinutes, "wakeTimeOfDayInMinutes", wakeTimeOfDayInMinutes));
        }

        public class EnergySaverCollection : WmiClassCollection<EnergySaver>
        {
            public EnergySaverCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new EnergySaver(obj))
            {
            }
        }
    }
}
