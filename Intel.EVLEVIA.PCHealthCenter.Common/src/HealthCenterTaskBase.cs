/*
 * Models one scheduled upkeep task and turns its stored TaskData, plus the run and schedule times
 * that subclasses supply, into a combined TaskStatus flag set. Subclasses provide LastTimeTaskRun,
 * NextTimeScheduled, Enabled and the consistency check. The base class derives the configured,
 * missed, incomplete and failed conditions from those values and from the last known successful
 * run. The ignore setters, Ignore and IsLogMessageForErrorRequired all share the ignore fields in
 * TaskData. Setting TaskSchedulingSettingDate resets the failure-warning bookkeeping.
 */
using System;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    public abstract class HealthCenterTaskBase : IDisposable
    {
        
        /// <summary>
        /// The name, type, frequency and times are copied once here, so later changes to these
        /// TaskData values do not show in these properties. The scheduling date and the ignore
        /// flags are read from TaskData on every access.
        /// </summary>
        protected HealthCenterTaskBase(TaskData taskData, ILogger logger)
        {
            Logger = logger;
            TaskData = taskData;

            Name = taskData.Name;
            TaskType = taskData.TaskType;
            TaskFrequency = taskData.TaskFrequency;
            TimeOfDay = taskData.TimeOfDay;
            DayOfWeek = taskData.DayOfWeek;
            IsPcHealthTask = taskData.IsPcHealthTask;
        }

        public TaskData TaskData { get; protected set; }
        
        public string Name { get; protected set; }

        public TaskType TaskType { get; protected set; }

        public TaskFrequency TaskFrequency { get; protected set; }

        public TimeSpan TimeOfDay { get; protected set; }

        public DayOfWeek DayOfWeek { get; protected set; }

        public bool IsPcHealthTask { get; set; }

        public DateTime TaskSchedulingSettingDate
        {
            get { return TaskData.TaskSchedulingSettingDate; }
            // Changing the scheduling date starts a new failure window, so the last warning time
            // and the sent flag are cleared and the next failure is reported again.
            set
            {
                TaskData.TaskSchedulingSettingDate = value;
                TaskData.LastUnsucesfullWarning = DateTime.MinValue;
                TaskData.TaskFailedErrorMessageWasSent = false;
            }
        }


        public bool TaskFailed
        {
            get
            {
                // The failure window starts at the later of the scheduling date and the last
                // success, and a tie uses the scheduling date. For example, with the date set 20
                // days ago and the last success 30 days ago, the window starts 20 days ago.
                DateTime schedulingTime = (TaskData.LastKnownSuccesfullRun <= TaskSchedulingSettingDate) ? TaskData.TaskSchedulingSettingDate : TaskData.LastKnownSuccesfullRun;
                // Each read of TaskFailed stores the whole elapsed days here as a side effect.
                TimeFromLastSuccessfulRun = (DateTime.Now.Subtract(schedulingTime)).Days;
                // Monthly tasks fail after 45 days and every other frequency after 14, and exactly
                // 14 days already counts as failed. The frequency is read from TaskData, not from
                // the copied property.
                var timeForFailureInDays = TaskData.TaskFrequency == TaskFrequency.Monthly ? UnsuccesfullMonthlyTaskPeriodAlert : UnsuccesfullTaskPeriodAlert;
                return TimeFromLastSuccessfulRun >= timeForFailureInDays;
            }
        }
        
        public virtual TaskStatus State
        {
            get
            {
                try
                {
                    // Flags are combined with bitwise OR, starting from NotConfigured. The ignore
                    // flags are added first, so they are present whatever the task's condition.
                    TaskStatus newState = TaskStatus.NotConfigured;

                    if (TaskData.IgnoreMisconfiguration)
                        newState |= TaskStatus.IgnoreMisconfigured;

                    if (TaskData.IgnoreFailure)
                        newState |= TaskStatus.IgnoreFailed;

                    if (TaskData.IgnoreIncomplete)
                        newState |= TaskStatus.IgnoreIncomplete;

                    if (TaskData != null && TaskData.FileCertInfoObject != null && TaskData.FileCertInfoObject.IsCompromised)
                        newState |= TaskStatus.Compromised;

                    if (!Enabled)
                    {
                        newState |= TaskStatus.Disabled;
                    }

                    if (!IsConfigurationConsistent)
                    {
                        newState |= TaskStatus.Uninitialized; //Misconfigured
                    }

                    // A running task returns early, so Configured, Incomplete and Ok are never
                    // added while it runs.
                    if (IsTaskRunning)
                    {
                        newState |= TaskStatus.Running;
                        return newState;
                    }

                    if (IsConfigured)
                    {
                        newState |= TaskStatus.Configured;
                    }

                    if (IsIncomplete)
                    {
                        newState |= TaskStatus.Incomplete;
                        // TaskWasNeverSucceeded is set only together with Incomplete.
                        if (TaskFailed)
                        {
                            newState |= TaskStatus.TaskWasNeverSucceeded;
                        }
                    }

                    // Ok is added only when InErrorState finds no error among the flags gathered
                    // so far.
                    if (!newState.InErrorState())
                        newState |= TaskStatus.Ok;

                    return newState;
                }
                catch (Exception e)
                {
                    // Any exception from the subclass getters is logged, and the state becomes
                    // Uninitialized alone, dropping every other flag.
                    Logger.Error(e);
                    return TaskStatus.Uninitialized;
                }
            }
        }

        public bool IsConfigured
        {
            get
            {
                // A task counts as configured only when both the derived last scheduled time and
                // the last run are strictly earlier than the scheduling date, meaning nothing has
                // happened since the settings changed.
                DateTime lastTimeScheduled = LastTimeScheduled;
                return (lastTimeScheduled.CompareTo(TaskSchedulingSettingDate) < 0) && 
                         (LastTimeTaskRun.CompareTo(TaskSchedulingSettingDate) < 0);
            }
        }

        public virtual bool IsIncomplete
        {
            // A task is incomplete when something has run or been scheduled since the settings
            // date and the run is now overdue by IsMissedSchedule.
            get { return !IsConfigured && IsMissedSchedule; }
        }

        private const int UnsuccesfullTaskPeriodAlert = 14;
        
        private const int UnsuccesfullMonthlyTaskPeriodAlert = 45;

        public TaskStatus ReportedState { get; set; }

        public DateTime ReportedLastTimeTaskRun { get; set; }

        public virtual DateTime LastTimeScheduled 
        { 
            get 
            {
                // Steps back one interval from the next run. A MinValue next run stays MinValue,
                // because AddDays with a negative value on MinValue would throw. For example,
                // Daily gives 1 day, so a next run at 10:00 tomorrow yields 10:00 today.
                return (NextTimeScheduled == DateTime.MinValue) ? DateTime.MinValue : NextTimeScheduled.AddDays(-GetIntervalLengthInDays());
            }
        }
        public DateTime ReportedNextTimeScheduled { get; set; }

        public virtual int NextScheduleInterval { get { return GetIntervalLengthInDays(); } }
       
        public virtual string LastError { get { return null; } }
       
        public abstract DateTime LastTimeTaskRun { get; }

        public abstract DateTime NextTimeScheduled { get; }


        public TaskUpdateEvent TaskUpdateEvent;

        public abstract void ScheduleTask();

        public abstract bool IsConfigurationConsistent { get; }

        private bool _disposed;

        public abstract bool Enabled { get; }

#region DisposePattern
        /// <summary>
        /// Called with true from Dispose and with false from the finalizer; the base class only
        /// marks the object as disposed, once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            //Only dispose once
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        ~HealthCenterTaskBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After explicit disposal the finalizer is suppressed, so Dispose(false) does not run
            // again.
            GC.SuppressFinalize(this);
        }

#endregion
        
        public abstract void StartWatchingForUpdates();
        
        public abstract void StopWatchingForUpdates();

        /// <summary>
        /// The day count feeds both NextScheduleInterval and LastTimeScheduled, and both monthly
        /// kinds share 63. An unknown frequency throws, which State catches and turns into
        /// Uninitialized.
        /// </summary>
        private int GetIntervalLengthInDays()
        {
            switch (TaskFrequency)
            {
                case TaskFrequency.Daily:
                    return 1;

                case TaskFrequency.Weekly:
                    return 7;

                case TaskFrequency.EveryTwoWeeks:
                    return 14;

                case TaskFrequency.Monthly:
                case TaskFrequency.OnSystemInstallRepairAndEveryMonth:
                    return 63;

                default:
                    throw new ArgumentOutOfRangeException("TaskFrequency");
            }
        }

        protected ILogger Logger{get; private set;}
        
        public virtual void CreateAsDisabledIfTaskNotExist()
        {}

        public virtual void SaveTaskSignDetails()
        {}

        /// <summary>
        /// The base implementation always accepts the signature.
        /// </summary>
        public virtual bool CheckTaskSignature()
        {
            return true;
        }
        
        public virtual void StartFileSystemWatcher()
        {}
        
        public virtual bool IsMissedSchedule
        {
            get
            {
                DateTime now = DateTime.Now;
                // A schedule is missed only when both the last run and the last known success are
                // older than the interval. For example, with Daily (1 day), a last run 3 days ago
                // but a success 12 hours ago is not missed.
                return (now.Subtract(LastTimeTaskRun) > TimeSpan.FromDays(NextScheduleInterval) &&
                       (DateTime.Now.Subtract(TaskData.LastKnownSuccesfullRun) > TimeSpan.FromDays(NextScheduleInterval)));
            }
        }
        
        public virtual bool Running { get { return false; } }
        
        public virtual bool Run()
        {
            return true;
        }

        public bool Ignore
        {
            get
            {
                bool incomplete = IsIncomplete;
                bool failure = TaskFailed;
                bool misconfig = !IsConfigurationConsistent;


                // The first branch ignores a failure or incomplete state the user chose to ignore,
                // unless an unignored misconfiguration exists. For example, failed with
                // IgnoreFailure, incomplete without IgnoreIncomplete, and a consistent
                // configuration still returns true.
                if (failure && TaskData.IgnoreFailure ||
                    incomplete && TaskData.IgnoreIncomplete)
                {
                    return ((!misconfig || TaskData.IgnoreMisconfiguration));
                }
                else if (TaskData.IgnoreMisconfiguration &&
                    (misconfig && (!failure || TaskData.IgnoreFailure) &&
                    (!incomplete || TaskData.IgnoreIncomplete)))
                {
                    return true;
                }
                // A task with no problem at all is not ignored.
                return false;
            }
        }

        public bool IgnoreFailure
        {
            set
            {
                TaskData.IgnoreFailure = value;
                // Ignoring records the next scheduled time and the current time as the baseline
                // for TaskFailedAgain, and clearing resets both to MinValue.
                TaskData.IgnoreNextTimeScheduled = value ? NextTimeScheduled : DateTime.MinValue;
                TaskData.IgnoreDate = value ? DateTime.Now : DateTime.MinValue;
            }
        }
        public bool IgnoreIncomplete
        {
            set
            {
                TaskData.IgnoreIncomplete = value;
                // Both setters write the same baseline fields, so the later call overwrites the
                // earlier baseline.
                TaskData.IgnoreNextTimeScheduled = value ? NextTimeScheduled : DateTime.MinValue;
                TaskData.IgnoreDate = value ? DateTime.Now : DateTime.MinValue;
            }
        }

        public bool IsLogMessageForErrorRequired
        {
            get
            {
                // A warning is always logged the first time. After that, it repeats only if the
                // user ignored the failure and TaskFailedAgain reports progress. Without an
                // ignore, it does not repeat until TaskSchedulingSettingDate clears the flag.
                if (TaskData.TaskFailedErrorMessageWasSent)
                {
                    if (!TaskData.IgnoreFailure)
                    {
                        return false;
                    }
                    else
                    {
                        return TaskFailedAgain;
                    }
                }
                return true;
            }
        }

        public bool TaskFailedAgain
        {
            get
            {
                // True when the schedule has advanced past the next time recorded at ignore, or
                // when the task ran after the ignore date. With MinValue baselines, any real next
                // or last run makes this true.
                bool nextScheduledFlag = TaskData.IgnoreNextTimeScheduled < NextTimeScheduled;
                bool ignoreDateFlag = TaskData.IgnoreDate < LastTimeTaskRun;

                bool taskFailedAgain = (nextScheduledFlag || ignoreDateFlag);
                return taskFailedAgain;
            }

        }

        /// <summary>
        /// Only TaskFailed sets this value, so it holds the day count from the most recent read of
        /// TaskFailed.
        /// </summary>
        public int TimeFromLastSuccessfulRun { get; set; }

        public virtual bool IsTaskRunning
        {
            // Defaults to Running, which is always false in the base class.
            get { return Running; } 
        }
    }

}
