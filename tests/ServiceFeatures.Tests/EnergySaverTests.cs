/*
 * Checks the energy saver's weekly wake and sleep schedule end to end. Each test composes the
 * energy saver and its service piece in a MEF container, with recording or mocked dependencies. It
 * then fills or schedules a week of wake and sleep times and asserts on two things: the firmware
 * alarm, read back through the firmware manager factory, and whether the sleep timer fired. The
 * power fake and the messages mock set one shared event, so a test can wait for the sleep timer
 * whether or not the computer can suspend. Tests that start the service stop it in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.EnergySaver.Service;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Service;
using Intel.EVLEVIA.Utils;
using Moq;
using SynoLor;
using Status = SynoLor.Status;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The energy saver's weekly schedule on the firmware manager of the STUB platform (App.config),
    /// composed as the service host composes it.
    /// </summary>
    public class EnergySaverTests
    {
        /// <summary>
        /// The machine's power side: records the requests of the energy saver's timers.
        /// </summary>
        private sealed class Power : IPowerManagement
        {
            /// <summary>
            /// Set on the first Suspend call and never reset. Since xUnit builds a new instance per
            /// test, a wait on it returns true once any sleep has been requested during this test.
            /// </summary>
            public readonly ManualResetEventSlim Suspended = new ManualResetEventSlim();

            /// <summary>
            /// Records the request and reports success. The requested delay and the user-activity
            /// flag are not looked at.
            /// </summary>
            public bool Suspend(ulong secondsToSleepAfter, bool evenOnUserActivity)
            {
                Suspended.Set();
                return true;
            }

            public void DeferUnattendendIdleTimer()
            {
            }

            public void SetSystemRequiredMode(Guid app, bool required)
            {
            }

            public void ForceRevertPowerSchemeSettings()
            {
            }
        }

        private readonly Power _power = new Power();
        /// <summary>
        /// A loose mock: message calls other than the one set up in the constructor return defaults
        /// and are recorded, so a test can check them with Verify.
        /// </summary>
        private readonly Mock<IMessages> _messages = new Mock<IMessages>();
        /// <summary>
        /// Exported into the container as the service data. Scheduled fills it before composition,
        /// so the energy saver finds a configured week when it starts.
        /// </summary>
        private readonly EnergySaverData _data = new EnergySaverData();

        /// <summary>
        /// Set when the sleep timer is due: the computer is asked to sleep or, where it can't, the
        /// user is told.
        /// </summary>
        private readonly ManualResetEventSlim _sleepDue;

        public EnergySaverTests()
        {
            // Aliases the power fake's event. Either outcome of the sleep timer sets the same
            // event: a suspend request, or the warning that suspend is not supported.
            _sleepDue = _power.Suspended;
            // Only this exact combination of ids and severities matches. A warning with other
            // arguments does not set the event.
            _messages.Setup(m => m.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.SuspendIsNotSupported, SeverityLevel.Warning, SeverityLevel.Warning))
                .Callback(() => _sleepDue.Set());
        }

        /// <summary>
        /// Builds the catalog from just the two energy saver types. Every other import is satisfied
        /// by an exported value, so a required import not listed here would make composition fail.
        /// </summary>
        private CompositionContainer Compose()
        {
            var credentials = new Mock<IServiceCredentials>();
            credentials.Setup(c => c.Credentials).Returns(new ServiceCredentials());
            credentials.Setup(c => c.ServiceConfigured).Returns(true);

            var container = new CompositionContainer(new TypeCatalog(typeof(EnergySaver), typeof(EnergySaverServicePiece)));
            container.ComposeExportedValue(_data);
            container.ComposeExportedValue(_messages.Object);
            container.ComposeExportedValue<ILogger>(EvleviaLogger.Instance);
            container.ComposeExportedValue(credentials.Object);
            container.ComposeExportedValue<IPowerManagement>(_power);
            container.ComposeExportedValue(new Mock<IServiceData>().Object);
            return container;
        }

        /// <summary>
        /// Every day wakes at 08:00 and sleeps at 18:00, except the day of the given sleep, which
        /// sleeps then (its minutes may run past midnight).
        /// </summary>
        private static List<TaskData> Week(DateTime sleep)
        {
            // Enumerates all seven DayOfWeek values, so the list always has seven entries; 480
            // minutes is 08:00 and 1080 is 18:00. Example: a sleep on a Tuesday at 14:30:30 gives
            // Tuesday 870.5, because TotalMinutes keeps the seconds as a fraction.
            return Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Select(day => new TaskData
            {
                DayOfWeek = day,
                IsSelected = true,
                WakeTimeOfDayInMinutes = 480,
                SleepTimeOfDayInMinutes = day == sleep.DayOfWeek ? sleep.TimeOfDay.TotalMinutes : 1080
            }).ToList();
        }

        /// <summary>
        /// The week as the service data keeps it once scheduled.
        /// </summary>
        private void Scheduled(DateTime sleep)
        {
            // Copies the week field by field into the data's task items and marks the data
            // Configured. Items are appended, so calling this twice would leave fourteen items.
            _data.TasksData.AddRange(Week(sleep).Select(task => new EnergySaverDataItem
            {
                DayOfWeek = task.DayOfWeek,
                IsSelected = task.IsSelected,
                WakeTimeOfDayInMinutes = task.WakeTimeOfDayInMinutes,
                SleepTimeOfDayInMinutes = task.SleepTimeOfDayInMinutes
            }));
            _data.ConfigurationStatus = ConfigurationStatus.Configured;
        }

        private static DateTime NextWake()
        {
            var wake = DateTime.Today.AddHours(8);
            // Returns today at 08:00 if that is still ahead, otherwise tomorrow at 08:00. For
            // example, at 09:15 it returns tomorrow's 08:00. Every day of the week wakes at 08:00,
            // so this is the next wake.
            return wake > DateTime.Now ? wake : wake.AddDays(1);
        }

        private static AlarmClockSettings FirmwareAlarm()
        {
            List<AlarmClockSettings> alarms;
            // Reads all firmware alarms, passing null as the first argument, and fails the test
            // unless the call succeeds.
            Assert.Equal(Status.Success, EvleviaFwManagerFactory.Instance.GetAllAlarmClockSettings(null, out alarms));
            // Picks the energy saver's alarm by its name, or null when none is set.
            // SingleOrDefault throws if two alarms share that name.
            return alarms.SingleOrDefault(alarm => alarm.Name == "EVLEVIAEnergy");
        }

        [Fact]
        public void AtServiceStartAScheduledWeekSetsTheFirmwareAlarmToTheNextWakeAndTheSleepTimerBeforeTheNextSleep()
        {
            // The next sleep is in five minutes, inside the 15-minute warning before a sleep.
            Scheduled(DateTime.Now.AddMinutes(5));
            // The expected wake is computed before the service starts.
            var wake = NextWake();
            var container = Compose();
            // Single fails if the catalog exports no ServicePiece or more than one.
            var piece = container.GetExportedValues<ServicePiece>().Single();
            try
            {
                piece.Start();

                // NextAlarmTime is compared in UTC, so the local 08:00 wake is converted first.
                Assert.Equal(TimeZoneInfo.ConvertTimeToUtc(wake), FirmwareAlarm().NextAlarmTime);
                // Twenty seconds is far less than the five minutes to the sleep, so the timer has
                // to fire early, from the warning window rather than at the sleep time.
                Assert.True(_sleepDue.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                piece.Stop();
            }
        }

        [Fact]
        public void AWeekIsScheduledWhereTheComputerCanSleepAndRefusedWhereItCannot()
        {
            var energySaver = Compose().GetExportedValue<IEnergySaver>();
            var wake = NextWake();
            try
            {
                // The branch depends on the machine. Where suspend is disabled, scheduling must
                // throw and leave nothing behind; the rest of the test runs only where suspend is
                // enabled.
                if (!WindowsPowerManagement.SuspendEnabled())
                {
                    Assert.Throws<SuspendNotSupportedException>(() => energySaver.ScheduleTasks(Week(DateTime.Now.AddHours(2))));
                    Assert.Empty(energySaver.EnumerateTasks());
                    Assert.Equal(ConfigurationStatus.NotConfigured, energySaver.ConfigurationStatus);
                    // The refusal also posts an error to the message center, with the application
                    // severity set to Ignored.
                    _messages.Verify(m => m.AddMessage(AlertDestination.MessageCenter, EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver,
                        MessagesId.EnergySaverSuspendNotSupported, SeverityLevel.Error, SeverityLevel.Ignored));
                    return;
                }

                energySaver.ScheduleTasks(Week(DateTime.Now.AddMinutes(5)));

                Assert.Equal(ConfigurationStatus.Configured, energySaver.ConfigurationStatus);
                // One task per weekday, from the seven entries that Week supplies.
                Assert.Equal(7, energySaver.EnumerateTasks().Count);
                Assert.Equal(TimeZoneInfo.ConvertTimeToUtc(wake), FirmwareAlarm().NextAlarmTime);
                Assert.True(_sleepDue.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                // Stops the energy saver's timers even when an assertion fails.
                energySaver.ServiceStop();
            }
        }

        [Fact]
        public void UnconfigureClearsTheScheduleAndRemovesTheFirmwareAlarm()
        {
            // The sleep is two hours away, well outside the fifteen-minute warning, so this test
            // exercises only the alarm and its removal.
            Scheduled(DateTime.Now.AddHours(2));
            var energySaver = Compose().GetExportedValue<IEnergySaver>();
            try
            {
                // ServiceStart reads the pre-filled data and sets the firmware alarm, which the
                // next assertion requires.
                energySaver.ServiceStart();
                Assert.NotNull(FirmwareAlarm());

                ((IUnconfigure)energySaver).Unconfigure();

                // After Unconfigure, the energy saver's alarm is gone from the firmware list
                // entirely.
                Assert.Null(FirmwareAlarm());
                Assert.Empty(energySaver.EnumerateTasks());
            }
            finally
            {
                energySaver.ServiceStop();
            }
        }
    }
}
