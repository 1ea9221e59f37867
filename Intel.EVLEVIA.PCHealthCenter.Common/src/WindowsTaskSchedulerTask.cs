/*
 * Provides the base health task backed by the Windows Task Scheduler COM API. Each instance
 * connects on construction and looks its task up by name in a task folder on every access. It
 * answers schedule, run, status and consistency questions from the registered task's first
 * trigger, its actions and its principal. Scheduling registers a hidden daily or weekly task at
 * the configured time of day, or deletes it for Never, and the consistency checks compare that
 * registration back against TaskData. Changes are reported through TaskUpdateEvent with the task's
 * Name, from the Task Scheduler operational event log and, for PC health tasks, from a file
 * watcher on the action executable.
 */
using System;
using System.Collections;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;
using TaskScheduler;
using _TASK_TRIGGER_TYPE2 = TaskScheduler._TASK_TRIGGER_TYPE2;
using Intel.EVLEVIA.ServiceManager.Common;
using System.Runtime.InteropServices;
using System.Reflection;
using Intel.EVLEVIA.Security.Authenticode;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Subclasses adapt it by overriding TaskName, TaskFolderPath, TaskRunLevel, ActionPath and
    /// ActionArguments; the protected overloads of ScheduleTask, Run, UnScheduleTask and
    /// CreateAsDisabledIfTaskNotExist take an explicit task name and arguments instead of those
    /// defaults.
    /// </summary>
    public class WindowsTaskSchedulerTask : HealthCenterTaskBase
    {
        #region static data
        /// <summary>
        /// Used to write StartBoundary in ScheduleTask and CreateAsDisabledIfTaskNotExist and to
        /// parse it back with ParseExact in ScheduledData.FromTask, so all three rely on this exact
        /// pattern.
        /// </summary>
        protected const string TaskSchedulerDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// HRESULT raised when the Task Scheduler service is not running.
        /// </summary>
        private const uint TaskSchedulerNotRunning = 0x80041315;

        private const uint FileAlreadyExists = 0x800700b7;

        /// <summary>
        /// Compared against LastTaskResult by Running.
        /// </summary>
        public const uint WindowsTaskSchedulerLastTaskResultTaskIsCurrentlyRunning = 0x00041301;

        /// <summary>
        /// Connected once in the constructor and reused for every folder lookup and every new task
        /// definition.
        /// </summary>
        private readonly TaskSchedulerClass _taskSchedulerClass;
        /// <summary>
        /// Backing store for Task; each read of Task overwrites it.
        /// </summary>
        IRegisteredTask _task;
        string _actionPath;
        string _actionArguments;
        /// <summary>
        /// Static, so a single lock serializes event-log watcher start, stop and disposal across
        /// all instances.
        /// </summary>
        private static readonly object _locker = new object();

        #endregion

        #region ctor
        public WindowsTaskSchedulerTask(TaskData taskData, ILogger logger)
            : base(taskData, logger)
        {
            // Connect with no arguments targets the local Task Scheduler service; a failure here
            // propagates out of the constructor.
            _taskSchedulerClass = new TaskSchedulerClass();
            _taskSchedulerClass.Connect();

            // Defaults come from TaskData; subclasses that override ActionPath or ActionArguments
            // do not use these.
            _actionPath = taskData.ExecutionCommand;
            _actionArguments = taskData.ExecutionCommandArguments;
        }
        #endregion

        private WindowsEventLogWatcher _windowsEventLogWatcher;
        private bool _disposed;

        #region public implementation
        public override void StartFileSystemWatcher()
        {
            if (TaskData.IsPcHealthTask)
            {
                CreateFileWatcher();
            }
        }

        /// <summary>
        /// True only while the last result equals the currently-running code; a missing task reads
        /// as not running.
        /// </summary>
        public override bool Running
        {
            get
            {
                if (Task == null)
                {
                    return false;
                }
                return (Task.LastTaskResult == WindowsTaskSchedulerLastTaskResultTaskIsCurrentlyRunning);
            }
        }

        /// <summary>
        /// IsMissedSchedule treats DateTime.MinValue as never run, so a missing task, a read
        /// failure and any pre-1900 value all map to it.
        /// </summary>
        public override DateTime LastTimeTaskRun
        {
            get
            {
                try
                {
                    if (Task != null)
                    {
                        DateTime ret = this.Task.LastRunTime;

                        // Handling odd dates that can be retrieved from the task scheduler
                        if (ret.CompareTo(new DateTime(1900, 1, 1)) < 0)
                        {
                            ret = DateTime.MinValue;
                        }
                        return ret;
                    }
                    return DateTime.MinValue;
                }
                catch (Exception e)
                {
                    Logger.Warning(e);
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// A missing or disabled task has no next run and is reported as DateTime.MinValue; read
        /// failures are logged and give the same value.
        /// </summary>
        public override DateTime NextTimeScheduled
        {
            get
            {
                try
                {
                    if (Task==null || !Task.Enabled)
                    {
                        return DateTime.MinValue;
                    }

                    return this.Task.NextRunTime;
                }
                catch (Exception e)
                {
                    Logger.Warning(e);
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Starts true and ANDs in each check: the task is enabled, the action matches, at least
        /// one trigger exists, the hour and minute match TimeOfDay, the trigger type and interval
        /// match TaskFrequency, the trigger is enabled and the run level matches TaskRunLevel. A
        /// missing task, no triggers, an unknown frequency or any exception gives false.
        /// </summary>
        public override bool IsConfigurationConsistent
        {
            get
            {
                try
                {
                    bool consistent = true;
                    if (Task == null)
                    {
                        return false;
                    }
                    consistent &= Task.Enabled;
                    consistent &= IsActionConsistent;

                    if (Task.Definition.Triggers.Count == 0)
                    {
                        // no triggers no good 
                        return false;
                    }

                    // ScheduledTaskData reads the first trigger's StartBoundary again, so a value
                    // not in TaskSchedulerDateTimeFormat throws here and the catch returns false.
                    consistent &= (TimeOfDay.Hours == ScheduledTaskData.ScheduledTimeOfDay);
                    consistent &= (TimeOfDay.Minutes == ScheduledTaskData.ScheduledTimeOfDayMinutes);
                    // Only the first trigger is examined, because of the break after the switch.
                    foreach (ITrigger trigger in Task.Definition.Triggers)
                    {
                        switch (this.TaskFrequency)
                        {
                            case TaskFrequency.Daily:
                                IDailyTrigger dailyTrigger = trigger as IDailyTrigger;
                                consistent &= (ScheduledTaskData.ScheduledInterval == TaskFrequency.Daily);
                                consistent &= (dailyTrigger != null && (dailyTrigger.DaysInterval == 1));
                                break;

                            case TaskFrequency.Weekly:
                                IWeeklyTrigger weeklyTrigger = trigger as IWeeklyTrigger;
                                consistent &= (ScheduledTaskData.ScheduledInterval == TaskFrequency.Weekly);
                                consistent &= (weeklyTrigger != null && (weeklyTrigger.WeeksInterval == 1));
                                // The weekly mask must hold exactly the configured day's bit: for
                                // Wednesday, value 3, it must be 1 << 3 = 8.
                                consistent &= (weeklyTrigger != null && weeklyTrigger.DaysOfWeek == (1 << (int)DayOfWeek));
                                break;

                            case TaskFrequency.Monthly:
                                // Monthly and last-day frequencies count as consistent only for
                                // tasks that are not PC health tasks, and a monthly trigger's day
                                // must equal TaskData.DayOfMonth.
                                consistent &= (!IsPcHealthTask);
                                consistent &= (ScheduledTaskData.ScheduledInterval == TaskFrequency.Monthly);
                                consistent &= (ScheduledTaskData.ScheduledDayOfMonth == this.TaskData.DayOfMonth);
                                break;

                            case TaskFrequency.Lastday:
                                consistent &= (!IsPcHealthTask);
                                consistent &= (ScheduledTaskData.ScheduledInterval == TaskFrequency.Lastday);
                                break;
                            default:
                                consistent = false;
                                break;
                        }
                        consistent &= (trigger.Enabled);
                        break;
                    }
                    consistent &= (TaskRunLevel == Task.Definition.Principal.RunLevel);

                    return consistent;
                }
                catch (Exception e1)
                {
                    Logger.Warning(e1);
                    return false;
                }
            }
        }

        /// <summary>
        /// Makes the task wake the machine to run; on Onecore it also refuses to start on battery
        /// power and stops when the machine switches to battery, while elsewhere it runs regardless
        /// of battery.
        /// </summary>
        protected void configureForConnectedStandby(ITaskDefinition td)
        {
            td.Settings.WakeToRun = true;

            if (PlatformFeatureManager.Instance.MyPlatform == Platform.Onecore)
            {
                td.Settings.StopIfGoingOnBatteries = true;
                td.Settings.DisallowStartIfOnBatteries = true;
            }
            else
            {
                td.Settings.StopIfGoingOnBatteries = false;
                td.Settings.DisallowStartIfOnBatteries = false;
            }
        }

        public override bool Run()
        {
            return Run(Task, ActionArguments);
        }

        /// <summary>
        /// Starts the task through RunEx, passing actionArguments as the run parameter and ignoring
        /// the task's start constraints; true only means RunEx did not throw. A null task throws
        /// inside the try, so the log uses TaskName and the result is false.
        /// </summary>
        protected bool Run(IRegisteredTask task, string actionArguments)
        {
            try
            {
                task.RunEx(actionArguments, 
                    (int) _TASK_RUN_FLAGS.TASK_RUN_IGNORE_CONSTRAINTS,
                    0,
                    null);
                return true;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error("Unable to run task " + (task != null ? task.Name : TaskName));
                EvleviaLogger.Instance.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Registers under the service account as System, with no group, using the default TaskName
        /// and ActionArguments; a new instance is ignored while one is already running.
        /// </summary>
        public override void ScheduleTask()
        {
            ScheduleTask(TaskName, ActionArguments, "System", null,
                         _TASK_LOGON_TYPE.TASK_LOGON_SERVICE_ACCOUNT,
                         _TASK_INSTANCES_POLICY.TASK_INSTANCES_IGNORE_NEW,
                         Task
                );
        }


        protected void ScheduleTask(string taskName,
                                  string actionArgs,
                                  string userId,
                                  string groupId,
                                  _TASK_LOGON_TYPE logonType,
                                  _TASK_INSTANCES_POLICY instancesPolicy,
                                  IRegisteredTask task
            )
        {
            // A Never frequency deletes any existing task of this name, treats a missing one as
            // fine and registers nothing.
            if (TaskData.TaskFrequency == TaskFrequency.Never)
            {
                try
                {
                    TaskFolder.DeleteTask(taskName, default(int));
                }
                catch (FileNotFoundException)
                {
                    // ignore
                }
                // we should not attempt to schedule a task that does not need to run
                return;
            }

            // Checked before any definition is built, so an empty action path never reaches
            // registration.
            if (string.IsNullOrEmpty(ActionPath))
            {
                throw new ArgumentNullException("ExecutionCommand");
            }

            ITaskDefinition taskDefinition = _taskSchedulerClass.NewTask(0);
            taskDefinition.Settings.Hidden = true;
            taskDefinition.Principal.RunLevel = TaskRunLevel;
            taskDefinition.RegistrationInfo.Author = GlobalApplicationInfo.ProductName;
            taskDefinition.RegistrationInfo.Description = string.Format(
                LocalizedMessages.GetMessage(MessagesId.TaskDescription),
                GlobalApplicationInfo.ProductName);

            if (PlatformFeatureManager.Instance.HasFeature(PlatformFeature.UseConnectedStandbyInterfaceAPIs))
            {
                configureForConnectedStandby(taskDefinition);
            }

            string startBoundary;

            // The start boundary is today's midnight plus TimeOfDay in local time, formatted with
            // the invariant culture: a TimeOfDay of 2 h 30 min gives today's date followed by
            // T02:30:00.
            DateTime now = DateTime.Now;
            startBoundary = new DateTime(now.Year,
                DateTime.Now.Month,
                DateTime.Now.Day).Add(TimeOfDay).ToString(TaskSchedulerDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);

            // Only daily and weekly triggers are created; Monthly, Lastday and any other value
            // throw before anything is registered.
            switch (TaskFrequency)
            {
                case TaskFrequency.Daily:
                    IDailyTrigger dailyTrigger = taskDefinition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY) as IDailyTrigger;
                    dailyTrigger.StartBoundary = startBoundary;
                    dailyTrigger.DaysInterval = 1;
                    break;
                case TaskFrequency.Weekly:
                    IWeeklyTrigger weeklyTrigger = taskDefinition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY) as IWeeklyTrigger;
                    weeklyTrigger.StartBoundary = startBoundary;
                    weeklyTrigger.WeeksInterval = 1;
                    // One bit per weekday, with the bit index equal to the DayOfWeek value: Sunday
                    // is 1 and Saturday is 64.
                    weeklyTrigger.DaysOfWeek = (short)(1 << (int)DayOfWeek);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("TaskFrequency");
            }

            IExecAction action = taskDefinition.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC) as IExecAction;
            // User and group are set on the principal only when a group is given; userId is still
            // passed to registration below.
            if (groupId != null)
            {
                taskDefinition.Principal.GroupId = groupId;
                taskDefinition.Principal.UserId = userId;
            }
            taskDefinition.Settings.MultipleInstances = instancesPolicy;

            // Quotes added to allow file names with white spaces
            action.Path = "\"" + ActionPath + "\"";
            action.Arguments = actionArgs;

            // TASK_CREATE_OR_UPDATE replaces the definition of an existing task with the same
            // name, so repeated calls update it instead of failing.
            task = TaskFolder.RegisterTaskDefinition(taskName,
                taskDefinition,
                (int) _TASK_CREATION.TASK_CREATE_OR_UPDATE,
                userId,
                null,
                logonType,
                "");
        }

        /// <summary>
        /// Task scheduler Unscheduling
        /// </summary>
        public virtual void UnScheduleTask()
        {
            UnScheduleTask(TaskName);
        }

        /// <summary>
        /// Every failure, including a missing task or folder, is swallowed.
        /// </summary>
        protected void UnScheduleTask(string taskName)
        {
            try
            {
                TaskFolder.DeleteTask(taskName, default(int));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when the task already exists, so an existing schedule is never replaced by
        /// the disabled placeholder.
        /// </summary>
        public override void CreateAsDisabledIfTaskNotExist()
        {
            if (Task != null)
            {
                return;
            }
            CreateAsDisabledIfTaskNotExist(
                TaskName,
                ActionArguments,
                "System",
                null,
                _TASK_LOGON_TYPE.TASK_LOGON_SERVICE_ACCOUNT);
        }

        protected void CreateAsDisabledIfTaskNotExist(
            string taskName,
            string actionArguments,
            string userId,
            string groupId,
            _TASK_LOGON_TYPE logonType
            )
        {
            // Builds a hidden, disabled task with a daily trigger starting now, so the task exists
            // in the folder but does not run until it is enabled or rescheduled.
            ITaskDefinition taskDefinition = _taskSchedulerClass.NewTask(0);
            taskDefinition.Settings.Hidden = true;
            taskDefinition.Settings.Enabled = false;
            taskDefinition.Principal.RunLevel = TaskRunLevel;
            taskDefinition.RegistrationInfo.Author = GlobalApplicationInfo.ProductName;

            if (PlatformFeatureManager.Instance.HasFeature(PlatformFeature.UseConnectedStandbyInterfaceAPIs))
            {
                configureForConnectedStandby(taskDefinition);
            }

            string startBoundary;
            startBoundary = DateTime.Now.ToString(TaskSchedulerDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);

            IDailyTrigger dailyTrigger = taskDefinition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY) as IDailyTrigger;
            dailyTrigger.StartBoundary = startBoundary;
            dailyTrigger.DaysInterval = 1;

            IExecAction action = taskDefinition.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC) as IExecAction;
            if (groupId != null)
            {
                taskDefinition.Principal.GroupId = groupId;
                taskDefinition.Principal.UserId = userId;
            }

            // Quotes added to allow file names with white spaces
            action.Path = "\"" + ActionPath + "\"";
            action.Arguments = actionArguments;

            // Stores the registration in the Task backing field, though the next read of Task
            // looks the task up again.
            Task = TaskFolder.RegisterTaskDefinition(taskName,
                taskDefinition,
                (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE,
                userId,
                null,
                logonType,
                "");
        }

        /// <summary>
        /// A run also counts as missed when the task has run at least once and its last result is
        /// nonzero; a task that never ran is judged only by the base check.
        /// </summary>
        public override bool IsMissedSchedule
        {
            get
            {
                IRegisteredTask task = this.Task;
                return base.IsMissedSchedule ||
                    (task != null && task.LastTaskResult != 0 && this.LastTimeTaskRun != DateTime.MinValue);
            }
        }

        #endregion

        protected virtual string TaskName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// The default folder sits directly under the root folder; subclasses point this elsewhere.
        /// </summary>
        protected virtual string TaskFolderPath
        {
            get
            {
                return @"\" + LocalizedMessages.GetMessage(NonLocalizedMessagesId.SynoLorPath);
            }
        }

        protected virtual _TASK_RUNLEVEL TaskRunLevel
        {
            get
            {
                return _TASK_RUNLEVEL.TASK_RUNLEVEL_LUA;
            }
        }

        /// <summary>
        /// Looks the folder up on every access. If the service is not running, it is started and
        /// the lookup retried; an IOException makes it create the folder under the root. Failures
        /// of those retries go to the outer catches, and then a final lookup follows whose
        /// exceptions reach the caller. An ExternalException with any other code also falls through
        /// to that final lookup.
        /// </summary>
        protected ITaskFolder TaskFolder
        {
            get
            {
                try
                {
                    try
                    {
                        Logger.Verbose(string.Format("***Task folder path ='{0}'", TaskFolderPath));
                        return _taskSchedulerClass.GetFolder(TaskFolderPath);
                    }
                    catch (ExternalException e) // Failed to retrieve the list of tasks
                    {
                        if (e.ErrorCode == unchecked((int)TaskSchedulerNotRunning))
                        {
                            WindowsServiceAPIs.StartService(WindowsServiceAPIs.TaskSchedulerServiceName, 1);
                            return _taskSchedulerClass.GetFolder(TaskFolderPath);
                        }
                    }
                    catch (IOException) // Failed to retrieve the task list for the Microsoft\Windows\WindowsBackup folder
                    {
                        return _taskSchedulerClass.GetFolder(@"\").CreateFolder(TaskFolderPath, Missing.Value);
                    }
                }
                catch (ExternalException e1)
                {
                    if (e1.ErrorCode == unchecked((int)TaskSchedulerNotRunning)) // Failed to retrieve the list of tasks
                    {
                        WindowsServiceAPIs.StartService(WindowsServiceAPIs.TaskSchedulerServiceName, 1);
                    }
                }
                catch (Exception)
                {
                    Logger.SupportInfo(string.Format(SupportInfo.GetTaskFolderPathFails, TaskFolderPath));
                }

                return _taskSchedulerClass.GetFolder(TaskFolderPath);
            }
        }

        /// <summary>
        /// Looks the task up by TaskName on each read, so changes made outside this object are
        /// seen; any exception, including a missing task, yields null.
        /// </summary>
        protected IRegisteredTask Task
        {
            get
            {
                try
                {
                    _task = TaskFolder.GetTask(TaskName);
                }
                catch (Exception)
                {
                    return null;
                }

                return _task;
            }

            set { _task = value; }
        }

        /// <summary>
        /// Holds a registered task's schedule decoded from its first trigger, used to compare the
        /// live task against TaskData.
        /// </summary>
        public struct ScheduledData
        {
            public TaskFrequency ScheduledInterval { get; set; }
            public int ScheduledTimeOfDay { get; set; }
            public int ScheduledTimeOfDayMinutes { get; set; }

            public DayOfWeek ScheduledDayOfWeek { get; set; }
            public int ScheduledDayOfMonth { get; set; }

            public static ScheduledData FromTask(IRegisteredTask task)
            {
                ScheduledData ret;
                ret = new ScheduledData();
                // A task without a definition or triggers gives the default struct: hour, minute
                // and day of 0 and the interval's default value.
                if (task != null && task.Definition != null && task.Definition.Triggers != null)
                {
                    IEnumerator triggerEnumerator = task.Definition.Triggers.GetEnumerator();
                    if (triggerEnumerator.MoveNext())
                    {
                        ITrigger trigger = triggerEnumerator.Current as ITrigger;

                        DateTime dateTimeStart = DateTime.ParseExact(trigger.StartBoundary, TaskSchedulerDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                        ret.ScheduledTimeOfDay = dateTimeStart.Hour;
                        ret.ScheduledTimeOfDayMinutes = dateTimeStart.Minute;
                        switch (trigger.Type)
                        {
                            case _TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY:
                                if (trigger is IDailyTrigger)
                                {
                                    ret.ScheduledInterval = TaskFrequency.Daily;
                                }
                                break;
                            case _TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY:
                                if (trigger is IWeeklyTrigger)
                                {
                                    IWeeklyTrigger weeklyTrigger = trigger as IWeeklyTrigger;
                                    // Reverses the weekly mask with a base-2 log: a mask of 8
                                    // gives 3, Wednesday. With several bits set, truncation keeps
                                    // the highest one.
                                    ret.ScheduledDayOfWeek =(DayOfWeek)(int) Math.Log(weeklyTrigger.DaysOfWeek, 2);
                                    ret.ScheduledInterval = TaskFrequency.Weekly;
                                }
                                break;
                            case _TASK_TRIGGER_TYPE2.TASK_TRIGGER_MONTHLY:
                                if (trigger is IMonthlyTrigger)
                                {
                                    IMonthlyTrigger monthlyTrigger = trigger as IMonthlyTrigger;
                                    if (monthlyTrigger.RunOnLastDayOfMonth)
                                    {
                                        ret.ScheduledInterval = TaskFrequency.Lastday;
                                    }
                                    else
                                    {
                                        ret.ScheduledDayOfMonth = DayOfMonth(monthlyTrigger);
                                        ret.ScheduledInterval = TaskFrequency.Monthly;
                                    }
                                }
                                break;
                        }
                    }

                }
                return ret;
            }
        }

        /// <summary>
        /// Turns the monthly day bitmask into a day number, where bit n-1 stands for day n: a mask
        /// of 4 gives log2 4 = 2, plus 1, which is day 3. With several bits set, truncation keeps
        /// the highest day.
        /// </summary>
        protected static int DayOfMonth(IMonthlyTrigger monthlyTrigger)
        {
            return (int)(Math.Log(monthlyTrigger.DaysOfMonth, 2) + 1);
        }

        /// <summary>
        /// Stores the current Authenticode signature of ActionPath in TaskData, which
        /// CheckTaskSignature later compares against.
        /// </summary>
        public override void SaveTaskSignDetails()
        {
            this.TaskData.FileCertInfoObject = Authenticode.GetFileSignature(ActionPath);
        }

        /// <summary>
        /// Compares the executable's current signature with the saved one: a mismatch disables the
        /// task and returns false, and a match re-enables a task flagged compromised earlier.
        /// Errors, including a missing task, are logged and return false.
        /// </summary>
        public override bool CheckTaskSignature()
        {
            try
            {
                if (this.TaskData.FileCertInfoObject == null || !this.TaskData.FileCertInfoObject.FileExist) // Saved task signature is null or the executable no longer exists. In this case we save a new signature for the task.
                {
                    SaveTaskSignDetails();
                    return true;
                }

                if (this.TaskData.FileCertInfoObject.IsSign)
                {
                    var currentCertData = Authenticode.GetFileSignature(ActionPath);
                    bool isCompromised = !currentCertData.IsSignaturePartiallyEqualAndUpdate(this.TaskData.FileCertInfoObject);
                    if (isCompromised) // If true disable the task
                    {
                        Task.Enabled = false;
                    }
                    else if (this.TaskData.FileCertInfoObject.IsCompromised) // If the task was already compromised, we re-enable it. Relevant for a the PCDF package upgrade if valid signature exists we enable the Task out of stuck.
                    {
                        Task.Enabled = true;
                    }

                    this.TaskData.FileCertInfoObject.IsCompromised = isCompromised;
                    return !isCompromised;
                }
                // The executable was not signed up until now, we save its signature.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
                return false;
            }
        }

        private const string _taskSchedulerLogName = "Microsoft-Windows-TaskScheduler/Operational";

        public override void StartWatchingForUpdates()
        {
            StartWatchingForUpdates(null);
        }

        /// <summary>
        /// Filters on the event's TaskName data, which is the folder path and the name joined by a
        /// backslash: folder "\X" with name "A" matches the value "\X\A". A given taskName is ORed
        /// in, and any earlier watcher is stopped first, so an instance keeps at most one. The
        /// callback raises TaskUpdateEvent with Name even for events from taskName.
        /// </summary>
        protected void StartWatchingForUpdates(string taskName)
        {
            lock (_locker)
            {
                string filterXPath;

                filterXPath = @"*[EventData/Data[@Name=""TaskName""]=""" 
                    + TaskFolderPath + @"\" + TaskName + @"""]";

                if (!string.IsNullOrEmpty(taskName))
                {
                    filterXPath += @" or *[EventData/Data[@Name=""TaskName""]=""" 
                        + TaskFolderPath + @"\" + taskName + @"""]";
                }

                StopWatchingForUpdates();
                _windowsEventLogWatcher = new WindowsEventLogWatcher();
                _windowsEventLogWatcher.StartWatchingForUpdates(
                    _taskSchedulerLogName,
                    filterXPath,
                    (o, args) =>
                        {
                            if (TaskUpdateEvent != null)
                            {
                                TaskUpdateEvent(Name);
                            }
                        }
                    );

            }
        }

        /// <summary>
        /// A repeated call finds the field null and returns.
        /// </summary>
        public override void StopWatchingForUpdates()
        {
            lock (_locker)
            {
                if (_windowsEventLogWatcher == null)
                {
                    return;
                }
                _windowsEventLogWatcher.StopWatchingForUpdates();
                _windowsEventLogWatcher = null;
            }
        }

        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// OnChanged drops file events that arrive within this one-second window after the last
        /// raised one.
        /// </summary>
        private TimeSpan _minTimeBetweenFileChanged = new TimeSpan(0, 0, 1);
        private DateTime _lastTimeFileChanged = DateTime.MinValue;

        /// <summary>
        /// StopWatchingForUpdates takes the same lock again, which C# lock allows on the same
        /// thread. Resources are released once, but base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_locker)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        // Dispose all managed resources.
                        StopWatchingForUpdates();
                        if (_fileSystemWatcher != null)
                        {
                            _fileSystemWatcher.Dispose();
                            _fileSystemWatcher = null;
                        }

                        if (_windowsEventLogWatcher != null)
                        {
                            _windowsEventLogWatcher.Dispose();
                            _windowsEventLogWatcher = null;
                        }
                    }

                    // Note disposing has been done.
                    _disposed = true;
                }
                // Call base class implementation.
                base.Dispose(disposing);
            }
        }

        public WindowsTaskSchedulerTask.ScheduledData ScheduledTaskData
        {
            get
            {
                return WindowsTaskSchedulerTask.ScheduledData.FromTask(Task);
            }
        }

        /// <summary>
        /// Created once per instance. ActionPath is expanded and split, so the watcher covers only
        /// that file name in its directory: %windir%\system32\defrag.exe watches defrag.exe in the
        /// expanded system32 folder. Failures are logged as warnings.
        /// </summary>
        private void CreateFileWatcher()
        {
            try
            {
                if (_fileSystemWatcher == null)
                {
                    _fileSystemWatcher = new FileSystemWatcher();

                    string expandPath = Environment.ExpandEnvironmentVariables(ActionPath);
                    string fileName = Path.GetFileName(expandPath);
                    string directory = Path.GetDirectoryName(expandPath);

                    _fileSystemWatcher.Path = directory;
                    _fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime | NotifyFilters.FileName;
                    _fileSystemWatcher.Filter = fileName;
                    _fileSystemWatcher.Changed += new FileSystemEventHandler(OnChanged);
                    _fileSystemWatcher.Created += new FileSystemEventHandler(OnChanged);
                    _fileSystemWatcher.Deleted += new FileSystemEventHandler(OnChanged);
                    _fileSystemWatcher.Renamed += new RenamedEventHandler(OnRenamed);

                    _fileSystemWatcher.EnableRaisingEvents = true;
                }
            }
            catch (Exception e)
            {
                Logger.Warning("Could not create a file system watcher for the task " + TaskName);
                Logger.Warning(e);
            }
        }

        // Define the event handlers.
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // The first event always passes, because the last time starts at MinValue; the
            // timestamp moves only when an event is raised, so events at 0 s, 0.5 s and 1.2 s
            // raise at 0 s and 1.2 s.
            if (TaskUpdateEvent != null && DateTime.Now - _lastTimeFileChanged > _minTimeBetweenFileChanged)
            {
                TaskUpdateEvent(Name);
                _lastTimeFileChanged = DateTime.Now;
            }
        }

        private void OnRenamed(object source, RenamedEventArgs e)
        {
            // Renames are raised without the one-second throttle.
            if (TaskUpdateEvent != null)
            {
                TaskUpdateEvent(Name);
            }
        }

        #region virtual
        public virtual string ActionPath
        {
            get
            {
                return _actionPath;
            }

            set
            {
                _actionPath = value;
            }
        }

        public virtual string ActionArguments
        {
            get
            {
                return _actionArguments;
            }

            set
            {
                _actionArguments = value;
            }
        }

        /// <summary>
        /// The base task is always enabled; subclasses narrow this.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each action must match ActionArguments, where both empty counts as a match, and
        /// ActionPath either bare or wrapped in the quotes that ScheduleTask adds; a missing task
        /// is inconsistent.
        /// </summary>
        public virtual bool IsActionConsistent
        {
            get
            {
                bool consistent = true;

                if (Task == null)
                {
                    return false;
                }
                
                foreach (IExecAction action in Task.Definition.Actions)
                {
                    if (action.Type.Equals(typeof(IExecAction)))
                    {
                        break;
                    }
                    consistent &=
                        (((string.IsNullOrEmpty(action.Arguments) && string.IsNullOrEmpty(ActionArguments))
                        ||
                        (action.Arguments != null && action.Arguments.Equals(ActionArguments)))
                        &&
                            ((action.Path != null)
                            &&
                            ((action.Path.Equals(ActionPath) || (action.Path.Equals("\"" + ActionPath + "\"")))))
                                );
                }
                return consistent;
            }
        }
        #endregion
    }
}
