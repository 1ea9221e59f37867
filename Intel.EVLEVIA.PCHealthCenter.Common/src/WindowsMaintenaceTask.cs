/*
 * Reconfigures a maintenance task that Windows already registers, rather than creating or deleting
 * a task of its own. The task's name and folder both depend on the Windows version. ScheduleTask
 * looks the task up in TaskFolder, then either disables it or replaces its triggers with one daily
 * or weekly trigger starting today at TimeOfDay, and writes the definition back. The action,
 * signature, file-watching and unscheduling members are fixed constants or do nothing, because the
 * program neither supplies this task's action nor removes it. TaskName and TaskFolderPath apply
 * the same version test, so they always name a matching pair.
 */
namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    using System;
    using System.Globalization;
    using Intel.EVLEVIA.ServiceManager.Common;
    using Intel.EVLEVIA.Utils;
    using TaskScheduler;

    /// <summary>
    /// This class is for windows Schdeuled tasks for windows maintenance tasks.
    /// </summary>
    class WindowsMaintenaceTask : WindowsTaskSchedulerTask
    {
        public WindowsMaintenaceTask(TaskData taskData, ILogger logger)
            : base(taskData, logger)
        {
        }

        /// <summary>
        /// No file system watching is done for the windows maintenance task.
        /// </summary>
        public override void StartFileSystemWatcher()
        {
        }

        /// <summary>
        /// Gets the task name to be scheduled
        /// </summary>
        protected override String TaskName
        {
            get
            {
                // Version 10 or above yields "WinSAT" and anything lower yields "Manual
                // Maintenance". This test must stay in step with the one in TaskFolderPath, or the
                // lookup searches the wrong folder.
                if (WindowsVersion.Version >= OperatingSystemVersion.Windows10)
                {
                    return "WinSAT";
                }
                else
                {
                    return "Manual Maintenance";
                }
            }
        }

        /// <summary>
        /// Should return true if action path has valid certificate OR if action path is empty
        /// </summary>
        public override bool IsActionConsistent
        {
            get
            {
                // Always true, because the program sets no action path for this task and so there
                // is nothing to check.
                return true;
            }
        }

        /// <summary>
        /// Gets the action arguments
        /// </summary>
        public override string ActionArguments
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the action path
        /// </summary>
        public override string ActionPath
        {
            get
            {
                // The getter always returns an empty string, whatever was set. The setter only
                // stores the value in the base class.
                return string.Empty;
            }
            set
            {
                base.ActionPath = value;
            }
        }

        /// <summary>
        /// Updates the existing windows maintenance task in the windows task scheduler
        /// based on user setting
        /// </summary>
        public override void ScheduleTask()
        {
            TaskScheduler.IRegisteredTask registeredTask = null;
            try
            {
                Logger.Verbose("Task folderTaskFolder.Path ");
                registeredTask = TaskFolder.GetTask(TaskName);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // If the lookup throws, the error is logged and the method returns early, so the
                // task stays as it was and nothing is registered.
                return;
            }
            ITaskDefinition taskDefinition = registeredTask.Definition;
            if (TaskData.TaskFrequency == TaskFrequency.NoSchedule)
            {
                // Disabling keeps the task's existing triggers and settings. The registration at
                // the end still saves the disabled definition.
                taskDefinition.Settings.Enabled = false;
            }
            else
            {
                taskDefinition.Settings.Enabled = true;
                // Removes every existing trigger so that only the single trigger built below
                // fires.
                taskDefinition.Triggers.Clear();

                //To disallow start on battery and stop when going to battery
                taskDefinition.Settings.DisallowStartIfOnBatteries = true;
                taskDefinition.Settings.StopIfGoingOnBatteries = true;
                taskDefinition.Principal.RunLevel = TaskRunLevel;
                // Builds midnight today plus TimeOfDay, so a TimeOfDay of 14:30 gives today at
                // 14:30. Formatting with the invariant culture keeps the string free of local
                // digit and separator conventions.
                string taskTriggerStartBoundary = (new DateTime(DateTime.Now.Year,
                    DateTime.Now.Month, DateTime.Now.Day)).Add(TimeOfDay).ToString(TaskSchedulerDateTimeFormat,
                    CultureInfo.InvariantCulture);

                switch (TaskFrequency)
                {
                    case TaskFrequency.Daily:
                        IDailyTrigger dailyTrigger = taskDefinition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY) as IDailyTrigger;
                        dailyTrigger.StartBoundary = taskTriggerStartBoundary;
                        dailyTrigger.DaysInterval = 1;
                        break;

                    case TaskFrequency.Weekly:
                        IWeeklyTrigger weeklyTrigger = taskDefinition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY) as IWeeklyTrigger;
                        weeklyTrigger.StartBoundary = taskTriggerStartBoundary;
                        weeklyTrigger.WeeksInterval = 1;
                        // Task Scheduler stores the days as bits, with Sunday as bit 0. A value of
                        // 3 gives 1 << 3 = 8, which selects Wednesday.
                        weeklyTrigger.DaysOfWeek = (short)(1 << (int)DayOfWeek);
                        break;

                    default:
                        // Any other frequency throws before registration, so the stored task
                        // definition is left unchanged.
                        throw new ArgumentOutOfRangeException("TaskFrequency");
                }
            }

            // Create-or-update overwrites the existing task in place. It runs under the System
            // service account with an empty password.
            TaskFolder.RegisterTaskDefinition(TaskName, taskDefinition,
                (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE, "System", null,
                _TASK_LOGON_TYPE.TASK_LOGON_SERVICE_ACCOUNT, "");
        }

        /// <summary>
        /// The windows maintenance task is never removed from windows task schedular
        /// </summary>
        public override void UnScheduleTask()
        {
        }
        /// <summary>
        /// No certificates are verified for the windows maintenance task
        /// </summary>
        /// <returns>Always true</returns>
        public override bool CheckTaskSignature()
        {
            return true;
        }
        /// <summary>
        /// Save Task Sign-Details for WMI Comparision
        /// </summary>
        public override void SaveTaskSignDetails()
        {
            //Do Nothing
        }
        /// <summary>
        /// Gets the task folder path inside the task scheduler where we look for the task
        /// </summary>
        protected override string TaskFolderPath
        {
            get
            {
                if (WindowsVersion.Version >= OperatingSystemVersion.Windows10)
                {
                    // This folder goes with the name returned by TaskName for the same Windows
                    // version.
                    return @"\Microsoft\Windows\Maintenance";
                }
                else
                {
                    return @"\Microsoft\Windows\TaskScheduler";
                }
            }
        }
    }
}
