/*
 * Reads and changes health-center state held by a service exposed through WMI. The constructor
 * sets the static scope of the HealthCenter and HealthCenterTasks wrappers to one management
 * namespace, so it has to run before the instance queries use those classes. IsvHealthCenterTasks
 * is not given a scope here. Each WMI query or method call is handed as a delegate to an
 * EvleviaServiceController method. Query rows are mapped into HealthCenterConfigurationItem
 * objects, and returned status codes are cast to Status and checked with ThrowOnError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security;
using Intel.EVLEVIA.PCHealthCenter.Common.WMI;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.WMI;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    internal class HealthCenterImpl
    {
        public static readonly Guid ApplicationId = GlobalApplicationInfo.PcHealthGuid;

        public HealthCenterImpl()
        {
            // The scopes are static, so each new instance of this class overwrites the scope
            // shared by both wrapper classes.
            var managementScope = new ManagementScope(@"root\SynoLor");

            HealthCenter.StaticScope = managementScope;
            HealthCenterTasks.StaticScope = managementScope;
        }

        public TaskStatus GetConfigurationStatus()
        {
            var healthCenterCollection =
                EvleviaServiceController.ServiceGetInstancesRestarter<HealthCenter.HealthCenterCollection>(
                    HealthCenter.GetInstances);

            // Only the first instance is read, because the loop returns on its first pass. A null
            // or empty collection falls through to NotConfigured.
            if (healthCenterCollection != null)
                foreach (HealthCenter healthCenter in healthCenterCollection)
                    return (TaskStatus)healthCenter.ConfigurationStatus;

            return TaskStatus.NotConfigured;
        }

        public IEnumerable<HealthCenterConfigurationItem> Tasks()
        {
            var collection =
                EvleviaServiceController.ServiceGetInstancesRestarter<HealthCenterTasks.HealthCenterTasksCollection>(
                    HealthCenterTasks.GetInstances);
            // The collection is fetched when the method runs, but items are built lazily. Each
            // enumeration of the result creates new item objects.
            return
                from HealthCenterTasks task in collection
                select new HealthCenterConfigurationItem
                {
                    // DateTime.MinValue becomes null. Seconds are dropped from the time, so hours
                    // 14 and minutes 30 give 14:30:00. A null GUID string maps to Guid.Empty, and
                    // a malformed one makes the Guid constructor throw FormatException while the
                    // result is being enumerated.
                    LastTimeTaskRun =
                        task.LastTimeTaskRun.Equals(DateTime.MinValue) ? (DateTime?)null : task.LastTimeTaskRun,
                    NextTimeScheduled =
                        task.NextTimeScheduled.Equals(DateTime.MinValue) ? (DateTime?)null : task.NextTimeScheduled,
                    Name = task.Name,
                    Status = (TaskStatus)task.State,
                    RunInterval = (TaskFrequency)task.TaskFrequency,
                    TaskType = (TaskType)task.TaskType,
                    IsSelected = task.IsSelected,
                    ExecutionCommandArguments = task.ExecutionCommandArguments,
                    ExecutionCommandPath = task.ExecutionCommand,
                    DayOfWeek = (DayOfWeek)task.DayOfWeek,
                    TimeOfDay = new TimeSpan(task.TimeHours, task.TimeMinutes, 0),
                    Ignore = task.Ignore,
                    Guid = task.Guid == null ? Guid.Empty : new Guid(task.Guid),
                };
        }

        public IEnumerable<HealthCenterConfigurationItem> IsvTasks()
        {
            var collection =
                EvleviaServiceController.ServiceGetInstancesRestarter<IsvHealthCenterTasks.IsvHealthCenterTasksCollection
                    >(IsvHealthCenterTasks.GetInstances);

            // Every ISV task gets TaskType.IsvTask and is marked recommended. Its interval goes to
            // RecommendedRunInterval, while RunInterval, schedule and selection keep their
            // defaults.
            return from IsvHealthCenterTasks task in collection
                   select new HealthCenterConfigurationItem()
                   {
                       Name = task.Name,
                       TaskType = TaskType.IsvTask,
                       ExecutionCommandArguments = task.ExecutionCommandArguments,
                       ExecutionCommandPath = task.ExecutionCommand,
                       RecommendedRunInterval = (TaskFrequency)task.TaskFrequency,
                       Guid = task.Guid == null ? Guid.Empty : new Guid(task.Guid),
                       IsTaskRecommended = true,
                       Status = (TaskStatus)task.IsvTaskStatus
                   };
        }

        /// <summary>
        /// An item whose IsSelected is false or null is sent with interval 0; otherwise the integer
        /// value of RunInterval is sent. The time is passed minutes before hours, and the password
        /// is passed as a char array. The returned status is checked with ThrowOnError.
        /// </summary>
        public static void ScheduleTask(SecureString servicePassword, HealthCenterConfigurationItem task)
        {
            EvleviaServiceController.ServiceRestarter(
            () =>
                {
                    ((Status)HealthCenter.ScheduleTask(
                    (int)task.DayOfWeek,
                    task.ExecutionCommandPath,
                    task.ExecutionCommandArguments,
                    task.Guid.ToString(),
                    task.Name,
                    SecurityUtils.ToCharArray(servicePassword),
                    task.IsSelected == true
                        ? (int)task.RunInterval
                        : 0,
                    (int)task.TaskType,
                    task.TimeOfDay.Minutes,
                    task.TimeOfDay.Hours
                )).ThrowOnError();
                });
        }

        /// <summary>
        /// Returns the flag that the WMI method writes to its out parameter once the status has
        /// passed ThrowOnError. The delegate's return value becomes the method's result.
        /// </summary>
        public static Boolean IsTaskEnabled(string name, TaskType taskType)
        {
            return EvleviaServiceController.ServiceRestarter(
            () =>
            {
                Boolean isEnabled;
                ((Status)HealthCenter.IsTaskEnabled(name, (int)taskType, out isEnabled)).ThrowOnError();

                return isEnabled;
            });
        }

        /// <summary>
        /// Runs the repair method through the same controller wrapper and discards any value it
        /// returns.
        /// </summary>
        internal void RepairHealthCenter()
        {
            EvleviaServiceController.ServiceRestarter(() => { HealthCenter.RepairHealthCenterSettings(); });
        }
    }
}
