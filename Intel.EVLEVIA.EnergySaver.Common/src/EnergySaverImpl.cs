/*
 * Reads and writes energy saver settings over WMI. The constructor sets the static scope of the
 * generated _EnergySaver class, and the static ScheduleTasks does not set that scope itself, so
 * callers such as EnergySaverService create an instance first. Times cross the WMI boundary as
 * minutes since midnight. On write, a missing time is sent as -1; on read, any negative value
 * becomes a null time. Each WMI call is wrapped in one of EvleviaServiceController's restarter
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.EnergySaver.Common.WMI;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Status = Intel.EVLEVIA.ServiceManager.Common.Status;
using _EnergySaver = Intel.EVLEVIA.EnergySaver.Common.WMI.EnergySaver;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Provides interfaces to Energy Saver.
    /// </summary>
    public class EnergySaverImpl
    {
        /// <summary>
        /// ApplicationId for EnergySaver.
        /// </summary>
        public static readonly Guid ApplicationId = Intel.EVLEVIA.Common.Configuration.GlobalApplicationInfo.EnergySaverGuid;

        /// <summary>
        /// EnergySaverImpl constructor
        /// </summary>
        public EnergySaverImpl()
        {
            // StaticScope is a static property, so this assignment affects every _EnergySaver use
            // in the process, not just this instance.
            ManagementScope scope = new ManagementScope("root\\SynoLor");
            _EnergySaver.StaticScope = scope;
        }

        /// <summary>
        /// Retrieves WMI class configured value.
        /// </summary>
        /// <returns>Configured value.</returns>
        public ConfigurationStatus GetConfigurationStatus()
        {
            // Only the first returned instance matters; its numeric ConfigurationStatus is cast
            // straight to the enum.
            _EnergySaver.EnergySaverCollection results = EvleviaServiceController.ServiceGetInstancesRestarter(_EnergySaver.GetInstances);
            if (results != null)
            {
                foreach (_EnergySaver item in results)
                {
                    return (ConfigurationStatus)item.ConfigurationStatus;
                }
            }

            // Reached when the result is null or holds no instances.
            return ConfigurationStatus.NotConfigured;
        }

        /// <summary>
        /// Retrieves WMI tasks.
        /// </summary>
        /// <returns>WMI tasks.</returns>
        public IEnumerable<EnergySaverConfigurationItem> Tasks()
        {
            EnergySaverTasks.EnergySaverTasksCollection results = EvleviaServiceController.ServiceGetInstancesRestarter(EnergySaverTasks.GetInstances);
            // Select is deferred, so DateTime.Now is read when the caller enumerates, not when
            // Tasks returns. For example, 450 minutes becomes 07:30 on that day, and -1 becomes
            // null.
            return results.Cast<EnergySaverTasks>()
                          .Select(task => new EnergySaverConfigurationItem()
                          {
                              DayOfWeek = (DayOfWeek)task.DayOfWeek,
                              IsSelected = task.IsSelected,
                              SleepTime = task.SleepTimeOfDayInMinutes < 0 ? default(DateTime?) : DateTime.Now.Date.AddMinutes(task.SleepTimeOfDayInMinutes),
                              WakeTime = task.WakeTimeOfDayInMinutes < 0 ? default(DateTime?) : DateTime.Now.Date.AddMinutes(task.WakeTimeOfDayInMinutes)
                          });
        }

        /// <summary>
        /// Schedules tasks.
        /// </summary>
        /// <param name="tasks">Tasks to schedule.</param>
        public static void ScheduleTasks(IEnumerable<EnergySaverConfigurationItem> tasks)
        {
            // The whole conversion and the WMI call form one action, so the restarter helper runs
            // the complete step.
            Action action = () =>
            {
                // Count and ElementAt walk the sequence again unless it is a list. A lazy input,
                // such as the Except result from Save, is therefore re-evaluated for each index.
                int len = tasks.Count();
                int[] dayOfWeek = new int[len];
                bool[] isSelected = new bool[len];
                double[] sleepTimeOfDayInMinutes = new double[len];
                double[] wakeTimeOfDayInMinutes = new double[len];
                for (int i = 0; i < len; i++)
                {
                    EnergySaverConfigurationItem item = tasks.ElementAt(i);
                    dayOfWeek[i] = (int)item.DayOfWeek;
                    isSelected[i] = item.IsSelected;
                    // Only the time of day is kept and the date part is dropped: 07:30 on any date
                    // gives 450, and null gives -1.
                    sleepTimeOfDayInMinutes[i] = item.SleepTime == null ? -1 : item.SleepTime.Value.TimeOfDay.TotalMinutes;
                    wakeTimeOfDayInMinutes[i] = item.WakeTime == null ? -1 : item.WakeTime.Value.TimeOfDay.TotalMinutes;
                }

                // The four arrays are parallel, so index i describes one task in each. The
                // returned code is cast to Status and handed to ThrowOnError.
                Status result = (Status)_EnergySaver.ScheduleTasks(dayOfWeek, isSelected, sleepTimeOfDayInMinutes, wakeTimeOfDayInMinutes);
                CommunicationLayerStatusExtensions.ThrowOnError(result);
            };

            EvleviaServiceController.ServiceRestarter(action);
        }
    }
}
