/*
 * Follows the scheduled Windows backup task on Windows 8 and earlier and keeps a matching task
 * registered in the health centre. The constructor describes a weekly backup task and, if the
 * shared context holds no task yet, creates one that starts out disabled when absent. Each task
 * update compares the task's Enabled flag with the stored state. It either registers the task,
 * which moves the state to Configured, or unregisters it, which moves the state to NotConfigured.
 * Every state change detaches this object from task updates before the owner builds its
 * replacement.
 */
using System;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using TaskStatus = Intel.EVLEVIA.ServiceManager.Common.TaskStatus;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    internal class BackupRecoverStateConfiguredInTheOffice : BackupRecoverStateBase
    {
        private readonly TaskData _taskData;

        public BackupRecoverStateConfiguredInTheOffice(BackupRecoverContext context) : base(context)
        {
            _taskData = new TaskData { Name = LocalizedMessages.GetMessage(MessagesId.WindowsBackupTaskName), TaskType = TaskType.BackupRestore, TaskFrequency = TaskFrequency.Weekly, IsPcHealthTask = false };

            if (Context.WindowsBackupRestoreTask == null)
            {
                Context.WindowsBackupRestoreTask = new WindowsBackupRestoreTask(_taskData, Context.Logger);
                Context.WindowsBackupRestoreTask.CreateAsDisabledIfTaskNotExist();
            }
        }

        public override void Start()
        {
            // When not yet configured, runs one update at once, so a backup task that is already
            // enabled is picked up without waiting for it to change. If that changes the state,
            // this object has been replaced and its successor has started, so it stops here.
            if (Context.Data.BackupRecoverConfigurationState == BackupRecoverConfigurationState.NotConfigured)
            {
                WindowsBackupRestoreTaskUpdate(null);
                if (Context.Data.BackupRecoverConfigurationState != BackupRecoverConfigurationState.NotConfigured)
                    return;
            }
            Context.WindowsBackupRestoreTask.TaskUpdateEvent += WindowsBackupRestoreTaskUpdate;
            try
            {
                Context.WindowsBackupRestoreTask.StartWatchingForUpdates();
            }
            catch (Exception ex)
            {
                // Watching needs the Windows event log; the task's updates are then not followed.
                Context.Logger.Warning(ex, "Could not watch the task " + _taskData.Name);
            }
            base.Start();
        }


        protected override void WindowsBackupRestoreTaskUpdate(string name)
        {
            if (Context.Data.BackupRecoverConfigurationState == BackupRecoverConfigurationState.NotConfigured)
            {
                if (Context.WindowsBackupRestoreTask.Enabled)
                {
                    SetOrCheckHealthCenterTask();
                    BackupRecoverStateChange(BackupRecoverConfigurationState.Configured);
                }
            }
            else
            {
                // A task owned by the health centre itself is left untouched.
                var task = GetHealthCenterTask();
                if (task != null && task.IsPcHealthTask)
                    return;
                if (Context.WindowsBackupRestoreTask.Enabled)
                {
                    SetOrCheckHealthCenterTask();
                    return;
                }
                // The backup task has been disabled, so the health-centre copy is withdrawn and
                // the state drops back to NotConfigured.
                UnregisterHealthCenterTask();
                BackupRecoverStateChange(BackupRecoverConfigurationState.NotConfigured);
            }
        }

        internal override void Unconfigure()
        {
            UnregisterHealthCenterTask();
        }

        protected void SetOrCheckHealthCenterTask()
        {
            var task = GetHealthCenterTask();
            
            // With no health-centre task, one is registered only if none is recorded as
            // registered. An existing task that is inconsistent is re-registered from the Windows
            // schedule, unless the health centre owns it; in that case its own data is
            // rescheduled.
            if (task == null)
            {
                if (!Context.Data.TaskRegistered)
                {
                    SetHealthCenterTaskData();
                }
            }
            else
            {
                if (!task.IsConfigurationReallyConsistent)
                {
                    TasksFactory.GetTask(_taskData, Context.Logger);
                    if (!task.IsPcHealthTask)
                    {
                        SetHealthCenterTaskData();
                    }
                    else
                    {
                        var data = task.TaskData;
                        Context.HealthCenter.ScheduelTask(data);
                    }
                }
                // Any existing task, consistent or not, is marked as registered, the missing-task
                // severity goes back to Normal, and the combined state is posted.
                Context.Data.TaskRegistered = true;
                Context.ServiceData.Save();
                Context.SeverityStateBookkeeper.Set(MessagesId.TaskMissingIsNotConfiguredInTheSchedulerLibrary.ToString(),
                                SeverityLevel.Normal);
                Context.Messages.AddMessage(BackupRecoverImpl.ApplicationId, MessagesId.None,
                                            MessagesId.None,
                                            SeverityLevel.Normal,
                                            Context.SeverityStateBookkeeper.State);
            }
        }

        private void SetHealthCenterTaskData()
        {
            var task = (WindowsBackupRestoreTask)TasksFactory.GetTask(_taskData, Context.Logger);
            // Only an enabled task supplies a schedule; for a disabled one nothing is registered
            // and TaskRegistered stays as it was.
            if (task.Enabled)
            {
                // ScheduledTimeOfDay is read as hours, so a value of 20 gives a time of day of
                // 20:00.
                _taskData.TimeOfDay = TimeSpan.FromHours(task.ScheduledTaskData.ScheduledTimeOfDay);
                _taskData.DayOfWeek = task.ScheduledTaskData.ScheduledDayOfWeek;
                _taskData.TaskFrequency = task.ScheduledTaskData.ScheduledInterval;
                Context.HealthCenter.ScheduelTask(_taskData);
                Context.Data.TaskRegistered = true;
                Context.ServiceData.Save();
            }
        }
        protected WindowsBackupRestoreTask GetHealthCenterTask()
        {
            // Returns the first BackupRestore task the health centre lists, or null when there is
            // none or it is not a WindowsBackupRestoreTask.
            return Context.HealthCenter.EnumerateTasks().Find(task => task.TaskType == TaskType.BackupRestore) as WindowsBackupRestoreTask;
        }

        public void UnregisterHealthCenterTask()
        {
            var task = GetHealthCenterTask();
            // Unregistering means rescheduling with TaskFrequency.None. Tasks owned by the health
            // centre stay scheduled, but TaskRegistered is cleared either way.
            if (task != null && !task.IsPcHealthTask)
            {
                var taskData = GetHealthCenterTask().TaskData;
                taskData.TaskFrequency = TaskFrequency.None;
                Context.HealthCenter.ScheduelTask(taskData);
            }
            Context.Data.TaskRegistered = false;
            Context.ServiceData.Save();
        }
        public override void BackupRecoverStateChange(BackupRecoverConfigurationState state)
        {
            // Detaching first stops this object from reacting to task updates once the owner has
            // replaced it.
            Context.WindowsBackupRestoreTask.TaskUpdateEvent -= WindowsBackupRestoreTaskUpdate;
            base.BackupRecoverStateChange(state);
        }
    }
}
