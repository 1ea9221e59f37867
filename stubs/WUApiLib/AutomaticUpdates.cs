// Stand-in for the Windows Update Agent COM interop (wuapi, namespace WUApiLib), only the automatic
// updates members that are called. The machine's automatic updates state (service enabled, saved
// settings, last search and install dates) lives in memory, shared by every AutomaticUpdatesClass of
// the process. There is no update source here: a detection finds nothing to install, so it records
// only the time of the successful search.
using System;
using System.Runtime.InteropServices;

namespace WUApiLib
{
    public enum AutomaticUpdatesNotificationLevel
    {
        aunlNotConfigured = 0,
        aunlDisabled = 1,
        aunlNotifyBeforeDownload = 2,
        aunlNotifyBeforeInstallation = 3,
        aunlScheduledInstallation = 4
    }

    /// <summary>
    /// EveryDay, then the days of the week from Sunday = 1 to Saturday = 7.
    /// </summary>
    public enum AutomaticUpdatesScheduledInstallationDay
    {
        ausidEveryDay = 0,
        ausidEverySunday = 1,
        ausidEveryMonday = 2,
        ausidEveryTuesday = 3,
        ausidEveryWednesday = 4,
        ausidEveryThursday = 5,
        ausidEveryFriday = 6,
        ausidEverySaturday = 7
    }

    public interface IAutomaticUpdatesSettings
    {
        AutomaticUpdatesNotificationLevel NotificationLevel { get; set; }
        bool ReadOnly { get; }
        AutomaticUpdatesScheduledInstallationDay ScheduledInstallationDay { get; set; }
        int ScheduledInstallationTime { get; set; }
        void Refresh();
        void Save();
    }

    /// <summary>
    /// The dates are UTC, null while nothing succeeded.
    /// </summary>
    public interface IAutomaticUpdatesResults
    {
        object LastSearchSuccessDate { get; }
        object LastInstallationSuccessDate { get; }
    }

    public class AutomaticUpdatesClass
    {
        private const int ServiceNotRunning = unchecked((int)0x8024A000);
        private static readonly object SyncRoot = new object();
        private static readonly SettingsData Machine = new SettingsData
        {
            NotificationLevel = AutomaticUpdatesNotificationLevel.aunlNotConfigured,
            ScheduledInstallationTime = 3
        };
        private static bool _serviceEnabled = true;
        private static object _lastSearchSuccessDate;

        private readonly SettingsData _settings = new SettingsData();

        public AutomaticUpdatesClass()
        {
            _settings.Refresh();
        }

        public bool ServiceEnabled
        {
            get { return _serviceEnabled; }
        }

        public IAutomaticUpdatesSettings Settings
        {
            get { return _settings; }
        }

        public IAutomaticUpdatesResults Results
        {
            get { return new ResultsData(); }
        }

        public void EnableService()
        {
            _serviceEnabled = true;
        }

        public void DetectNow()
        {
            if (!_serviceEnabled)
            {
                throw new COMException("The automatic updates service is not running.", ServiceNotRunning);
            }
            _lastSearchSuccessDate = DateTime.UtcNow;
        }

        /// <summary>
        /// The settings as this object last read them; Save writes them to the machine and Refresh
        /// reads the machine's again.
        /// </summary>
        private class SettingsData : IAutomaticUpdatesSettings
        {
            public AutomaticUpdatesNotificationLevel NotificationLevel { get; set; }
            /// <summary>
            /// No group policy locks the settings here.
            /// </summary>
            public bool ReadOnly
            {
                get { return false; }
            }

            public AutomaticUpdatesScheduledInstallationDay ScheduledInstallationDay { get; set; }
            public int ScheduledInstallationTime { get; set; }

            public void Refresh()
            {
                lock (SyncRoot)
                {
                    CopyTo(Machine, this);
                }
            }

            public void Save()
            {
                lock (SyncRoot)
                {
                    CopyTo(this, Machine);
                }
            }

            private static void CopyTo(SettingsData from, SettingsData to)
            {
                to.NotificationLevel = from.NotificationLevel;
                to.ScheduledInstallationDay = from.ScheduledInstallationDay;
                to.ScheduledInstallationTime = from.ScheduledInstallationTime;
            }
        }

        private class ResultsData : IAutomaticUpdatesResults
        {
            public object LastSearchSuccessDate
            {
                get { return _lastSearchSuccessDate; }
            }

            public object LastInstallationSuccessDate
            {
                get { return null; }
            }
        }
    }
}
