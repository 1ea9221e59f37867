using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.EnergySaver.UI.ViewModel;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The energy saver setup as the applet opens it. The service is reached through
    /// IEnergySaverService, which the main program hands in through MEF; here a double of it keeps
    /// the saved week and the defaults. The save command runs in WPF's progress window, which Mono
    /// lacks: these tests follow the week of choices up to the configuration items the save reads.
    /// </summary>
    public class EnergySaverSetupTests
    {
        private class EnergySaverServiceDouble : IEnergySaverService
        {
            public EnergySaverConfiguration Stored;
            public EnergySaverConfiguration Defaults;

            public EnergySaverConfiguration Load()
            {
                return Stored;
            }

            public EnergySaverConfiguration LoadDefaults()
            {
                return Defaults;
            }

            public void Save(EnergySaverConfiguration configuration)
            {
                Stored = configuration;
            }
        }

        private static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// A week in which the working days wake and sleep at the given hours.
        /// </summary>
        private static EnergySaverConfiguration Week(bool configured, int minuteIncrements, int wakeHour, int sleepHour)
        {
            return new EnergySaverConfiguration
            {
                IsConfigured = configured,
                TimeOfDayMinuteIncrements = minuteIncrements,
                Items = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Select(day => new EnergySaverConfigurationItem
                {
                    DayOfWeek = day,
                    IsSelected = day != DayOfWeek.Saturday && day != DayOfWeek.Sunday,
                    WakeTime = Today.AddHours(wakeHour),
                    SleepTime = Today.AddHours(sleepHour)
                }).ToList()
            };
        }

        private static EnergySaverServiceDouble Service(bool configured)
        {
            return new EnergySaverServiceDouble { Stored = Week(configured, 30, 8, 20), Defaults = Week(false, 30, 7, 19) };
        }

        [Fact]
        public void SetupShowsTheDefaultWeekUntilAWeekIsSaved()
        {
            var setup = new SetupDetailsViewModel(Service(false));

            // Not configured yet: the defaults' days and hours, offered in half-hour steps.
            var monday = setup.Tasks.Single(task => task.DayOfWeek == DayOfWeek.Monday);
            Assert.Equal(7, setup.Tasks.Count);
            Assert.True(monday.IsSelected);
            Assert.Equal(Today.AddHours(7), monday.WakeTime);
            Assert.Equal(Resources.Monday_day, monday.Day);
            Assert.Equal(1 + 24 * 2, monday.ShortTimeStrings.Count);

            setup = new SetupDetailsViewModel(Service(true));
            monday = setup.Tasks.Single(task => task.DayOfWeek == DayOfWeek.Monday);
            Assert.Equal(Today.AddHours(8), monday.WakeTime);
            Assert.Equal(Today.AddHours(20), monday.SleepTime);
        }

        [Fact]
        public void ADaysChoicesReachTheItemTheSaveReadsAndWakeAndSleepNeverShareATime()
        {
            var setup = new SetupDetailsViewModel(Service(true));
            var sunday = setup.Tasks.Single(task => task.DayOfWeek == DayOfWeek.Sunday);
            var changed = new List<string>();
            sunday.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            sunday.IsSelected = true;
            sunday.WakeTime = Today.AddHours(20);

            // The wake time took the sleep time's place, so the sleep time is dropped.
            Assert.True(sunday.ConfigurationItem.IsSelected);
            Assert.Equal(Today.AddHours(20), sunday.ConfigurationItem.WakeTime);
            Assert.Null(sunday.ConfigurationItem.SleepTime);
            Assert.Equal(new[] { "IsSelected", "WakeTime", "SleepTime" }, changed);

            sunday.SleepTime = Today.AddHours(20);
            Assert.Null(sunday.ConfigurationItem.WakeTime);
            Assert.Equal(Today.AddHours(20), sunday.ConfigurationItem.SleepTime);

            // The day's name, as the picker gives it back, sets the day.
            sunday.Day = Resources.Friday_day;
            Assert.Equal(DayOfWeek.Friday, sunday.ConfigurationItem.DayOfWeek);
            Assert.Throws<ArgumentOutOfRangeException>(() => sunday.Day = "Someday");
        }

        [Fact]
        public void RestoringDefaultsReplacesTheChosenWeek()
        {
            var setup = new SetupDetailsViewModel(Service(true));
            setup.Tasks.Single(task => task.DayOfWeek == DayOfWeek.Monday).IsSelected = false;
            string changed = null;
            setup.PropertyChanged += (sender, e) => changed = e.PropertyName;

            setup.RestoreDefaults();

            Assert.Equal("Tasks", changed);
            var monday = setup.Tasks.Single(task => task.DayOfWeek == DayOfWeek.Monday);
            Assert.True(monday.IsSelected);
            Assert.Equal(Today.AddHours(7), monday.WakeTime);
            Assert.Equal(Today.AddHours(19), monday.SleepTime);
        }
    }
}
