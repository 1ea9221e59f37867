using System;
using System.IO;
using Intel.EVLEVIA.Common.Configuration;
using NotifierApplication.Models;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The notifier's reminders as its window's view model counts them between runs: a run that
    /// offers the choices counts one, the last one offers no "not yet", and "never" ends them. The
    /// user's data file is put in a folder of the test's own.
    /// </summary>
    public class NotifierDataTests : IDisposable
    {
        private readonly string _dataFileName = NotifierData.DataFileName;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public NotifierDataTests()
        {
            NotifierData.DataFileName = Path.Combine(_folder, "NotifierData.xml");
        }

        public void Dispose()
        {
            NotifierData.DataFileName = _dataFileName;
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// One run of the notifier up to its choices (NotifierMainWindowViewModel.Initialize).
        /// </summary>
        private static NotifierData Run(out bool remindersLeft, out bool notYetOffered)
        {
            var notifierData = new NotifierData();
            notifierData.Load();
            remindersLeft = notifierData.HaveRemindersLeft;
            notYetOffered = notifierData.WillHaveRemindersLeft;
            if (remindersLeft)
            {
                notifierData.ForceStoreOnSet = true;
                notifierData.IncreaseReminders();
            }
            return notifierData;
        }

        [Fact]
        public void EachRunCountsOneReminderUpToTheConfiguredNumber()
        {
            bool remindersLeft, notYetOffered;
            var reminders = GlobalApplicationInfo.NotificationsNumber;
            for (var run = 1; run <= reminders; run++)
            {
                Run(out remindersLeft, out notYetOffered);
                Assert.True(remindersLeft);
                Assert.Equal(run < reminders, notYetOffered);
            }

            Run(out remindersLeft, out notYetOffered);
            Assert.False(remindersLeft);
        }

        [Fact]
        public void NeverRemindMeAgainEndsTheReminders()
        {
            bool remindersLeft, notYetOffered;
            var notifierData = Run(out remindersLeft, out notYetOffered);
            notifierData.NeverRemindMeAgain = true;

            Run(out remindersLeft, out notYetOffered);
            Assert.False(remindersLeft);
        }
    }
}
