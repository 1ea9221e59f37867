/*
 * Tests the PC health setup view models against a double of the health service. The setup loads
 * the stored configuration, the user's day, time and task choices are applied to it, and Save
 * passes the result and the password on to the double. Each test sets the UI culture to en-US and
 * restores the previous one afterwards, so that texts such as day names are read in one known
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.UI.ViewModel;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The PC health setup window as the applet opens it. The service is reached through
    /// IHealthCenterService, which the main program hands in through MEF; here a double of it
    /// keeps the configuration and takes what is saved. The main program sets the UI culture at
    /// its start.
    /// </summary>
    public class HealthCenterSetupTests : IDisposable
    {
        /// <summary>
        /// The culture in place before the test, restored in Dispose.
        /// </summary>
        private readonly CultureInfo _programCulture = LocalizedMessages.Culture;

        public HealthCenterSetupTests()
        {
            LocalizedMessages.Culture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            LocalizedMessages.Culture = _programCulture;
        }

        private class HealthCenterServiceDouble : IHealthCenterService
        {
            public HealthCenterConfiguration Stored;
            public HealthCenterConfiguration Saved;
            public SecureString SavedPassword;

            /// <summary>
            /// Returns null; these tests use no application model.
            /// </summary>
            public IApplicationModel Application
            {
                get { return null; }
            }

            public HealthCenterConfiguration Load()
            {
                return Stored;
            }

            /// <summary>
            /// The defaults are the stored configuration, so restoring defaults here would change
            /// nothing.
            /// </summary>
            public HealthCenterConfiguration LoadDefaults()
            {
                return Stored;
            }

            /// <summary>
            /// Keeps what was saved, and the password object itself, for the assertions that
            /// follow.
            /// </summary>
            public void Save(HealthCenterConfiguration configuration, SecureString password)
            {
                Saved = configuration;
                SavedPassword = password;
            }
        }

        /// <summary>
        /// Answers the settings calls the setup may make: the configuration check always passes,
        /// and the settings view action does nothing.
        /// </summary>
        private class ApplicationSettingsDouble : IApplicationSettings
        {
            public bool CheckConfiguredAndDirectToSetPasswordDialog()
            {
                return true;
            }

            public Action GenerateNewApplicationSettingsView()
            {
                return () => { };
            }

            public void OpenAlertCenter(string applicationName)
            {
            }
        }

        /// <summary>
        /// Builds one weekly task, last run successful, scheduled for Sunday at 02:00, with a new
        /// guid so that every item is distinct.
        /// </summary>
        private static HealthCenterConfigurationItem Task(string name, bool selected, int sortOrder)
        {
            return new HealthCenterConfigurationItem
            {
                Name = name,
                Guid = Guid.NewGuid(),
                IsSelected = selected,
                SortOrder = sortOrder,
                RunInterval = TaskFrequency.Weekly,
                Status = TaskStatus.Successful,
                DayOfWeek = DayOfWeek.Sunday,
                TimeOfDay = TimeSpan.FromHours(2)
            };
        }

        [Fact]
        public void SavingTheSetupSchedulesEveryTaskOnTheChosenDayAndTime()
        {
            var service = new HealthCenterServiceDouble
            {
                Stored = new HealthCenterConfiguration
                {
                    DayOfWeek = DayOfWeek.Sunday,
                    TimeOfDay = TimeSpan.FromHours(2),
                    Items = new List<HealthCenterConfigurationItem> { Task("Clean temporary files", false, 1), Task("Defragment disks", true, 2) }
                }
            };
            // The constructor loads from the service; the selected task, sort order 2, is listed
            // before the unselected one, sort order 1.
            var setup = new SetupViewModel(service, new ApplicationSettingsDouble());
            var tasks = setup.DetailsViewModel.TasksViewModel;

            // The selected tasks are listed first, as the service's configuration had them.
            Assert.Equal(new[] { "Defragment disks", "Clean temporary files" }, tasks.Tasks.Select(task => task.TaskName));
            Assert.Equal(DayOfWeek.Sunday, tasks.DayOfWeek);

            // The schedule picker hands its day and time to the tasks as text; the user also picks a task.
            tasks.Day = Resources.Friday_day;
            // The time reaches the view model as the current culture's short time text for 21:30;
            // the date part only carries it.
            tasks.TimeOfDayString = new DateTime(2000, 1, 1, 21, 30, 0).ToShortTimeString();
            tasks.Tasks.Single(task => task.TaskName == "Clean temporary files").IsSelected = true;

            var password = new SecureString();
            // Save returns true and writes the single chosen day and time into every item, each of
            // which keeps its weekly interval.
            Assert.True(tasks.Save(password));

            // The password reaches the service as the same instance, not a copy.
            Assert.Same(password, service.SavedPassword);
            Assert.Equal(DayOfWeek.Friday, service.Saved.DayOfWeek);
            Assert.Equal(new TimeSpan(21, 30, 0), service.Saved.TimeOfDay);
            var saved = service.Saved.Items.ToList();
            Assert.Equal(2, saved.Count);
            Assert.All(saved, item =>
            {
                Assert.True(item.IsSelected);
                Assert.Equal(DayOfWeek.Friday, item.DayOfWeek);
                Assert.Equal(new TimeSpan(21, 30, 0), item.TimeOfDay);
                Assert.Equal(TaskFrequency.Weekly, item.RunInterval);
            });
        }

        [Fact]
        public void AStatusWithoutTextOfItsOwnShowsItsName()
        {
            // CriticalFail has no localized text of its own, so the view model shows the enum name
            // instead.
            var task = Task("Defragment disks", true, 1);
            task.Status = TaskStatus.CriticalFail;

            Assert.Equal("CriticalFail", new HealthCenterTaskViewModel(task).LastRunStatus);
        }
    }
}
