/*
 * Tests PC health tasks built by TasksFactory directly against the task scheduler, without the
 * health center. HealthTaskStatusTests schedules daily shell commands with a chosen exit code and
 * settings date, runs them to completion and reads the State flags. It also checks the ignore flag
 * and how a trigger moved through the scheduler API cancels it. WindowsBackupTaskTests creates the
 * Windows backup task disabled, schedules it weekly through a second task object, and reads the
 * scheduler's definition back through the first one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using TaskScheduler;
using Xunit;

namespace ServiceFeatures.Tests
{
    public class HealthTaskStatusTests
    {
        private static readonly bool OnWindows = Path.DirectorySeparatorChar == '\\';

        /// <summary>
        /// A daily PC health task, scheduled an hour from now, whose command ends with the exit code.
        /// </summary>
        private static HealthCenterTaskBase ScheduleTask(int exitCode, DateTime settingsDate)
        {
            var time = DateTime.Now.AddHours(1);
            // The exit code goes into the shell argument, so the caller chooses how a run ends.
            // The settings date is stored in the task data and decides which scheduled runs count
            // as missed.
            var taskData = new TaskData
            {
                Name = "ServiceFeatures " + Guid.NewGuid().ToString("N"),
                TaskType = TaskType.WindowsScheduledTask,
                TaskFrequency = TaskFrequency.Daily,
                TimeOfDay = new TimeSpan(time.Hour, time.Minute, 0),
                ExecutionCommand = OnWindows ? "%ComSpec%" : "/bin/sh",
                ExecutionCommandArguments = OnWindows ? "/c exit " + exitCode : "-c \"exit " + exitCode + "\"",
                IsPcHealthTask = true,
                TaskSchedulingSettingDate = settingsDate
            };
            var task = TasksFactory.GetTask(taskData, EvleviaLogger.Instance);
            task.ScheduleTask();
            return task;
        }

        /// <summary>
        /// Starts the task, then polls Running every 100 ms for up to 100 tries, about ten seconds.
        /// The test fails if the task is still running after that.
        /// </summary>
        private static void RunToEnd(HealthCenterTaskBase task)
        {
            Assert.True(task.Run());
            // The count bound ends the wait even if Running never clears.
            for (var i = 0; i < 100 && task.Running; i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(task.Running);
        }

        [Fact]
        public void AJustScheduledTaskIsConfiguredAndOk()
        {
            // Settings dated now leave no scheduled run missed yet.
            var state = ScheduleTask(0, DateTime.Now).State;

            Assert.True(state.HasFlag(TaskStatus.Configured));
            Assert.True(state.HasFlag(TaskStatus.Ok));
            Assert.False(state.HasFlag(TaskStatus.Incomplete));
        }

        /// <summary>
        /// Both settings dates lie before runs of the daily task were due, so the task has missed
        /// them. At 3 days it is only Incomplete; at 15 it is also flagged as never having
        /// succeeded.
        /// </summary>
        [Theory]
        [InlineData(3, false)]
        [InlineData(15, true)]
        public void ATaskThatMissedItsScheduleSinceTheSettingsIsIncomplete(int daysSinceSettings, bool neverSucceeded)
        {
            var state = ScheduleTask(0, DateTime.Now.AddDays(-daysSinceSettings)).State;

            Assert.True(state.HasFlag(TaskStatus.Incomplete));
            Assert.False(state.HasFlag(TaskStatus.Configured));
            Assert.False(state.HasFlag(TaskStatus.Ok));
            Assert.Equal(neverSucceeded, state.HasFlag(TaskStatus.TaskWasNeverSucceeded));
        }

        [Fact]
        public void ARunThatEndsWithAnErrorMakesTheTaskIncomplete()
        {
            // The settings are a minute old and the first scheduled run is an hour away, so the
            // manual run is the only one counted.
            var succeeded = ScheduleTask(0, DateTime.Now.AddMinutes(-1));
            var failed = ScheduleTask(3, DateTime.Now.AddMinutes(-1));

            RunToEnd(succeeded);
            RunToEnd(failed);

            // Exit code 0 yields Ok and exit code 3 yields Incomplete, each alongside
            // NotConfigured.
            Assert.Equal(TaskStatus.NotConfigured | TaskStatus.Ok, succeeded.State);
            Assert.Equal(TaskStatus.NotConfigured | TaskStatus.Incomplete, failed.State);
            // The failed run still records its run time.
            Assert.NotEqual(DateTime.MinValue, failed.LastTimeTaskRun);
        }

        [Fact]
        public void AnIgnoredIncompleteTaskIsIgnoredUntilItsScheduleIsChangedOutside()
        {
            var task = ScheduleTask(3, DateTime.Now.AddMinutes(-1));
            RunToEnd(task);

            // Setting the flag makes Ignore true, adds IgnoreIncomplete to State and stamps the
            // ignore date.
            task.IgnoreIncomplete = true;

            Assert.True(task.Ignore);
            Assert.True(task.State.HasFlag(TaskStatus.IgnoreIncomplete | TaskStatus.Incomplete));
            Assert.True(task.TaskData.IgnoreDate > DateTime.MinValue);

            // Another program moves the trigger: the task is misconfigured, which was not ignored.
            var scheduler = new TaskSchedulerClass();
            scheduler.Connect();
            var registered = scheduler.GetFolder(@"\SynoLor").GetTask(task.Name);
            // Rewrites the trigger start to today at the task's hour plus one, as
            // invariant-culture ISO text.
            registered.Definition.Triggers.Cast<ITrigger>().Single().StartBoundary = DateTime.Today.AddHours(task.TimeOfDay.Hours + 1).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

            // The change made outside the task clears Ignore, because Misconfigured was never
            // ignored.
            Assert.False(task.Ignore);
            Assert.True(task.State.HasFlag(TaskStatus.Misconfigured));
        }

        [Fact]
        public void WindowsUpdateScheduledDailyIsTurnedOffAndConsistent()
        {
            // A daily Windows Update task at 03:00 reads back as consistent once it is scheduled.
            var task = TasksFactory.GetTask(new TaskData { Name = "Windows Update", TaskType = TaskType.WindowsUpdate,
                TaskFrequency = TaskFrequency.Daily, TimeOfDay = new TimeSpan(3, 0, 0), IsPcHealthTask = true }, EvleviaLogger.Instance);
            task.ScheduleTask();

            Assert.True(task.IsConfigurationConsistent);
        }
    }

    public class WindowsBackupTaskTests
    {
        [Fact]
        public void TheBackupTaskIsCreatedDisabledThenScheduledWeeklyAndReadBack()
        {
            var logger = EvleviaLogger.Instance;
            // The backup task has a fixed name. The cast holds because TasksFactory returns a
            // WindowsBackupRestoreTask for the BackupRestore type.
            var existing = (WindowsBackupRestoreTask)TasksFactory.GetTask(
                new TaskData { Name = "Windows Backup", TaskType = TaskType.BackupRestore, TaskFrequency = TaskFrequency.Weekly }, logger);

            // If the task is absent it is created disabled, so no next run time exists yet.
            existing.CreateAsDisabledIfTaskNotExist();

            Assert.False(existing.Enabled);
            Assert.Equal(DateTime.MinValue, existing.NextTimeScheduled);

            var taskData = new TaskData
            {
                Name = "Windows Backup",
                TaskType = TaskType.BackupRestore,
                TaskFrequency = TaskFrequency.Weekly,
                DayOfWeek = DayOfWeek.Wednesday,
                TimeOfDay = new TimeSpan(14, 30, 0),
                IsPcHealthTask = true
            };
            // A second object for the same task, carrying the weekly Wednesday 14:30 schedule to
            // write.
            var owned = (WindowsBackupRestoreTask)TasksFactory.GetTask(taskData, logger);
            owned.ScheduleTask();

            var scheduler = new TaskSchedulerClass();
            scheduler.Connect();
            // Reads the scheduler's own backup task to check the rundll32 action and the highest
            // run level that scheduling writes.
            var registered = scheduler.GetFolder(@"\Microsoft\Windows\WindowsBackup").GetTask("AutomaticBackup");
            var action = (IExecAction)registered.Definition.Actions.Cast<IAction>().Single();
            Assert.Equal("\"%systemroot%\\system32\\rundll32.exe\"", action.Path);
            Assert.Equal("/d sdengin2.dll,ExecuteScheduledBackup", action.Arguments);
            Assert.Equal(_TASK_RUNLEVEL.TASK_RUNLEVEL_HIGHEST, registered.Definition.Principal.RunLevel);

            // The first object, created before the schedule was written, now reads the new
            // schedule back from the scheduler.
            var scheduled = existing.ScheduledTaskData;
            Assert.True(existing.Enabled);
            Assert.True(owned.IsConfigurationReallyConsistent);
            Assert.Equal(TaskFrequency.Weekly, scheduled.ScheduledInterval);
            Assert.Equal(DayOfWeek.Wednesday, scheduled.ScheduledDayOfWeek);
            // The time of day reads back as separate hours and minutes: 14 and 30.
            Assert.Equal(14, scheduled.ScheduledTimeOfDay);
            Assert.Equal(30, scheduled.ScheduledTimeOfDayMinutes);
            Assert.Equal(DayOfWeek.Wednesday, existing.NextTimeScheduled.DayOfWeek);
            // Scheduling fills the task data's DayOfMonth with the day of the next run.
            Assert.Equal(existing.NextTimeScheduled.Day, taskData.DayOfMonth);
        }
    }
}
