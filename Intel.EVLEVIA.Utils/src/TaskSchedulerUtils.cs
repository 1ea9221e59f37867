/*
 * Creates and registers Windows Task Scheduler tasks through the TaskScheduler COM interop, and
 * removes them again. The static constructor connects one shared scheduler object before any
 * method runs. ScheduleTask turns a TaskDataBase into a hidden daily task and registers it in the
 * folder that GetTaskFolder resolves, unless a task of that name already exists. GetTaskFolder
 * recovers from a stopped scheduler service by starting it, and from a missing folder by creating
 * it under the root. Every public method catches its own exceptions, so callers get no error
 * signal apart from the log and TaskExists returning false.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using TaskScheduler;

namespace Intel.EVLEVIA.Utils
{
    public class TaskSchedulerUtils
    {
        #region Constants
        protected const string TaskSchedulerDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Matched against ExternalException.ErrorCode after an unchecked cast, because the value
        /// is above int.MaxValue.
        /// </summary>
        private const uint TaskSchedulerNotRunning = 0x80041315;

        #endregion

        private static readonly TaskSchedulerClass TaskSchedulerClass;

        static TaskSchedulerUtils()
        {
            TaskSchedulerClass = new TaskSchedulerClass();
            // With all arguments null, Connect uses the local computer and the current user's
            // credentials. If it throws, the type fails to initialize and every later call throws
            // TypeInitializationException.
            TaskSchedulerClass.Connect(null, null, null, null);
        }

        /// <summary>
        /// Any exception counts as absent, so a scheduler or folder failure is reported as false in
        /// the same way as a missing task.
        /// </summary>
        public static bool TaskExists(TaskDataBase taskData)
        {
            try
            {
                ITaskFolder task = GetTaskFolder(taskData.TaskFolderPath);
                task.GetTask(taskData.TaskName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static void ScheduleTask(TaskDataBase taskData)
        {
            try
            {
                EvleviaLogger.Instance.Verbose("Scheduling " + taskData.TaskName);

                // Check if task already exists
                if (TaskExists(taskData))
                {
                    EvleviaLogger.Instance.Verbose("Scheduling " + taskData.TaskName + " already exists");
                    // An existing task is left untouched, so changed settings in taskData apply
                    // only after UnscheduleTask removes the old task.
                    return;
                }

                //Make task schedular task
                ITaskDefinition myTask = TaskSchedulerClass.NewTask(0);
                myTask.Settings.Hidden = true;
                myTask.Settings.StartWhenAvailable = true;
                //start and keep running on battery power
                myTask.Settings.DisallowStartIfOnBatteries = false;
                myTask.Settings.StopIfGoingOnBatteries = false;
                myTask.Settings.MultipleInstances = taskData.TaskInstancesPolicy;
                myTask.Principal.RunLevel = taskData.TaskRunLevel;

                //set author name
                myTask.RegistrationInfo.Author = taskData.ProductName;
                //set description.
                myTask.RegistrationInfo.Description =
                    string.Format(LocalizedMessages.GetMessage(MessagesId.HealthCenterTaskSchedulerTasksDescription), taskData.ProductName);

                // The first run is measured from the local time of this call: with
                // FirstRunDelayDays 2, a call at 09:15 gives a start two days later at 09:15, then
                // every TaskFrequencyInDays days.
                DateTime configDateTime = DateTime.Now.AddDays(taskData.FirstRunDelayDays);

                //set trigger
                string trigger =
                    configDateTime.ToString(TaskSchedulerDateTimeFormat,
                                            (IFormatProvider)
                                            System.Globalization.CultureInfo.InvariantCulture);
                IDailyTrigger dailyTrigger;

                // If the created trigger is not an IDailyTrigger, 'as' yields null and the next
                // assignment throws, which the catch below logs.
                dailyTrigger = myTask.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY) as IDailyTrigger;
                EvleviaLogger.Instance.Verbose("Start date in  " + taskData.FirstRunDelayDays + " days is at " +
                                           trigger);
                EvleviaLogger.Instance.Verbose("Runs every " + taskData.TaskFrequencyInDays +" days");
                dailyTrigger.StartBoundary = trigger;
                dailyTrigger.DaysInterval = taskData.TaskFrequencyInDays;
                EvleviaLogger.Instance.Verbose("Creating the trigger ");

                //set the program to launch
                IExecAction execAction;
                execAction = myTask.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC) as IExecAction;
                EvleviaLogger.Instance.Verbose("Running " + taskData.ActionPath);
                execAction.Path = taskData.ActionPath;
                execAction.Arguments = taskData.Arguments;

                // CREATE_OR_UPDATE replaces a task of the same name, and the password is passed as
                // null, so UserId and LogonType alone decide the account.
                GetTaskFolder(taskData.TaskFolderPath).
                    RegisterTaskDefinition(taskData.TaskName,
                                           myTask,
                                           (int) _TASK_CREATION.TASK_CREATE_OR_UPDATE,
                                           taskData.UserId,
                                           null,
                                           taskData.LogonType); // need a user id unless we are using SYSTEM or LOCAL_SERVICE

                EvleviaLogger.Instance.Verbose("Scheduling " + taskData.TaskName + " DONE");
            }
            catch (Exception e)
            {
                // Failures are only logged, so the caller cannot tell whether the task was
                // registered.
                EvleviaLogger.Instance.Error(e, "Scheduling " + taskData.TaskName + " failed");
            }


        }

        public static void UnscheduleTask(TaskDataBase taskData)
        {
            try
            {
                // Every error is swallowed, including a task or folder that does not exist, so the
                // call never throws.
                GetTaskFolder(taskData.TaskFolderPath).DeleteTask(taskData.TaskName, 0);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The first GetFolder is retried after starting the service when the error is 'not
        /// running', and an IOException leads to creating the folder. Errors from that retry or
        /// creation reach the outer catches, which start the service again or log support info. A
        /// different ExternalException code falls through both inner branches. In every path that
        /// does not return early, the final GetFolder runs and may throw to the caller.
        /// </summary>
        protected static ITaskFolder GetTaskFolder(string taskFolderPath)
        {
            try
            {
                try
                {
                    return TaskSchedulerClass.GetFolder(taskFolderPath);
                }
                catch (ExternalException e)
                {
                    if (e.ErrorCode == unchecked((int)TaskSchedulerNotRunning))
                    {
                        WindowsServiceAPIs.StartService(WindowsServiceAPIs.TaskSchedulerServiceName, 1);
                        return TaskSchedulerClass.GetFolder(taskFolderPath);
                    }
                }
                catch (IOException)
                {
                    // The path is created relative to the root folder, and Type.Missing leaves the
                    // folder's security descriptor at its default.
                    return TaskSchedulerClass.GetFolder(@"\").CreateFolder(taskFolderPath, Type.Missing);
                }
            }
            catch (ExternalException e)
            {
                if (e.ErrorCode == unchecked((int)TaskSchedulerNotRunning))
                {
                    WindowsServiceAPIs.StartService(WindowsServiceAPIs.TaskSchedulerServiceName, 1);
                }
            }
            catch (Exception)
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.GetTaskFolderPathFails, taskFolderPath));
            }
            return TaskSchedulerClass.GetFolder(taskFolderPath);
        }
    }

    /// <summary>
    /// Settings that ScheduleTask copies into a task definition and that every method uses to find
    /// the task by folder and name.
    /// </summary>
    public class TaskDataBase
    {
        public _TASK_LOGON_TYPE LogonType { get; set; }
        public string ProductName { get; set; }
        public string UserId { get; set; }
        public string ActionPath { get; set; }
        public string Arguments { get; set; }
        public string TaskName { get; set; }
        public virtual string TaskFolderPath
        {
            // Every instance resolves to a folder directly under the root whose name comes from
            // the message table, unless a subclass overrides it.
            get { return @"\" + LocalizedMessages.GetMessage(NonLocalizedMessagesId.ProgramDataFolderName); }
        }
        public _TASK_RUNLEVEL TaskRunLevel { get; set; }
        /// <summary>
        /// Typed as short because it is assigned directly to IDailyTrigger.DaysInterval.
        /// </summary>
        public short TaskFrequencyInDays { get; set; }
        public int FirstRunDelayDays { get; set; }
        /// <summary>
        /// Defaults to IGNORE_NEW, so a trigger that fires while an instance is still running does
        /// not start a second one.
        /// </summary>
        private _TASK_INSTANCES_POLICY _taskInstancesPolicy = _TASK_INSTANCES_POLICY.TASK_INSTANCES_IGNORE_NEW;
        public _TASK_INSTANCES_POLICY TaskInstancesPolicy
        {
            get
            {
                return _taskInstancesPolicy;
            }
            set
            {
                _taskInstancesPolicy = value;
            }
        }

    }
}
