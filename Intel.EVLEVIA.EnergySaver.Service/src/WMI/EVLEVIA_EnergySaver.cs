/*
 * Publishes the energy saver to WMI as a keyed entity. Enumeration yields one instance carrying
 * the current configuration status. A static task turns four arrays, matched by index, into
 * TaskData items for IEnergySaver.ScheduleTasks. Both paths reach the service through
 * Imports.EnergySaver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Management;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.EnergySaver.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_EnergySaver", Singleton = false)]
    public class EVLEVIA_EnergySaver : WmiImportedBase<EnergySaverWmiImports>
    {
        private const string ComponentVersion = "1.0.0";
        private readonly string _version;

        [ManagementKey]
        public string Version { 
            get { return StringUtils.IsTrimmedStringNullOrEmpty(_version) ? ComponentVersion : _version; }
        }
        [ManagementProbe]
        public int ConfigurationStatus { get; set; }

        [ManagementBind]
        public EVLEVIA_EnergySaver([ManagementName("Version")] string version)
        {
            // Blank or whitespace keys coming from WMI bind to ComponentVersion.
            _version = StringUtils.IsTrimmedStringNullOrEmpty(version) ? ComponentVersion : version;
        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_EnergySaver> Enumerate()
        {
            EVLEVIA_EnergySaver result = null;
            try
            {
                // If reading the status throws, the error is logged and the sequence is empty.
                result = new EVLEVIA_EnergySaver(ComponentVersion)
                    {
                        ConfigurationStatus = (int) Imports.EnergySaver.ConfigurationStatus
                    };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            if (result != null)
                yield return result;
        }

        [ManagementTask]
        public static int ScheduleTasks(bool[] isSelected, int[] dayOfWeek, double[] wakeTimeOfDayInMinutes, double[] sleepTimeOfDayInMinutes)
        {
            // A null or empty day list returns 0 without building tasks or calling the service.
            if (dayOfWeek == null || dayOfWeek.Length == 0)
                return 0;
            return SafeRunWmiTask(delegate
                {
                    // Select is lazy, so the arrays are only read during ToList, inside the
                    // delegate handed to SafeRunWmiTask.
                    var tasks = TaskDatas(isSelected, dayOfWeek, wakeTimeOfDayInMinutes, sleepTimeOfDayInMinutes);
                    Imports.EnergySaver.ScheduleTasks(tasks.ToList());
                });
        }

        private static IEnumerable<TaskData> TaskDatas(bool[] isSelected, int[] dayOfWeek, double[] wakeTimeOfDayInMinutes, double[] sleepTimeOfDayInMinutes)
        {
            // Element i of each array forms one TaskData, so every other array needs at least
            // dayOfWeek's length or indexing throws. For example, dayOfWeek {1}, isSelected
            // {true}, wake {420} and sleep {1380} give one task for Monday, selected, waking at
            // 420 and sleeping at 1380 minutes.
            return dayOfWeek.Select((t, i) => new TaskData
                {
                    DayOfWeek = (DayOfWeek)dayOfWeek[i],
                    IsSelected = isSelected[i],
                    SleepTimeOfDayInMinutes = sleepTimeOfDayInMinutes[i],
                    WakeTimeOfDayInMinutes = wakeTimeOfDayInMinutes[i]
                });
        }
    }
}
