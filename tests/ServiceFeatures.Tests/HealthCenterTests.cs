/*
 * Runs the service's PC health center against the task scheduler, composed in a MEF container with
 * a mocked messages sink. One test schedules two daily tasks, backdates the settings date of one,
 * restarts the health center, and expects a schedule warning for that task only. The other test
 * moves a task's trigger through the scheduler API, expects a settings warning and a Broken
 * status, and then expects repair to restore Ok. Task names carry a fresh GUID so runs do not meet
 * tasks left in the scheduler folder. Each test stops the health center before the container is
 * disposed.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.Service;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Moq;
using TaskScheduler;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The service's PC health center over the Task Scheduler stand-in, composed as the service host
    /// composes it.
    /// </summary>
    public class HealthCenterTests
    {
        /// <summary>
        /// A backslash separator marks Windows. Elsewhere the tasks run a POSIX shell instead of
        /// the Windows command interpreter.
        /// </summary>
        private static readonly bool OnWindows = Path.DirectorySeparatorChar == '\\';

        /// <summary>
        /// Any extra part types passed in join the health center in the catalog. The data objects
        /// are new for every container, so each one starts with no tasks.
        /// </summary>
        internal static CompositionContainer Compose(IMessages messages, params Type[] parts)
        {
            var credentials = new Mock<IServiceCredentials>();
            credentials.Setup(c => c.ServiceConfigured).Returns(true);

            var container = new CompositionContainer(new TypeCatalog(parts.Concat(new[] { typeof(HealthCenter) })));
            container.ComposeExportedValue(new HealthCenterData());
            container.ComposeExportedValue(new IsvHealthCenterData());
            container.ComposeExportedValue(messages);
            container.ComposeExportedValue<ILogger>(EvleviaLogger.Instance);
            container.ComposeExportedValue(credentials.Object);
            container.ComposeExportedValue(new Mock<IServiceData>().Object);
            return container;
        }

        private static TaskData DailyTask(string name)
        {
            // One hour ahead, cut to the minute, so the first daily run is still in the future
            // when the test checks it. For example, at 14:37:50 the task runs daily at 15:37.
            var time = DateTime.Now.AddHours(1);
            // The command only exits with code 0, so any run of it succeeds.
            return new TaskData
            {
                Name = name,
                TaskType = TaskType.WindowsScheduledTask,
                TaskFrequency = TaskFrequency.Daily,
                TimeOfDay = new TimeSpan(time.Hour, time.Minute, 0),
                ExecutionCommand = OnWindows ? "%ComSpec%" : "/bin/sh",
                ExecutionCommandArguments = OnWindows ? "/c exit 0" : "-c \"exit 0\"",
                IsPcHealthTask = true
            };
        }

        [Fact]
        public void ScheduledTasksAreListedAndOneThatMissedItsRunIsReported()
        {
            var messages = new Mock<IMessages>();
            var missed = "Missed " + Guid.NewGuid().ToString("N");
            var onTime = "On time " + Guid.NewGuid().ToString("N");

            using (var container = Compose(messages.Object))
            {
                var healthCenter = container.GetExportedValue<IHealthCenter>();
                healthCenter.HealthCenterStart();
                healthCenter.ScheduelTask(DailyTask(missed));
                healthCenter.ScheduelTask(DailyTask(onTime));

                var listed = healthCenter.EnumerateTasks();
                // Tasks are listed in the order they were scheduled.
                Assert.Equal(new[] { missed, onTime }, listed.Select(task => task.Name));
                // A freshly scheduled task carries NotConfigured, Configured and Ok together.
                Assert.All(listed, task => Assert.Equal(TaskStatus.NotConfigured | TaskStatus.Configured | TaskStatus.Ok, task.State));
                Assert.Equal(TaskStatus.Ok, healthCenter.ConfigurationStatus);

                // The service starts again three days after the first task was scheduled: it never ran.
                healthCenter.HealthCenterStop();
                // Backdating the settings date while the health center is stopped makes the
                // start-up check see three days in which the daily task had no recorded run.
                container.GetExportedValue<HealthCenterData>().TasksData.Single(task => task.Name == missed).TaskSchedulingSettingDate = DateTime.Now.AddDays(-3);
                healthCenter.HealthCenterStart();

                // Times.Once: the missed task is reported exactly once, with warning severity for
                // both the event and the application.
                messages.Verify(m => m.AddMessageWithSubEvent(HealthCenterImpl.ApplicationId, MessagesId.PC_HEALTH_APP_NAME, MessagesId.HealthCenterTaskScheduleError,
                    It.IsAny<MessagesId>(), SeverityLevel.Warning, SeverityLevel.Warning, missed, It.IsAny<object[]>()), Times.Once());
                // The on-time task must raise no sub-event message of any kind.
                messages.Verify(m => m.AddMessageWithSubEvent(It.IsAny<Guid>(), It.IsAny<MessagesId>(), It.IsAny<MessagesId>(),
                    It.IsAny<MessagesId>(), It.IsAny<SeverityLevel>(), It.IsAny<SeverityLevel>(), onTime, It.IsAny<object[]>()), Times.Never());
                // The warning also raises the health center application's own severity.
                Assert.Equal(SeverityLevel.Warning, container.GetExportedValue<IApplication>().SeverityLevel);
                healthCenter.HealthCenterStop();
            }
        }

        [Fact]
        public void ATaskMovedOutsideBreaksTheSettingsUntilTheyAreRepaired()
        {
            var messages = new Mock<IMessages>();
            var name = "Moved " + Guid.NewGuid().ToString("N");

            using (var container = Compose(messages.Object))
            {
                var healthCenter = container.GetExportedValue<IHealthCenter>();
                healthCenter.HealthCenterStart();
                healthCenter.ScheduelTask(DailyTask(name));

                // Another program moves the trigger an hour on; the hourly check finds it.
                var scheduler = new TaskSchedulerClass();
                scheduler.Connect();
                var trigger = scheduler.GetFolder(@"\SynoLor").GetTask(name).Definition.Triggers.Cast<ITrigger>().Single();
                // Parses the trigger start in invariant culture, adds an hour and writes it back
                // in ISO form. For example, 15:37:00 becomes 16:37:00.
                trigger.StartBoundary = DateTime.Parse(trigger.StartBoundary, CultureInfo.InvariantCulture).AddHours(1).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                // A second start, with no stop in between, runs the settings check that finds the
                // moved trigger.
                healthCenter.HealthCenterStart();

                messages.Verify(m => m.AddMessageWithSubEvent(HealthCenterImpl.ApplicationId, MessagesId.PC_HEALTH_APP_NAME, MessagesId.HealthCenterTaskSettingsError,
                    It.IsAny<MessagesId>(), SeverityLevel.Warning, SeverityLevel.Warning, name, It.IsAny<object[]>()), Times.Once());
                Assert.Equal(TaskStatus.Broken, healthCenter.ConfigurationStatus);

                // Repair rewrites the task from its stored settings and deletes the settings
                // warning for that task name.
                healthCenter.RepairHealthCenterSettings();

                Assert.True(healthCenter.EnumerateTasks().Single().IsConfigurationConsistent);
                Assert.Equal(TaskStatus.Ok, healthCenter.ConfigurationStatus);
                messages.Verify(m => m.DeleteMessage(HealthCenterImpl.ApplicationId, MessagesId.HealthCenterTaskSettingsError, name), Times.Once());
                healthCenter.HealthCenterStop();
            }
        }
    }
}
