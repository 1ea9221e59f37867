/*
 * Tests the main program's view models and helpers that need no display: the alert center's
 * application, status and time filters, its action-center filter, the ordering of applets from a
 * saved priority file, and the validation of mail addresses and host names. Alerts are built from
 * messages with rising event ids, and the alert center is given its lists directly rather than
 * loading them from the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI;
using Intel.EVLEVIA.UI.ViewModels;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The main program's rules that run without a display: the alert center's filters, the order
    /// of the applets and the form of the e-mail settings.
    /// </summary>
    public class MainProgramTests
    {
        /// <summary>
        /// Shared by every test, so that each message built by Alert gets its own event id.
        /// </summary>
        private static int _eventId;

        /// <summary>
        /// Only critical alerts need repair; daysAgo moves the timestamp back from now.
        /// </summary>
        private static AlertTaskViewModel Alert(string application, SeverityLevel severity, int daysAgo, bool ignore = false)
        {
            // A message is told apart by its application id, event id and sub id.
            return new AlertTaskViewModel(new EvleviaMessage
            {
                EventId = ++_eventId,
                ApplicationName = application,
                EventSeverityLevel = severity,
                Timestamp = DateTime.Now.AddDays(-daysAgo),
                Ignore = ignore,
                NeedRepair = severity == SeverityLevel.Critical,
                RepairAction = "Repair it"
            });
        }

        /// <summary>
        /// The alert center as its constructor leaves it, with the given alerts in place of the
        /// service's list (which needs WMI).
        /// </summary>
        private static AlertCenterDetailsViewModel AlertCenter(params AlertTaskViewModel[] alerts)
        {
            // Every list the filters read or fill is set before any filtering; AllAlerts is the
            // source and Alerts is the result shown.
            var alertCenter = new AlertCenterDetailsViewModel
            {
                Alerts = new ObservableCollection<AlertTaskViewModel>(),
                AllAlerts = new Collection<AlertTaskViewModel>(alerts.ToList()),
                AppFilterList = new ObservableCollection<string>(),
                StatusFilterList = new ObservableCollection<string>(),
                TimeFilterList = new ObservableCollection<string>()
            };
            // Applying the all-apps filter and then the past-seven-days time filter puts the page
            // in the state these tests start from.
            alertCenter.ApplyFilter(AlertCenterDetailsViewModel.AllAppsString);
            alertCenter.TimeFilter = AlertCenterDetailsViewModel.Past7Days;
            return alertCenter;
        }

        [Fact]
        public void TheAlertCenterFiltersByApplicationStatusAndTimeNewestFirst()
        {
            var backupError = Alert("Backup", SeverityLevel.Critical, 1);
            var backupWarning = Alert("Backup", SeverityLevel.NonCritical, 3);
            var healthError = Alert("Health", SeverityLevel.Critical, 2, ignore: true);
            var oldHealthWarning = Alert("Health", SeverityLevel.NonCritical, 20);
            var alertCenter = AlertCenter(oldHealthWarning, backupWarning, healthError, backupError);

            // The seven-day filter drops the 20-day-old warning; the rest are shown newest first,
            // at 1, 2 and 3 days old.
            Assert.Equal(new[] { backupError, healthError, backupWarning }, alertCenter.Alerts);

            // Erroneous keeps the critical alerts whether or not they are ignored; IgnoredErrors
            // keeps only the one marked Ignore.
            alertCenter.StatusFilter = AlertCenterDetailsViewModel.Erroneous;
            Assert.Equal(new[] { backupError, healthError }, alertCenter.Alerts);

            alertCenter.StatusFilter = AlertCenterDetailsViewModel.IgnoredErrors;
            Assert.Equal(new[] { healthError }, alertCenter.Alerts);

            alertCenter.StatusFilter = AlertCenterDetailsViewModel.AllStatusString;
            alertCenter.AppFilter = "Health";
            Assert.Equal(new[] { healthError }, alertCenter.Alerts);

            // Widening the filter to the past month brings back the 20-day-old Health warning,
            // shown after the 2-day-old error.
            alertCenter.TimeFilter = AlertCenterDetailsViewModel.PastMonth;
            Assert.Equal(new[] { healthError, oldHealthWarning }, alertCenter.Alerts);
        }

        [Fact]
        public void TheActionCenterFilterKeepsOnlyAlertsToRepairOncePerMessage()
        {
            var backupError = Alert("Backup", SeverityLevel.Critical, 1);
            // A second view model over the same message, which the action-center filter must show
            // only once.
            var sameBackupErrorAgain = new AlertTaskViewModel(backupError.Message);
            var backupWarning = Alert("Backup", SeverityLevel.NonCritical, 3);
            var healthError = Alert("Health", SeverityLevel.Critical, 40);
            var alertCenter = AlertCenter(backupError, backupWarning, healthError, sameBackupErrorAgain);

            // Choosing an application from the action center shows its repairs whatever their age,
            // with every status.
            alertCenter.ApplyFilter("Health");
            Assert.Equal(new[] { healthError }, alertCenter.Alerts);
            Assert.Equal(AlertCenterDetailsViewModel.AllStatusString, alertCenter.StatusFilter);

            // With all applications shown, the repairs are the two critical messages: the
            // duplicate is dropped, and the 3-day-old warning is left out because it needs no
            // repair.
            alertCenter.ApplyFilter(AlertCenterDetailsViewModel.AllAppsString);
            Assert.Equal(new[] { backupError, healthError }, alertCenter.Alerts);
        }

        [Fact]
        public void AppletsFollowTheStoredPriorityAndUnlistedOnesComeLastInTheirOrder()
        {
            Func<ApplicationViewModelBase> applet = () => new ApplicationViewModelBase { Guid = Guid.NewGuid() };
            ApplicationViewModelBase first = applet(), second = applet(), unlisted = applet(), alsoUnlisted = applet();
            // LoadOrder supplies the priority list and its file name; the list is cleared and
            // refilled so that the test does not depend on anything stored before.
            var order = UiAllApplicationsData.LoadOrder();
            order.ApplicationsPriority.Clear();
            // Stored out of order, with one application that is not installed and one listed twice.
            order.ApplicationsPriority.Add(new ApplicationPriority { ApplicationGUID = second.Guid, Priority = 5 });
            order.ApplicationsPriority.Add(new ApplicationPriority { ApplicationGUID = Guid.NewGuid(), Priority = 2 });
            order.ApplicationsPriority.Add(new ApplicationPriority { ApplicationGUID = first.Guid, Priority = 1 });
            order.ApplicationsPriority.Add(new ApplicationPriority { ApplicationGUID = second.Guid, Priority = 7 });
            // The order file's folder may not exist yet, and Save writes into it.
            Directory.CreateDirectory(Path.GetDirectoryName(order.FileName));
            order.Save();
            try
            {
                var sorted = AppletsManager.SortApplications(new List<ApplicationViewModelBase> { unlisted, second, first, alsoUnlisted });

                // first (priority 1) comes before second (priorities 5 and 7), the guid of no
                // applet is ignored, and the two unlisted applets keep their input order at the
                // end.
                Assert.Equal(new object[] { first, second, unlisted, alsoUnlisted }, sorted);
            }
            finally
            {
                // Deletes the saved order file even when an assertion fails.
                File.Delete(order.FileName);
            }
        }

        /// <summary>
        /// A local part and a host with at least one dot pass; a host without a dot, a missing @,
        /// an empty local part, a space, or two dots in a row fail.
        /// </summary>
        [Theory]
        [InlineData("jane.doe@example.com", true)]
        [InlineData("o'brien+alerts@mail.example.co.uk", true)]
        [InlineData("jane@localhost", false)]
        [InlineData("jane.doe.example.com", false)]
        [InlineData("@example.com", false)]
        [InlineData("jane doe@example.com", false)]
        [InlineData("jane..doe@example.com", false)]
        [InlineData("jane@example..com", false)]
        public void AnEmailAddressNeedsALocalPartAndADottedHostName(string address, bool valid)
        {
            Assert.Equal(valid, MailValidation.IsValidEmail(address));
        }

        /// <summary>
        /// Dotted labels pass, an IPv4 address among them; an underscore, a trailing dot or an
        /// empty string fail.
        /// </summary>
        [Theory]
        [InlineData("smtp.example.com", true)]
        [InlineData("192.168.0.10", true)]
        [InlineData("smtp_example.com", false)]
        [InlineData("smtp.example.com.", false)]
        [InlineData("", false)]
        public void AnSmtpHostIsLabelsOfLettersDigitsAndInnerHyphens(string hostName, bool valid)
        {
            Assert.Equal(valid, MailValidation.IsValidHostName(hostName));
        }
    }
}
