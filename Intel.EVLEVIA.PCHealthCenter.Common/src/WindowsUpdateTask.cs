/*
 * Connects a health-center task to Windows Automatic Updates through the WUApiLib COM object
 * created in the constructor, which every member reads or writes. ScheduleTask maps the task's
 * frequency, weekday and hour onto the Automatic Updates settings and saves them, and
 * IsConfigurationConsistent checks that same mapping back. LastTimeTaskRun, NextTimeScheduled and
 * Running work out times from those settings, and Run asks the service to detect updates.
 * StartWatchingForUpdates starts a 30-second timer that refreshes the settings and raises
 * TaskUpdateEvent. StopWatchingForUpdates and Dispose stop that timer under a lock shared by all
 * instances.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using System.Threading;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using WUApiLib;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    internal class WindowsUpdateTask : HealthCenterTaskBase
    {
        /// <summary>
        /// Static, so one lock guards the watcher timers of every instance, not just this one.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// Grace window used by Running: for this long after the scheduled hour, the update counts
        /// as running even before any update process shows up.
        /// </summary>
        private static readonly TimeSpan MinutesToWaitBeforeUpdateStarts = TimeSpan.FromMinutes(5);

        /// <summary>
        /// One COM Automatic Updates object per task instance, created in the constructor and used
        /// by every member below.
        /// </summary>
        private readonly AutomaticUpdatesClass _automaticUpdates = null;
        private Timer _watcher = null;
        private bool _disposed = false;

        public WindowsUpdateTask(TaskData taskData, ILogger logger)
            : base(taskData, logger)
        {
            _automaticUpdates = new AutomaticUpdatesClass();
        }

        public override DateTime LastTimeTaskRun
        {
            [ExcludeFromCodeCoverage]
            get
            {
                try
                {
                    DateTime last = DateTime.MinValue;
                    // The COM results come back as objects, so each date is used only when it is
                    // non-null and really a DateTime.
                    if (_automaticUpdates.Results.LastInstallationSuccessDate != null &&
                        _automaticUpdates.Results.LastInstallationSuccessDate.GetType() == typeof(DateTime))
                    {
                        last = (DateTime)_automaticUpdates.Results.LastInstallationSuccessDate;
                    }
                    if (_automaticUpdates.Results.LastSearchSuccessDate != null &&
                        _automaticUpdates.Results.LastSearchSuccessDate.GetType() == typeof(DateTime))
                    {
                        // The later of the last successful install and the last successful search
                        // wins; for example, an install at 10:00 and a search at 12:00 give 12:00.
                        last = ((_automaticUpdates.Results.LastInstallationSuccessDate != null) && (last.CompareTo(_automaticUpdates.Results.LastSearchSuccessDate) > 0)) ? last : (DateTime)_automaticUpdates.Results.LastSearchSuccessDate;
                    }

                    // DateTime.MinValue means neither date was available and is returned as is;
                    // any other value is converted from UTC to local time.
                    return last.CompareTo(DateTime.MinValue) == 0 ? last : last.ToLocalTime();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return DateTime.MinValue;
                }
            }
        }

        public override DateTime NextTimeScheduled
        {
            [ExcludeFromCodeCoverage]
            get
            {
                try
                {
                    DateTime now = DateTime.Now;
                    // Starts from midnight today and adds the configured whole hour, so a setting
                    // of 3 gives today at 03:00.
                    DateTime nextRun = new DateTime(now.Year, now.Month, now.Day);
                    nextRun = nextRun.AddHours(_automaticUpdates.Settings.ScheduledInstallationTime);

                    if (_automaticUpdates.Settings.ScheduledInstallationDay == AutomaticUpdatesScheduledInstallationDay.ausidEveryDay)
                    {
                        if (nextRun.CompareTo(now) <= 0) // CompareTo returns -1 if the time has passed just minutes ago.
                        {
                            nextRun = nextRun.AddDays(1);
                        }
                    }
                    else
                    {
                        // The weekday values are offset by one from DayOfWeek (Sunday is 0 there),
                        // so the minus one aligns them; for example, a setting of 6 on a Wednesday
                        // (3) gives (7+6-1-3)%7 = 2 days ahead.
                        int numDaysLeft = (7 + (int)_automaticUpdates.Settings.ScheduledInstallationDay - 1 - (int)now.DayOfWeek) % 7;
                        nextRun = nextRun.AddDays(numDaysLeft);
                        if (nextRun.CompareTo(now) <= 0) // CompareTo returns -1 if the time has passed just minutes ago.
                        {
                            // Same weekday with the hour already passed gives zero days above, so
                            // the run moves to the following week.
                            nextRun = nextRun.AddDays(7);
                        }
                    }

                    return nextRun;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return DateTime.MinValue;
                }
            }
        }
        public override bool IsConfigurationConsistent
        {
            get
            {
                try
                {
                    // Every check is combined with &=, so all of them are evaluated and any single
                    // mismatch makes the result false.
                    bool isConsistent = true;

                    isConsistent &= _automaticUpdates.ServiceEnabled;
                    // Daily is scheduled as automatic updates turned off.
                    isConsistent &= _automaticUpdates.Settings.NotificationLevel ==
                                    (TaskFrequency == TaskFrequency.Daily
                                         ? AutomaticUpdatesNotificationLevel.aunlDisabled
                                         : AutomaticUpdatesNotificationLevel.aunlScheduledInstallation);
                    switch (TaskFrequency)
                    {
                        // Weekly is expected to be stored as every day and Monthly as the matching
                        // single weekday, the same mapping ScheduleTask writes; Daily has no day
                        // check.
                        case TaskFrequency.Weekly:
                            isConsistent &=
                                _automaticUpdates.Settings.ScheduledInstallationDay ==
                                AutomaticUpdatesScheduledInstallationDay.ausidEveryDay;
                            break;
                        case TaskFrequency.Monthly:
                            isConsistent &=
                                (int)_automaticUpdates.Settings.ScheduledInstallationDay - 1 ==
                                (int)DayOfWeek;
                            break;
                    }
                    isConsistent &=
                        _automaticUpdates.Settings.ScheduledInstallationTime == TimeOfDay.Hours;

                    return isConsistent;
                }
                catch (Exception ex)
                {
                    // Any COM failure while reading the settings counts as inconsistent.
                    Logger.Error(ex);
                    return false;
                }
            }
        }
        public override void ScheduleTask()
        {
            // A read-only configuration is silently skipped for Daily, because Daily is
            // represented by updates being disabled; any other frequency raises a localized error.
            if (!Enabled)
            {
                if (TaskFrequency == TaskFrequency.Daily)
                {
                    return;
                }
                throw new InvalidOperationException(string.Format(LocalizedMessages.GetMessage(MessagesId.WU_SET_DISABLED),
                                                                  GlobalApplicationInfo.PcHealthAppName));
            }
            if (!_automaticUpdates.ServiceEnabled)
            {
                _automaticUpdates.EnableService();
            }
            // Scheduled installation is the default level, and the Daily case below overrides it.
            _automaticUpdates.Settings.NotificationLevel = AutomaticUpdatesNotificationLevel.aunlScheduledInstallation;

            switch (TaskFrequency)
            {
                case TaskFrequency.Daily:
                    _automaticUpdates.Settings.NotificationLevel =
                        AutomaticUpdatesNotificationLevel.aunlDisabled;
                    break;
                case TaskFrequency.Weekly:
                    _automaticUpdates.Settings.ScheduledInstallationDay =
                        AutomaticUpdatesScheduledInstallationDay.ausidEveryDay;
                    break;
                case TaskFrequency.Monthly:
                    _automaticUpdates.Settings.ScheduledInstallationDay =
                        (AutomaticUpdatesScheduledInstallationDay)((int)DayOfWeek + 1);
                    break;
                default:
                    // An unknown frequency throws here, before Save, so none of the changes above
                    // are saved.
                    throw new ArgumentOutOfRangeException();
            }
            _automaticUpdates.Settings.ScheduledInstallationTime = TimeOfDay.Hours;

            // Re-set the day of week and time, to make sure they are in synch
            DayOfWeek = DayOfWeek;
            TimeOfDay = TimeOfDay;

            // required step
            _automaticUpdates.Settings.Save();
        }

        public override bool Enabled
        {
            get
            {
                try
                {
                    bool readOnly = _automaticUpdates.Settings.ReadOnly;
                    // The task counts as enabled only when the settings are writable; a failure to
                    // read them counts as disabled.
                    bool enabled = !readOnly;
                    return enabled;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }
            }
        }
        public override void StartWatchingForUpdates()
        {
            lock (_locker)
            {
                // The lock is reentrant, so calling StopWatchingForUpdates while holding it
                // disposes any earlier timer and never leaves two timers running.
                StopWatchingForUpdates();
                // The Timer(callback) constructor does not start the timer; it only begins firing
                // once Change is called below.
                _watcher = new Timer((o) =>
                    {
                        // The refresh runs under the process identity rather than an impersonated
                        // caller. A failed refresh is logged, as an exception on the timer's
                        // thread would end the process.
                        try
                        {
                            using (new RevertToSelfContext())
                            {
                                _automaticUpdates.Settings.Refresh();    
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                        // TaskUpdateEvent is raised on every tick, even when the refresh has
                        // failed.
                        if (TaskUpdateEvent != null)
                        {
                            TaskUpdateEvent(Name);
                        }
                    }
                    );
                _watcher.Change(30 * 1000, 30 * 1000); // check every 30 seconds
            }
        }
        public override void StopWatchingForUpdates()
        {
            lock (_locker)
            {
                if (_watcher == null)
                {
                    return;
                }
                _watcher.Dispose();
                _watcher = null;
            }
        }
        /// <summary>
        /// Under the shared lock, the watcher timer is disposed only once and only when called from
        /// Dispose; the base class is still called every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_locker)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        if (_watcher != null)
                        {
                            _watcher.Dispose();
                            _watcher = null;
                        }
                    }
                    _disposed = true;
                }
                base.Dispose(disposing);
            }
        }
        public override bool IsTaskRunning
        {
            // Always false; whether updates are in progress is reported by Running.
            get { return false; }
        }

        public override bool Running
        {
            get
            {
                DateTime now = DateTime.Now;
                DateTime scheduled = new DateTime(now.Year, now.Month, now.Day);
                scheduled = scheduled.AddHours(_automaticUpdates.Settings.ScheduledInstallationTime);

                // Compute day of week the scheduled task is set to run
                if (_automaticUpdates.Settings.ScheduledInstallationDay != AutomaticUpdatesScheduledInstallationDay.ausidEveryDay)
                {
                    // Add days to set the scheduled to the right day of the week this is set to run
                    int numDaysDiff = (7 + ((int)_automaticUpdates.Settings.ScheduledInstallationDay - 1) - (int)now.DayOfWeek) % 7;
                    // Uses the same weekday offset as NextTimeScheduled but never moves a past
                    // time forward a week, so a time earlier today stays today.
                    scheduled = scheduled.AddDays(numDaysDiff);
                }
                TimeSpan difference = now.Subtract(scheduled);
                // For example, a schedule of 03:00 with the time now 03:04 is inside the
                // five-minute window and returns true; at 03:06 the process check decides.
                if ((now > scheduled) && (difference < MinutesToWaitBeforeUpdateStarts))
                {
                    return true;
                }

                // Any running process with either name is enough to report the update as running.
                return Process.GetProcessesByName("Wuauclt").Length != 0 || // WU on XP, WIN7
                       Process.GetProcessesByName("TrustedInstaller").Length != 0 // WU on Win 8
                    ;

            }
        }
        public override bool Run()
        {
            try
            {
                // DetectNow only asks the service to start a detection, so true means the request
                // was accepted, not that updates were installed.
                _automaticUpdates.DetectNow();
                return true;
            }
            catch (Exception ex)
            {
                // Errors here go to the shared EvleviaLogger instance instead of the task's
                // Logger.
                EvleviaLogger.Instance.Error("Unable to run task " + Name);
                EvleviaLogger.Instance.Error(ex);
                return false;
            }
        }
    }
}
