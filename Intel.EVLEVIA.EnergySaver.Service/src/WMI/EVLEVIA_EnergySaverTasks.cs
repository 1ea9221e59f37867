/*
 * Exposes the energy saver's per-day wake and sleep schedule as WMI instances keyed by day of
 * week. The enumerator fetches the task list from the imported energy saver service and copies
 * each item's day, selection and times into one instance.
 */
using System;
using System.ComponentModel.Composition;
using System.Management.Instrumentation;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.EnergySaver.Common;

namespace Intel.EVLEVIA.EnergySaver.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_EnergySaverTasks", Singleton = false)]
    public class EVLEVIA_EnergySaverTasks : WmiImportedBase<EnergySaverWmiImports>
    {
        [ManagementKey]
        public int DayOfWeek { get; set; }
        [ManagementProbe]
        public bool IsSelected { get; set; }
        [ManagementProbe]
        public double WakeTimeOfDayInMinutes { get; set; }
        [ManagementProbe]
        public double SleepTimeOfDayInMinutes { get; set; }

        /// <summary>
        /// Binding sets only the key, so the probe properties keep their defaults unless filled in
        /// afterwards, as the enumerator does.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_EnergySaverTasks([ManagementName("DayOfWeek")] int dayOfWeek)
        {
            DayOfWeek = dayOfWeek;
        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_EnergySaverTasks> Enumerate()
        {
            // On failure the error is logged and passed on to the caller.
            try
            {
                // The ToList call at the end runs every conversion inside the try, so a failure
                // while mapping a task is also logged here rather than during later iteration by
                // the caller.
                List<EnergySaverDataItem> tasks = Imports.EnergySaver.EnumerateTasks();
                // The day is passed to the constructor and also set in the initializer; both take
                // the same value from the task.
                return tasks.Select(task => new EVLEVIA_EnergySaverTasks((int)task.DayOfWeek)
                    {
                        DayOfWeek = (int)task.DayOfWeek,
                        IsSelected = task.IsSelected,
                        SleepTimeOfDayInMinutes = task.SleepTimeOfDayInMinutes,
                        WakeTimeOfDayInMinutes = task.WakeTimeOfDayInMinutes
                    }).ToList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        [ManagementProbe]
        public string SubmissionID { get; set; }
    }
}
