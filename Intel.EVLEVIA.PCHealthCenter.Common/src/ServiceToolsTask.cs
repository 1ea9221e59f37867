/*
 * Extends WindowsTaskSchedulerTask so a main scheduled task is paired with a companion cache-entry
 * deletion task, whose name and argument (TE or CE) are chosen by TaskData.Guid and which is
 * expected to run the same executable as the main task. Scheduling, unscheduling, running and
 * creation act on the main task through the base class first, then on the companion. The running,
 * missed-schedule and consistency properties evaluate both tasks and combine the results. The
 * companion is looked up by name in TaskFolder on every access. Helpers keep the main task's
 * stored action and certificate data in step with the executable beside this assembly.
 */
using System;
using Intel.EVLEVIA.ServiceManager.Common;
using System.IO;
using System.Reflection;
using Intel.EVLEVIA.Utils;
using TaskScheduler;
using Intel.EVLEVIA.Common.Configuration;
using System.Diagnostics.Eventing.Reader;
using Signature = Intel.EVLEVIA.Security.Authenticode.Authenticode;
namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Scheduler task that also manages a second cache-cleaning task whose name and arguments
    /// depend on the task GUID.
    /// </summary>
    class ServiceToolsTask : WindowsTaskSchedulerTask
    {
        /// <summary>
        /// This is the directory of the assembly's first module file, and ActionPath joins it with
        /// the base path. A base value "tool.exe" becomes that directory plus "\tool.exe", while an
        /// already rooted base path comes back unchanged from Path.Combine.
        /// </summary>
        private static readonly string ServiceExecutablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        /// <summary>
        /// A last task result equal to this value is reported as the Firefox-already-up-to-date
        /// message instead of a generic error.
        /// </summary>
        private const int FirefoxIsUpError = 253292296;
        /// <summary>
        /// Queued result that is not treated as a run failure on Windows 7.
        /// </summary>
        private const int SCHED_S_TASK_QUEUED = 0x00041325;
        /// <summary>
        /// The DeleteCacheEntriesTask getter overwrites this field on every read, so a value
        /// assigned through the setter lasts only until the next read.
        /// </summary>
        private IRegisteredTask _deleteCacheEntriesTask;
        private WindowsEventLogWatcher _deleteCacheTaskEventLogWatcher;
        /// <summary>
        /// The lock guards starting and stopping the companion watcher; Start calls Stop while
        /// holding it, which works because C# lock is re-entrant on the same thread.
        /// </summary>
        private object _syncObject = new object();
        public ServiceToolsTask(TaskData taskData, ILogger logger)
            : base(taskData, logger)
        {
        }
        public override string ActionPath
        {
            get
            {
                return Path.Combine(ServiceExecutablePath, base.ActionPath);
            }
        }
        public override string LastError
        {
            get
            {
                // The property value is copied to a local once, so the null check and the result
                // read use the same object.
                var task = Task;
                if (task != null && task.LastTaskResult == FirefoxIsUpError)
                {
                    return LocalizedMessages.GetMessage(MessagesId.TasksFirefoxIsAlreadyUpToDate);
                }
                return base.LastError;
            }
        }
        public void UpdateTaskAction()
        {
            try
            {
                // Any failure here, including the task not being registered, is logged in the
                // catch below and leaves Task unchanged, because the assignment happens only after
                // registration succeeds.
                IRegisteredTask regTask = TaskFolder.GetTask(TaskName);
                ITaskDefinition taskDefinition = regTask.Definition;
                // Clearing the existing actions first leaves the definition with exactly one exec
                // action once the new one is added.
                taskDefinition.Actions.Clear();
                IExecAction execAction = taskDefinition.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC) as IExecAction;
                // The path is quoted so a directory containing spaces is passed as a single
                // executable path.
                execAction.Path = "\""+ActionPath+ "\"";
                execAction.Arguments = ActionArguments;
                // Re-registering with create-or-update replaces the stored definition; the result
                // is kept as Task so later reads see the new action.
                Task = TaskFolder.RegisterTaskDefinition(TaskName,
                    taskDefinition,
                    (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE,
                    "System",
                    null,
                    _TASK_LOGON_TYPE.TASK_LOGON_SERVICE_ACCOUNT,
                    "");
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception, "The task does not exists can not update task action ");
            }
        }
        public void UpdateTaskSignature()
        {
            // If no certificate info is stored, the method does nothing, and the file's signature
            // is not read.
            if (this.TaskData.FileCertInfoObject!=null)
            {
                string taskThumbPrint = this.TaskData.FileCertInfoObject.SubjectThumbprint;
                var fileSignature = Signature.GetFileSignature(ActionPath);
                // The stored certificate is replaced only when the thumbprint differs and the
                // file's signature chains to the expected root hash.
                if (!string.Equals(taskThumbPrint, fileSignature.SubjectThumbprint, StringComparison.InvariantCultureIgnoreCase)
                    && Signature.VerifyFileSignatureRootHash(ActionPath, Signature.IntelHash))
                {
                    this.TaskData.FileCertInfoObject = fileSignature;
                }
            }

        }
        /// <summary>
        /// The consistency check below compares the companion's principal run level against this
        /// value, so both tasks are expected to run at the highest level.
        /// </summary>
        protected override _TASK_RUNLEVEL TaskRunLevel
        {
            get
            {
                return _TASK_RUNLEVEL.TASK_RUNLEVEL_HIGHEST;
            }
        }
        public override void ScheduleTask()
        {
            // If the base call throws, the companion is never scheduled.
            base.ScheduleTask();
            // The cache task runs as the built-in Users group and queues extra instances rather
            // than starting them in parallel.
            ScheduleTask(DeleteCacheEntriesTaskName,
                         DeleteCacheEntriesActionArgumants, 
                         null,
                         WindowsUtils.GetBuiltInUsersGroupName(), 
                         _TASK_LOGON_TYPE.TASK_LOGON_GROUP,
                         _TASK_INSTANCES_POLICY.TASK_INSTANCES_QUEUE,
                         DeleteCacheEntriesTask);
        }
        public override void UnScheduleTask()
        {
            // The main task is removed before the companion, so an exception from the base call
            // leaves the companion registered.
            base.UnScheduleTask();
            UnScheduleTask(DeleteCacheEntriesTaskName);
        }

        public override bool Running
        {
            get
            {
                // The companion counts as running only when its last result equals the base
                // class's running code; both values are read before they are combined.
                var baseRes = base.Running;
                var deleteCacheRes = DeleteCacheEntriesTask != null && DeleteCacheEntriesTask.LastTaskResult == WindowsTaskSchedulerLastTaskResultTaskIsCurrentlyRunning;
                if (baseRes)
                {
                    return true;
                }
                return deleteCacheRes;
            }
        }


        public override bool IsConfigurationConsistent
        {
            get
            {
                // Both values are read before combining, so the cache task's checks always run
                // even when the base check fails.
                var baseConfig = base.IsConfigurationConsistent;
                var delHConfig = IsDeleteCacheConfigurationConsistent;
                if (baseConfig)
                {
                    return delHConfig;
                }
                return false;
            }
        }
        public override bool IsActionConsistent
        {
            get
            {
                var baseAction = base.IsActionConsistent;
                var delAction = IsDeleteCacheActionConsistent;
                if (baseAction)
                {
                    return delAction;
                }
                return false;
            }
        }
        public override bool Run()
        {
            // The base run happens first, and its result is only combined after the companion run
            // has also been attempted.
            var baseRun = base.Run();
            // The cache task is run even if the base run fails; the result is true only when both
            // succeed.
            var deletCacheRun =(Run(DeleteCacheEntriesTask, DeleteCacheEntriesActionArgumants));
            if (baseRun)
            {
                return deletCacheRun; 
            }
            return false;
        }
        public override void StartWatchingForUpdates()
        {
            // Only the companion's name is passed to the inherited overload, and the parameterless
            // base version is not called from here.
            StartWatchingForUpdates(DeleteCacheEntriesTaskName);
        }
        public override void CreateAsDisabledIfTaskNotExist()
        {
            // The companion is created only when the lookup returns null, and a scheduler error
            // during the lookup also returns null.
            base.CreateAsDisabledIfTaskNotExist();
            if (DeleteCacheEntriesTask == null)
            {
                CreateAsDisabledIfTaskNotExist(DeleteCacheEntriesTaskName,
                    DeleteCacheEntriesActionArgumants,
                    null,
                    WindowsUtils.GetBuiltInUsersGroupName(),
                    _TASK_LOGON_TYPE.TASK_LOGON_GROUP);
            }
        }

        public override bool IsMissedSchedule
        {
            get
            {
                // Both values are evaluated, so the result is true when either the main task
                // missed its schedule or the companion's last run failed.
                var baseRes = base.IsMissedSchedule;
                var deleteCacheRes = IsDeleteCacheEntriesTaskRunFail;
                return baseRes || deleteCacheRes;
            }
        }
        private bool IsDeleteCacheEntriesTaskRunFail
        {
            get
            {
                var res = false;
                // A nonzero result counts as a failure only if the task has a real last-run time.
                var deleteCacheTask = DeleteCacheEntriesTask;
                if (deleteCacheTask != null && deleteCacheTask.LastTaskResult != 0 && DeleteCacheLastTimeTaskRun != DateTime.MinValue)
                {
                    // For example, a last result of SCHED_S_TASK_QUEUED with a real last-run time
                    // counts as a failure on any version except Windows 7.
                    if (!(WindowsVersion.Version == Intel.EVLEVIA.Utils.OperatingSystemVersion.Win7 && deleteCacheTask.LastTaskResult == SCHED_S_TASK_QUEUED))
                    {
                        res = true;
                    }

                }
                return res;

            }
        }
        public String DeleteCacheEntriesTaskName
        {
            get
            {
                // Throws if TaskData.Guid is null or not a valid GUID; only the
                // temporary-internet-files GUID picks the TempFiles name, every other GUID picks
                // Cookies.
                Guid guid = new Guid(this.TaskData.Guid);
                if (guid.Equals(GlobalApplicationInfo.PcHealthDeleteTemporaryInternetFilesGuid))
                {
                    return "DeleteTempFilesCacheEntries";
                }
                return "DeleteCookiesCacheEntries";

            }
        }
        private String DeleteCacheEntriesActionArgumants
        {
            get
            {
                // This uses the same parse as DeleteCacheEntriesTaskName, so an invalid Guid
                // throws here as well. The temporary-internet-files GUID gives "TE", and every
                // other GUID gives "CE".
                Guid guid = new Guid(this.TaskData.Guid);
                if (guid.Equals(GlobalApplicationInfo.PcHealthDeleteTemporaryInternetFilesGuid))
                {
                    return "TE";
                }
                return "CE";

            }
        }
        /// <summary>
        /// Every read runs a scheduler query, so code that reads this several times in a row, as
        /// the consistency checks do, may receive a different object on each read.
        /// </summary>
        private IRegisteredTask DeleteCacheEntriesTask
        {
            get
            {

                try
                {
                    // Queried fresh on each read; a missing task or scheduler error returns null.
                    _deleteCacheEntriesTask = TaskFolder.GetTask(DeleteCacheEntriesTaskName);
                }
                catch (Exception)
                {
                    return null;
                }

                return _deleteCacheEntriesTask;
            }
            set { _deleteCacheEntriesTask = value; }
        }


        private ScheduledData ScheduledDeleteCacheEntriesTaskData
        {
            get
            {
                // Each read builds fresh schedule data from a new lookup, and FromTask receives
                // null when the companion is missing.
                return ScheduledData.FromTask(DeleteCacheEntriesTask);
            }

        }

        private void StartWatchingForDeleteCacheTaskUpdates(String taskName)
        {
            lock (_syncObject)
            {
                StopWatchingForDeleteCacheTaskUpdates();

                _deleteCacheTaskEventLogWatcher = new WindowsEventLogWatcher();
                _deleteCacheTaskEventLogWatcher.StartWatchingForUpdates(
                    "Microsoft-Windows-TaskScheduler/Operational",
                    "*[EventData/Data[@Name=\"TaskName\"]=\""+TaskFolderPath+"\\" + taskName+ "\"]",
                    (o, args) =>
                    {
                        if (TaskUpdateEvent != null)
                        {
                            // Raised with the main task's name, so listeners treat cache task
                            // changes as updates of this task.
                            TaskUpdateEvent(TaskName);
                        }
                    });
            }
        }

        private void StopWatchingForDeleteCacheTaskUpdates()
        {
            lock (_syncObject)
            {
                if (_deleteCacheTaskEventLogWatcher == null)
                    return;

                _deleteCacheTaskEventLogWatcher.StopWatchingForUpdates();
                _deleteCacheTaskEventLogWatcher = null;
            }
        }

        public bool IsDeleteCacheConfigurationConsistent
        {
            get
            {
                try
                {
                    bool consistent = true;

                    // A missing companion returns false at once, and any exception below,
                    // including an invalid Guid, is caught and also yields false.
                    if (DeleteCacheEntriesTask == null)
                    {
                        return false;
                    }

                    consistent &= DeleteCacheEntriesTask.Enabled;
                    consistent &= IsDeleteCacheActionConsistent;

                    // A task with no triggers is inconsistent.
                    if (DeleteCacheEntriesTask.Definition.Triggers.Count == 0)
                    {
                        return false;
                    }

                    // The companion must fire at the same hour and minute as this task's
                    // TimeOfDay, so changing only the main task's time makes this check fail.
                    consistent &= TimeOfDay.Hours == ScheduledDeleteCacheEntriesTaskData.ScheduledTimeOfDay;
                    consistent &= TimeOfDay.Minutes == ScheduledDeleteCacheEntriesTaskData.ScheduledTimeOfDayMinutes;
                    // Only the first trigger is checked; the loop always breaks after one pass.
                    foreach (ITrigger trigger in DeleteCacheEntriesTask.Definition.Triggers)
                    {
                        switch (TaskFrequency)
                        {
                            // A daily schedule requires a daily trigger with an interval of
                            // exactly one day.
                            case TaskFrequency.Daily:
                                IDailyTrigger daily = trigger as IDailyTrigger;
                                consistent &= ScheduledDeleteCacheEntriesTaskData.ScheduledInterval == TaskFrequency.Daily;
                                consistent &= daily != null && daily.DaysInterval == 1;
                                break;

                            case TaskFrequency.Weekly:
                                IWeeklyTrigger weekly = trigger as IWeeklyTrigger;
                                consistent &= ScheduledDeleteCacheEntriesTaskData.ScheduledInterval == TaskFrequency.Weekly;
                                consistent &= weekly != null && weekly.WeeksInterval == 1;
                                // The weekly mask bit is derived from DayOfWeek, e.g. Wednesday
                                // (3) gives 1 << 3 = 8.
                                consistent &= weekly != null && weekly.DaysOfWeek == (short)(1 << (int)DayOfWeek);
                                break;

                            case TaskFrequency.Monthly:
                                // Monthly and one-time schedules are accepted only for tasks whose
                                // IsPcHealthTask flag is false.
                                consistent &= !IsPcHealthTask;
                                consistent &= ScheduledDeleteCacheEntriesTaskData.ScheduledInterval == TaskFrequency.Monthly;
                                consistent &= ScheduledDeleteCacheEntriesTaskData.ScheduledDayOfMonth == TaskData.DayOfMonth;
                                break;

                            case TaskFrequency.Once:
                                consistent &= !IsPcHealthTask;
                                consistent &= ScheduledDeleteCacheEntriesTaskData.ScheduledInterval == TaskFrequency.Once;
                                break;

                            default:
                                // An unrecognized frequency sets consistent to false. The
                                // trigger-enabled and run-level checks that follow still run but
                                // can only keep it false.
                                consistent = false;
                                break;
                        }

                        consistent &= trigger.Enabled;
                        break;
                    }

                    // This compares the companion's run level with TaskRunLevel, which is the
                    // highest level.
                    consistent &= TaskRunLevel == DeleteCacheEntriesTask.Definition.Principal.RunLevel;
                    return consistent;
                }
                catch (Exception exception)
                {
                    Logger.Warning(exception);
                    return false;
                }
            }
        }
        private bool IsDeleteCacheActionConsistent
        {


            get
            {
                bool consistent = true;
                if (DeleteCacheEntriesTask == null)
                {
                    return false;
                }
                foreach (IExecAction action in DeleteCacheEntriesTask.Definition.Actions)
                {

                    if (action.Type.Equals(typeof(IExecAction)))
                    {
                        break;
                    }

                    // The path may be stored with or without surrounding quotes; empty and null
                    // arguments are treated as equal.
                    consistent = consistent
                                 && ((string.IsNullOrEmpty(action.Arguments)
                                      && string.IsNullOrEmpty(DeleteCacheEntriesActionArgumants))
                                     || (action.Arguments != null && action.Arguments.Equals(DeleteCacheEntriesActionArgumants)))
                                 && (action.Path != null && (action.Path.Equals(ActionPath) || action.Path.Equals("\"" + ActionPath + "\"")));

                }


                return consistent;
            }
        }

        private DateTime DeleteCacheLastTimeTaskRun
        {
            get
            {
                try
                {
                    // If the companion is missing, reading LastRunTime throws, and the catch
                    // returns DateTime.MinValue.
                    var lastRunTime = DeleteCacheEntriesTask.LastRunTime;
                    // Run times before 1900 are treated as never run and mapped to
                    // DateTime.MinValue.
                    if (lastRunTime.CompareTo(new DateTime(1900, 01, 01)) < 0)
                    {
                        // For example, a reported time of 1899-12-30 maps to MinValue, so
                        // IsDeleteCacheEntriesTaskRunFail does not count a nonzero result from a
                        // task that has never run.
                        lastRunTime = DateTime.MinValue;
                    }

                    return lastRunTime;
                }
                catch (Exception exception)
                {
                    Logger.Warning(exception);
                    return DateTime.MinValue;
                }
            }
        }
    }
}
