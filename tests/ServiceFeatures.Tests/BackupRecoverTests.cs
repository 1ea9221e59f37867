using System;
using System.ComponentModel.Composition;
using System.Linq;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.BackupRecover.Service;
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
    /// The tests that change the Windows Backup task of the Task Scheduler stand-in, which the process
    /// shares: they run alone, after the others.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class WindowsBackupTaskCollection
    {
        public const string Name = "Windows Backup task";
    }

    [Collection(WindowsBackupTaskCollection.Name)]
    public class BackupRecoverTests
    {
        [Fact]
        public void TheWindowsVersionChoosesWhatTheBackupFollows()
        {
            // The user has turned Windows Backup on: every Wednesday at 14:30.
            TasksFactory.GetTask(new TaskData { Name = "Windows Backup", TaskType = TaskType.BackupRestore, TaskFrequency = TaskFrequency.Weekly,
                DayOfWeek = DayOfWeek.Wednesday, TimeOfDay = new TimeSpan(14, 30, 0), IsPcHealthTask = true }, EvleviaLogger.Instance).ScheduleTask();
            var data = new BackupRecoverData();

            using (var container = HealthCenterTests.Compose(new Mock<IMessages>().Object, typeof(BackupRecover)))
            {
                container.ComposeExportedValue(data);
                var backup = container.GetExportedValue<IBackupRecover>();
                var healthCenter = container.GetExportedValue<IHealthCenter>();

                // Watching the logs needs the Windows event log (Mono's System.Core has no
                // System.Diagnostics.Eventing.Reader): the state has done its work before it starts watching.
                Record.Exception(() => backup.BackupRecoverStart());

                if (WindowsVersion.Version > OperatingSystemVersion.Win8)
                {
                    // File History keeps the backups: there is no task to follow.
                    Assert.Equal(TaskStatus.NoCorrelatedTask, backup.Status);
                    Assert.Empty(healthCenter.EnumerateTasks());
                }
                else
                {
                    // The enabled Windows Backup task configures the backup and is kept in the health
                    // center on its schedule (whole hours), owned by Windows.
                    Assert.Equal(BackupRecoverConfigurationState.Configured, backup.State);
                    Assert.True(data.TaskRegistered);
                    Assert.Equal(DayOfWeek.Wednesday, backup.ScheduledData.ScheduledDayOfWeek);
                    var task = healthCenter.EnumerateTasks().Single();
                    Assert.Equal(new object[] { TaskType.BackupRestore, TaskFrequency.Weekly, DayOfWeek.Wednesday, new TimeSpan(14, 0, 0), false },
                        new object[] { task.TaskType, task.TaskFrequency, task.DayOfWeek, task.TimeOfDay, task.IsPcHealthTask });
                }
                backup.BackupRecoverStop();
                healthCenter.HealthCenterStop();
            }

            var scheduler = new TaskSchedulerClass();
            scheduler.Connect();
            scheduler.GetFolder(@"\Microsoft\Windows\WindowsBackup").DeleteTask("AutomaticBackup", 0);
        }
    }
}
