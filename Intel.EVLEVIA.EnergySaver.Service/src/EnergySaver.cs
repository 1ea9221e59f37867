/*
 * Runs a weekly sleep-and-wake schedule. The per-day tasks live in the shared data object, and two
 * one-shot thread-pool timers plus a named firmware alarm clock carry them out. Every entry point
 * that can change the time or the schedule ends in KeepAllTimersCurrent: service start, recovery,
 * power resume, clock change, scheduling and import. That method finds the nearest wake and sleep
 * within the next eight days and re-arms the wake timer, the firmware alarm and the sleep timer.
 * The sleep timer fires fifteen minutes early and asks power management for a suspend with that
 * warning period; the wake timer defers the idle timer and arms the next wake. _syncObject guards
 * the task list and configuration status, which the time searches copy before walking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.ServiceManager.Service;
using AlarmClockSettings = SynoLor.AlarmClockSettings;
using Status = SynoLor.Status;
using IPowerManagement = Intel.EVLEVIA.ServiceManager.Common.Contracts.IPowerManagement;
using SynoLor;

namespace Intel.EVLEVIA.EnergySaver.Service
{
    [System.ComponentModel.Composition.Export(typeof(IWmiProvider))]
    [System.ComponentModel.Composition.Export(typeof(IApplication))]
    [System.ComponentModel.Composition.Export(typeof(IExporterImporter))]
    [System.ComponentModel.Composition.Export(typeof(IUnconfigure))]
    [System.ComponentModel.Composition.Export(typeof(IEnergySaver))]
    [System.ComponentModel.Composition.Export(typeof(IOnTimeChange))]
    class EnergySaver : WmiProviderBase, IApplication, IUnconfigure, IEnergySaver, IOnTimeChange, IExporterImporter
    {
        /// <summary>
        /// One firmware manager shared by all instances. Every alarm-clock list, create, update and
        /// disable call goes through it with the current firmware credentials.
        /// </summary>
        private static readonly IEvleviaFwManager EvleviaFwManager = EvleviaFwManagerFactory.Instance;
        /// <summary>
        /// Identifies this schedule's alarm among all firmware alarm clocks. Lookups, updates and
        /// disables all match on this exact name.
        /// </summary>
        public readonly string EnergySaverAlarmClockName = "EVLEVIAEnergy";

        /// <summary>
        /// Fifteen minutes (900 s), used three ways. The sleep timer fires this far before each
        /// sleep time, the same value is passed to Suspend as its warning period, and ScheduleTask
        /// reverts the power scheme when a moved sleep was closer than this.
        /// </summary>
        private const ulong SecondsToSleepAfterOnPluggedIn = 900;                 // warning period
        /// <summary>
        /// Holds the per-day tasks and the configuration status; ScheduleTask calls
        /// _serviceData.Save after changing it.
        /// </summary>
        private readonly EnergySaverData _data;
        private readonly ILogger _logger;
        private readonly IMessages _messages;
        private readonly IServiceCredentials _serviceCredentials;
        private readonly IPowerManagement _powerManagement;
        /// <summary>
        /// One-shot timers re-armed through Change: _sleepTimer leads into the warning and suspend,
        /// _wakeTimer runs the after-wake handling.
        /// </summary>
        private readonly System.Threading.Timer _sleepTimer;
        private readonly System.Threading.Timer _wakeTimer;

        /// <summary>
        /// Guards _data.TasksData and _data.ConfigurationStatus. Monitor is re-entrant, so
        /// ScheduleTask can call GetDateTimeForNearestEnergySaverSetting while it already holds
        /// this lock.
        /// </summary>
        private readonly object _syncObject = new object();
        private readonly IServiceData _serviceData;
        private readonly Dictionary<string, DateTime> _successfulSubmissionsDict = new Dictionary<string, DateTime>();

        /// <summary>
        /// Both timers are created with an infinite due time, so nothing fires until
        /// KeepAllTimersCurrent arms them from the stored schedule.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public EnergySaver(EnergySaverData data, IMessages messages, ILogger logger, IServiceCredentials serviceCredentials,
                           IPowerManagement powerManagement,IServiceData serviceData)
        {
            _data = data;
            _messages = messages;
            _logger = logger;
            _serviceCredentials = serviceCredentials;
            _powerManagement = powerManagement;
            _serviceData = serviceData;

            _wakeTimer = CreateWakeTimer();
            _logger.Log(LoggingLevel.Verbose, "Instantiated the wake timer.");
            _sleepTimer = CreateSleepTimer();
            _logger.Log(LoggingLevel.Verbose, "Instantiated the sleep timer.");
        }

       /// <summary>
       /// Drops the stored schedule and stops the sleep timer, then disables the firmware alarm
       /// only if one with this schedule's name is listed. If listing the alarms fails, the method
       /// logs and returns without changing the firmware.
       /// </summary>
       public void Unconfigure()
        {
            lock (_syncObject)
            {
                _data.ConfigurationStatus = ConfigurationStatus.NotSet;
                _data.TasksData.Clear();
            }
            _sleepTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            Credentials fwCredentials = _serviceCredentials.Credentials.FwCredentials;
            List<AlarmClockSettings> alarmClocks;
            var status = EvleviaFwManager.GetAllAlarmClockSettings(fwCredentials, out alarmClocks);
            if (status != Status.Success)
            {
                _logger.Log(LoggingLevel.Error, "Failed to disable Energy Saver alarm clock: Failed to get all alarm clocks: {0}", status);
                return;
            }
            // A missing alarm needs no disable call, so only a listed one is disabled.
            if (alarmClocks.Exists(alarmClockSettings => alarmClockSettings.Name == EnergySaverAlarmClockName))
            {
                status = EvleviaFwManager.DisableAlarmClockSettings(fwCredentials, EnergySaverAlarmClockName);
                if (status != Status.Success)
                {
                    _logger.Log(LoggingLevel.Error, "Failed to disable Energy Saver alarm clock: Failed to get all alarm clocks: {0}", status);
                }
            }
        }

        public void Configure()
        {
        }

        /// <summary>
        /// Re-derives both timers and the firmware alarm from the stored schedule. Any failure goes
        /// to the shared logger at info level instead of propagating.
        /// </summary>
        public void Recover()
        {
            try
            {
                KeepAllTimersCurrent();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Info("exception in Recover: " + ex.ToString());
            }
        }

        public override string Name
        {
            get { return LocalizedMessages.GetMessage(MessagesId.AppEnergySaver); }
        }

        public Guid ApplicationId
        {
            get { return EnergySaverImpl.ApplicationId; }
        }

        public SeverityLevel SeverityLevel
        {
            get { return SeverityLevel.Healthy; }
        }

        /// <summary>
        /// Reacts only to this application's own WakeTimerSuspended message at error or warning
        /// severity. Ignoring it marks the application entry Ignored; un-ignoring sets it back to
        /// Error. Other ids or severities do nothing, and a string that is not a GUID makes the
        /// Guid constructor throw FormatException.
        /// </summary>
        public void IgnoreMessage(string applicationId, string applicationName, int applicationSeverityLevel, int eventId, int eventSeverityLevel, string eventTitle, string message, string eventSubId, bool ignore)
        {
            if (new Guid(applicationId) == EnergySaverImpl.ApplicationId)
            {
                if ((eventSeverityLevel == (int)SeverityLevel.Error) || (eventSeverityLevel == (int)SeverityLevel.Warning))
                {
                    var id = (MessagesId)eventId;

                    switch (id)
                    {
                        case MessagesId.WakeTimerSuspended:
                            var messageState = ignore ? SeverityLevel.Ignored : SeverityLevel.Error;
                            _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.None, SeverityLevel.Healthy, messageState);
                            break;
                    }
                }
            }
        }

        public void Repair(MessagesId eventid, string eventSubId)
        {
        }
       
        /// <summary>
        /// Returns the stored list itself, not a copy, so the lock covers only reading the
        /// reference. Callers that iterate it later see later changes.
        /// </summary>
        public List<EnergySaverDataItem> EnumerateTasks()
        {
            lock (_syncObject)
            {
                return _data.TasksData;
            }
        }

        public ConfigurationStatus ConfigurationStatus
        {
            get { return _data.ConfigurationStatus; }
        }

        /// <summary>
        /// Does nothing until the service has credentials configured. Otherwise it arms the timers
        /// and the alarm, logging any failure at verbose level so start-up continues.
        /// </summary>
        public void ServiceStart()
        {
            if (!_serviceCredentials.ServiceConfigured)
            {
                return;
            }
            _logger.Log(LoggingLevel.Verbose, "Energy Saver Configuration Status: " + _data.ConfigurationStatus);

            try
            {
                KeepAllTimersCurrent();
            }
            catch (Exception ex)
            {
                _logger.Verbose(ex);
            }
        }

        public void ServiceStop()
        {
            _logger.Verbose("EnergySaverService Stopping");
            Dispose();
            _logger.Verbose("EnergySaverService Stopped");
        }

        /// <summary>
        /// Resume events recompute every due time from the current clock and reset the firmware
        /// alarm. A suspend only stops the sleep timer, so it cannot fire during the resume; the
        /// wake timer is recomputed when the machine resumes. Always returns true.
        /// </summary>
        public bool OnPowerEvent(PowerBroadcastStatus powerStatus = PowerBroadcastStatus.ResumeAutomatic)
        {
            _logger.Verbose("OnPowerEvent: " + (int)powerStatus);
            switch (powerStatus)
            {
                case PowerBroadcastStatus.ResumeAutomatic: // Resume from suspend automatically
                    KeepAllTimersCurrent();
                    break;
                case PowerBroadcastStatus.ResumeCritical: // Resume from critical suspend automatically
                    KeepAllTimersCurrent();
                    break;
                case PowerBroadcastStatus.ResumeSuspend: // Resume from suspend with user interaction
                    _logger.Verbose("EnergySaver OnPower resume from suspend Suspend");
                    KeepAllTimersCurrent();
                    // A user-initiated resume also sets the application status back to Healthy
                    // with Ignored state, as WakeTimerExpirationHandler does.
                    _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.None, SeverityLevel.Healthy, SeverityLevel.Ignored);
                    break;
                case PowerBroadcastStatus.Suspend: // System suspend action
                    _logger.Verbose("EnergySaver OnPower Suspend, trying change timer to infinite...");
                    _sleepTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Public scheduling always reports through the message center.
        /// </summary>
        public void ScheduleTasks(List<TaskData> tasks)
        {
            ScheduleTasks(tasks, true);
        }


        /// <summary>
        /// Applies tasks one by one, and the first failure rethrows out of the loop. The later
        /// tasks, the success message and the timer refresh are then skipped, while tasks already
        /// applied stay stored and saved.
        /// </summary>
        private void ScheduleTasks(IEnumerable<TaskData> tasks, bool showBalloonMessages)
        {
            // True sends alerts to the message center; false keeps them in the UI only, which the
            // empty-schedule reset uses.
            var alertDstination = showBalloonMessages ? AlertDestination.MessageCenter : AlertDestination.UIOnly;

            foreach (var task in tasks)
            {
                ScheduleTask(task, alertDstination);
            }
            _messages.AddMessage(alertDstination, EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver,
                                    MessagesId.AlarmClockSetSuccessfully, SeverityLevel.Ignored, SeverityLevel.Ignored);


            KeepAllTimersCurrent();
        }
        /// <summary>
        /// Merges one day's task into the stored schedule after checking that the OS can suspend
        /// and that the firmware channel answers. A task is matched by DayOfWeek: it replaces the
        /// stored item only if the selection or either time differs, and is appended if that day is
        /// absent. The status is set to Configured and the data saved even when nothing changed.
        /// </summary>
        private void ScheduleTask(TaskData taskData, AlertDestination alertDestination)
        {
            Credentials fwCredentials;
            Status status;
            DateTime? nearestSleepTime;
            try
            {
                // Check if sleep is enabled to make sure the wake will work properly
                if (!WindowsPowerManagement.SuspendEnabled())
                {
                    _logger.SupportInfo(SupportInfo.SuspendNotSupported);
                    throw new SuspendNotSupportedException();
                }

                // Now we know that sleep is enabled. Lock and check the FW status.
                lock (_syncObject)
                {
                    fwCredentials = _serviceCredentials.Credentials.FwCredentials;
                    status = EvleviaFwManager.IsWsmanConfigured(fwCredentials);
                    if (status != Status.Success)
                    {
                        _messages.AddMessage(alertDestination, EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver,
                                             MessagesId.EnergySaverCommunicationAttemptFailedAccess, SeverityLevel.Error, SeverityLevel.Ignored);
                        throw new Exception("Failed to access AMT!");
                    }

                    // Taken before the merge so the revert check below can compare the old nearest
                    // sleep with the new one.
                    nearestSleepTime = GetDateTimeForNearestEnergySaverSetting(EnergySaverSettingType.Sleep);

                    var taskDataItem = new EnergySaverDataItem
                    {
                        DayOfWeek = taskData.DayOfWeek,
                        IsSelected = taskData.IsSelected,
                        SleepTimeOfDayInMinutes = taskData.SleepTimeOfDayInMinutes,
                        WakeTimeOfDayInMinutes = taskData.WakeTimeOfDayInMinutes
                    };
                    // Only the first stored item for the day is compared and replaced, the same
                    // item the nearest-time search picks for that day.
                    var existingTaskDataIndex = _data.TasksData.FindIndex(i => i.DayOfWeek == taskDataItem.DayOfWeek);
                    var taskScheduleChanged = false;
                    if (existingTaskDataIndex >= 0)
                    {
                        EnergySaverDataItem existingTaskDataItem = _data.TasksData[existingTaskDataIndex];
                        if ((existingTaskDataItem.IsSelected != taskDataItem.IsSelected) ||
                            (existingTaskDataItem.SleepTimeOfDayInMinutes != taskDataItem.SleepTimeOfDayInMinutes) ||
                            (existingTaskDataItem.WakeTimeOfDayInMinutes != taskDataItem.WakeTimeOfDayInMinutes))
                        {
                            _data.TasksData[existingTaskDataIndex] = taskDataItem;
                            taskScheduleChanged = true;
                        }
                    }
                    else
                    {
                        _data.TasksData.Add(taskDataItem);
                        taskScheduleChanged = true;
                    }

                    if (taskScheduleChanged)
                    {
                        var newNearestSleepTime = GetDateTimeForNearestEnergySaverSetting(EnergySaverSettingType.Sleep);
                        // If the change moved the next sleep later or removed it while the old sleep was already
                        // inside the warning window (0 < t < 900 s), a pending suspend may already
                        // be running, so the power scheme is reverted. For example, an old sleep
                        // at 18:00 changed to 20:00 at 17:50 gives t = 600, which triggers the
                        // revert. If there was no earlier sleep, or the new sleep is earlier or
                        // the same, nothing is reverted.
                        if (nearestSleepTime.HasValue &&
                            (!newNearestSleepTime.HasValue || newNearestSleepTime > nearestSleepTime.GetValueOrDefault()))
                        {
                            // The result is negative when the old sleep time has already passed,
                            // and the > 0 test then excludes it.
                            var timeUntilNextSleep = (int)nearestSleepTime.Value.Subtract(DateTime.Now).TotalSeconds;
                            if (timeUntilNextSleep > 0 && (ulong)timeUntilNextSleep < SecondsToSleepAfterOnPluggedIn)
                            {
                                _powerManagement.ForceRevertPowerSchemeSettings();
                            }
                        }
                    }

                    _data.ConfigurationStatus = ConfigurationStatus.Configured;
                    _serviceData.Save();
                }
            }
            catch (Exception ex)
            {
                // Every error is logged, turned into one user message and rethrown. Integration
                // mode is tested first, so ManagedActive and ManagedInactive each pick their own
                // message whatever the exception. Only in other modes does a
                // SuspendNotSupportedException give the suspend message, and anything else the
                // generic alarm-failure message.
                _logger.Error(ex);
                var exceptionMessageId = (_serviceCredentials.IntegrationMode == IntegrationMode.ManagedActive) ? MessagesId.EnergySaverCommunicationAttemptFailedManagedActive :
                    (_serviceCredentials.IntegrationMode == IntegrationMode.ManagedInactive) ? MessagesId.EnergySaverCommunicationAttemptFailedAccess :
                    ex is SuspendNotSupportedException ? MessagesId.EnergySaverSuspendNotSupported : MessagesId.AlarmClockSetFailed;
                _messages.AddMessage(alertDestination, EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver,
                             exceptionMessageId, SeverityLevel.Error, SeverityLevel.Ignored);
                throw;
            }
        }

        /// <summary>
        /// The wake side runs first and reaches the firmware; if it throws, the sleep timer keeps
        /// its previous due time. Each search takes its own snapshot of the tasks.
        /// </summary>
        private void KeepAllTimersCurrent()
        {
            DateTime? dateTimeForNearestWakeSetting = GetDateTimeForNearestEnergySaverSetting(EnergySaverSettingType.Wake);
            KeepWakeTimerCurrent(dateTimeForNearestWakeSetting);
            DateTime? dateTimeForNearestSleepSetting = GetDateTimeForNearestEnergySaverSetting(EnergySaverSettingType.Sleep);
            KeepSleepTimerCurrent(dateTimeForNearestSleepSetting);
        }

        /// <summary>
        /// Returns the milliseconds from now until dateTime, clamped at zero so a past time makes
        /// the timer fire at once. The furthest result is about eight days ahead (8 × 86,400,000 =
        /// 691,200,000 ms), well inside the Int32 maximum of 2,147,483,647.
        /// </summary>
        private static int ConvertDateTimeToNonNegativeMilliseconds(DateTime dateTime)
        {
            var difference = dateTime - DateTime.Now;
            if (difference < new TimeSpan(0))
            {
                difference = new TimeSpan(0);
            }
            return Convert.ToInt32(difference.TotalMilliseconds);
        }

        /// <summary>
        /// Runs on a thread-pool thread at the wake time. It holds off the unattended idle timer so
        /// the woken machine stays up, and resets the application status.
        /// </summary>
        private void WakeTimerExpirationHandler(object state)
        {
            _logger.Log(LoggingLevel.Verbose, "Wake timer is due.");
            _powerManagement.DeferUnattendendIdleTimer();
            _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.None, SeverityLevel.Healthy, SeverityLevel.Ignored);

            Thread.Sleep(60000); //wait for a minute - to make sure *all* candidate services had enough time to read the relevant data prior to attempting to change the suspend parameters. This ensures that what we are trying to change is the "new desire" value , if we are currently on sleep, and not the currently active value. Note: this waiting time is adding to the wake timer, hence it will actually suspend less time. 
            // By now the wake time that fired has passed, so the search returns the following one.
            // With no selected wake, the timer is not re-armed.
            var dateTimeForNearestWakeSetting = GetDateTimeForNearestEnergySaverSetting(EnergySaverSettingType.Wake);
            if (dateTimeForNearestWakeSetting.HasValue == false)
            {
                return;
            }

            // Firmware errors here are only logged, and the wake timer then stays unarmed until
            // another event calls KeepAllTimersCurrent.
            try
            {
                var dateTime = dateTimeForNearestWakeSetting.Value;
                EnsureAlarmClockIsSet(dateTime);
                _logger.Log(LoggingLevel.Verbose, "Updating wake timer with expiration: {0} {1}.", dateTime.ToShortDateString(), dateTime.ToShortTimeString());
                _wakeTimer.Change(ConvertDateTimeToNonNegativeMilliseconds(dateTimeForNearestWakeSetting.Value), System.Threading.Timeout.Infinite);
            }
            catch (Exception ex)
            {
                _logger.Log(LoggingLevel.Verbose, ex);
            }
        }

        /// <summary>
        /// Fires SecondsToSleepAfterOnPluggedIn before the scheduled sleep. If the OS allows
        /// suspend, it asks power management to suspend after that warning period and, when the
        /// request is accepted, posts the WakeTimerSuspended warning that IgnoreMessage handles.
        /// The timer is one-shot and is not re-armed here.
        /// </summary>
        private void SleepTimerExpirationHandler(object state)
        {
            _logger.Log(LoggingLevel.Verbose, "Sleep timer is due.");
            if (WindowsPowerManagement.SuspendEnabled())
            {
                if (_powerManagement.Suspend(SecondsToSleepAfterOnPluggedIn, true))
                {
                    _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.WakeTimerSuspended, SeverityLevel.Warning, SeverityLevel.Warning);
                }
            }
            else
            {
                _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.SuspendIsNotSupported, SeverityLevel.Warning, SeverityLevel.Warning);
                _logger.Warning("Sleep is disabled - cannot set the computer to sleep.");
            }
        }

        /// <summary>
        /// An infinite due time and period create the timer disabled; each later arming is a single
        /// one-shot Change call.
        /// </summary>
        private Timer CreateWakeTimer()
        {
            var timerCallback = new TimerCallback(WakeTimerExpirationHandler);
            var wakeTimer = new Timer(timerCallback, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            GC.KeepAlive(wakeTimer);
            return wakeTimer;
        }

        private Timer CreateSleepTimer()
        {
            var timerCallback = new TimerCallback(SleepTimerExpirationHandler);
            var sleepTimer = new Timer(timerCallback, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            GC.KeepAlive(sleepTimer);
            return sleepTimer;
        }

        /// <summary>
        /// With no selected sleep within eight days, the timer is stopped. Otherwise it is aimed
        /// 900 s before the sleep time: a sleep at 18:00 arms for 17:45, and at 17:50 the clamp
        /// makes it fire immediately.
        /// </summary>
        private void KeepSleepTimerCurrent(DateTime? dateTimeForNearestSleepSetting)
        {
            if (dateTimeForNearestSleepSetting.HasValue == false)
            {
                _logger.Log(LoggingLevel.Verbose, "No sleeps defined, disabling sleep timer.");
                _sleepTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                return;
            }

            var originalTime = dateTimeForNearestSleepSetting.Value;
            var modifiedTime = originalTime.AddSeconds(-(double)SecondsToSleepAfterOnPluggedIn);  // as to account warning time
            _logger.Log(LoggingLevel.Verbose,
                               "Setting sleep timer expiration (minus warning time of {0} seconds): {1}, {2} {3}.",
                               SecondsToSleepAfterOnPluggedIn.ToString(),
                               modifiedTime.DayOfWeek.ToString(),
                               modifiedTime.ToShortDateString(),
                               modifiedTime.ToShortTimeString());

            _sleepTimer.Change(ConvertDateTimeToNonNegativeMilliseconds(modifiedTime), System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Keeps the wake timer and the firmware alarm on the same instant, after
        /// ValidateIntegrationMode on both paths. With no wake ahead, the named firmware alarm is
        /// disabled if listed and the timer is stopped. A failed listing on that path is not
        /// reported.
        /// </summary>
        private void KeepWakeTimerCurrent(DateTime? dateTimeForNearestWakeSetting)
        {
            _serviceCredentials.ValidateIntegrationMode();

            if (dateTimeForNearestWakeSetting.HasValue == false)
            {
                _logger.Log(LoggingLevel.Verbose, "No wakes defined, disabling Energy Saver alarm clock and wake timer.");

                Credentials fwCredentials = _serviceCredentials.Credentials.FwCredentials;
                List<AlarmClockSettings> alarmClocks;
                var status = EvleviaFwManager.GetAllAlarmClockSettings(fwCredentials,
                                                      out alarmClocks);
                if (status == Status.Success && alarmClocks != null &&
                    alarmClocks.Exists(alarmClockSettings => (alarmClockSettings.Name == EnergySaverAlarmClockName)))
                {
                    EvleviaFwManager.DisableAlarmClockSettings(fwCredentials,
                                                           EnergySaverAlarmClockName);
                }

                _wakeTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                return;
            }

            var dateTime = dateTimeForNearestWakeSetting.Value;
            EnsureAlarmClockIsSet(dateTime);
            _logger.Log(LoggingLevel.Verbose,
                               "Setting wake timer expiration: {0}, {1} {2}.",
                               dateTime.DayOfWeek.ToString(),
                               dateTime.ToShortDateString(),
                               dateTime.ToShortTimeString());
            _wakeTimer.Change(ConvertDateTimeToNonNegativeMilliseconds(dateTimeForNearestWakeSetting.Value), System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Creates or updates the named firmware alarm when none exists, or when its next time
        /// converted from UTC to local differs from the wanted local time. Cached time-zone data is
        /// cleared first so a zone change affects both conversions. Example: a wanted Tuesday 08:00
        /// local in UTC+2 and a firmware alarm at Tuesday 06:00 UTC compare equal, so nothing is
        /// written.
        /// </summary>
        private void EnsureAlarmClockIsSet(DateTime localDateTime)
        {
            _serviceCredentials.ValidateIntegrationMode();

            TimeZoneInfo.ClearCachedData();
            var shouldSetAlarm = false;
            var alarmClockSettings = GetEnergySaverAlarmFromFirmware();
            if (alarmClockSettings != null)
            {
                var alarmClockLocal = TimeZoneInfo.ConvertTimeFromUtc(alarmClockSettings.NextAlarmTime, TimeZoneInfo.Local);
                shouldSetAlarm = (localDateTime != alarmClockLocal);
            }
            else
            {
                shouldSetAlarm = true;
            }
            if (shouldSetAlarm)
            {
                _logger.Log(LoggingLevel.Verbose,
                                   "Setting Energy Saver alarm clock: {0}, {1} {2}",
                                   localDateTime.DayOfWeek.ToString(),
                                   localDateTime.ToShortDateString(),
                                   localDateTime.ToShortTimeString());
                Credentials fwCredentials = _serviceCredentials.Credentials.FwCredentials;
                EvleviaFwManager.CreateOrUpdateAlarmClockSettings(fwCredentials, new AlarmClockSettings(TimeZoneInfo.ConvertTimeToUtc(localDateTime, TimeZoneInfo.Local), new AlarmInterval(0, 0, 0), EnergySaverAlarmClockName));
            }
            else
            {
                _logger.Log(LoggingLevel.Verbose,
                                   "Energy Saver alarm clock is already set to {0}, {1} {2}, no action required.",
                                   localDateTime.DayOfWeek.ToString(),
                                   localDateTime.ToShortDateString(),
                                   localDateTime.ToShortTimeString());
            }

        }

        /// <summary>
        /// Scans today and the next seven days in order and returns the first selected task time
        /// still ahead of now, or null when there is none. A negative minute value means the day
        /// has no wake or sleep. Example: on Monday at 19:00, with only Monday sleep 1080 (18:00)
        /// selected, today has passed and i = 7 gives next Monday 18:00. With Tuesday 1080 also
        /// selected, Tuesday 18:00 wins at i = 1.
        /// </summary>
        private DateTime? GetDateTimeForNearestEnergySaverSetting(EnergySaverSettingType settingType)
        {
            DateTime? returnValue;
            returnValue = null;
            var now = DateTime.Now;
            var today = DateTime.Today;
            List<EnergySaverDataItem> tasksData;
            lock (_syncObject)
            {
                // Copied under the lock so the scan itself runs without holding it.
                tasksData = _data.TasksData.ToList();
            }
            // Check up to 8 days into the future to ensure covering the scenario that only one day is selected
            for (var i = 0; i <= 7; i++)
            {
                var dateTimeToCompare = today.AddDays(i);
                double minuteOffset;
                switch (settingType)
                {
                    case EnergySaverSettingType.Wake:
                        var matchingWakeTaskData = tasksData.Where(item => (item.DayOfWeek == dateTimeToCompare.DayOfWeek) && item.IsSelected && (item.WakeTimeOfDayInMinutes >= 0)).FirstOrDefault();
                        if (matchingWakeTaskData == null)
                        {
                            continue;
                        }
                        minuteOffset = matchingWakeTaskData.WakeTimeOfDayInMinutes;
                        break;
                    case EnergySaverSettingType.Sleep:
                        var matchingSleepTaskData = tasksData.Where(item => (item.DayOfWeek == dateTimeToCompare.DayOfWeek) && item.IsSelected && (item.SleepTimeOfDayInMinutes >= 0)).FirstOrDefault();
                        if (matchingSleepTaskData == null)
                        {
                            continue;
                        }
                        minuteOffset = matchingSleepTaskData.SleepTimeOfDayInMinutes;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("No such setting type: " + settingType);
                }

                // Must be strictly later than now; a time equal to now moves on to the next
                // matching day.
                if (now < (dateTimeToCompare.AddMinutes(minuteOffset)))
                {
                    returnValue = dateTimeToCompare.AddMinutes(minuteOffset);
                    break;
                }
            }

            return returnValue;

        }

        /// <summary>
        /// Returns the alarm named EnergySaverAlarmClockName, or null when it is absent. A listing
        /// that fails or yields no list is logged, posted as an error message and thrown as
        /// EVLEVIAException, so EnsureAlarmClockIsSet and its callers stop there.
        /// </summary>
        private AlarmClockSettings GetEnergySaverAlarmFromFirmware()
        {
            _serviceCredentials.ValidateIntegrationMode();

            List<AlarmClockSettings> alarmClockSettingsList = null;

            Credentials fwCredentials = _serviceCredentials.Credentials.FwCredentials;
            var status = EvleviaFwManager.GetAllAlarmClockSettings(fwCredentials, out alarmClockSettingsList);
            if (status != Status.Success || alarmClockSettingsList == null)
            {
                _logger.Error(string.Format(SupportInfo.GetAlarmClockSettingsWithError, status, status));
                _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.UnableToCheckAlarmClockSettings, SeverityLevel.Error, SeverityLevel.Ignored);
                throw new EVLEVIAException(MessagesId.GeneralWSManError, status);
            }

            var alarmClockSettings = alarmClockSettingsList.Where(a => a.Name == EnergySaverAlarmClockName).FirstOrDefault();
            return alarmClockSettings;
        }

        /// <summary>
        /// Configured means at least one day is selected; active is read from the saved UI
        /// application order.
        /// </summary>
        public ExpImpAppStatus StatusDetails
        {
            get
            {
                var retVal = new ExpImpAppStatus
                {
                    Name = Name,
                    IsConfigured = _data.TasksData != null && _data.TasksData.Any(task => task.IsSelected),
                    IsActive = IsAppActive()
                };
                return retVal;
            }
        }

        /// <summary>
        /// A missing or empty saved application list counts as active; otherwise the app is active
        /// only when its GUID appears in the list. The static dialog flag is switched off before
        /// loading.
        /// </summary>
        private bool IsAppActive()
        {
            CertifiedXml._showUiDialogs = false;
            var uiAllApplicationsData = UiAllApplicationsData.LoadOrder();
            if ((uiAllApplicationsData == null) || (uiAllApplicationsData.AllApplications == null) || (uiAllApplicationsData.AllApplications.Count == 0))
            {
                return true;
            }
            foreach (var uiApplicationModel in uiAllApplicationsData.AllApplications)
            {
                if (uiApplicationModel.Guid == ApplicationId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exports the live stored list, not a copy.
        /// </summary>
        public object ExportData()
        {
            return _data.TasksData;
        }

        /// <summary>
        /// Returns an empty string on success or when there is nothing to do, and a localized error
        /// text otherwise. Data equal to the current schedule is skipped, and non-empty lists are
        /// scheduled with message-center alerts before the status is reset to Healthy. Exceptions
        /// do not propagate: a suspend refusal and any other failure each map to their own message.
        /// </summary>
        public string ImportData(object data, System.Security.SecureString key, string[] currentData)
        {
           
            if (data == null)
            {
                _logger.Warning("Import Energy Saver - data is null");
                return string.Empty;
            }
            try
            {
                if (!IsDataDiffThanServiceSettings(data))
                    return string.Empty;

                var tasks = data as List<EnergySaverDataItem>;
                if (tasks == null)
                {
                    return string.Empty;
                }
                if (tasks.Count == 0)
                {
                    ScheduleEmptyTasks();
                }
                else
                {
                    // Select is lazy, so each mapping runs as ScheduleTasks walks the sequence.
                    var taskDataList = tasks.Select(task => new TaskData
                    {
                        DayOfWeek =  task.DayOfWeek,
                        IsSelected =  task.IsSelected,
                        SleepTimeOfDayInMinutes =  task.SleepTimeOfDayInMinutes,
                        WakeTimeOfDayInMinutes =  task.WakeTimeOfDayInMinutes
                    });
                    ScheduleTasks(taskDataList, true);
                }

                _messages.AddMessage(EnergySaverImpl.ApplicationId, MessagesId.AppEnergySaver, MessagesId.None, MessagesId.None, SeverityLevel.Healthy,
                    SeverityLevel.Ignored);
            }
            catch (SuspendNotSupportedException)
            {
                return LocalizedMessages.GetMessage(MessagesId.EnergySaverSuspendNotSupported);
            }
            catch (System.Exception)
            {
                return LocalizedMessages.GetMessage(MessagesId.AlarmClockSetFailed);
            }
            return string.Empty;
        }

        /// <summary>
        /// A dry run of ImportData's checks. Unchanged data passes; otherwise the import is refused
        /// when the OS cannot suspend. Any exception from the comparison yields the alarm-failure
        /// text.
        /// </summary>
        public string CanImportData(object data)
        {
            try
            {              
                if (!IsDataDiffThanServiceSettings(data))
                {
                    return string.Empty;
                }
                if (!WindowsPowerManagement.SuspendEnabled())
                {
                    _logger.SupportInfo(SupportInfo.SuspendNotSupported);
                    return LocalizedMessages.GetMessage(MessagesId.EnergySaverSuspendNotSupported);
                }
            }
            catch (Exception)
            {
                return LocalizedMessages.GetMessage(MessagesId.AlarmClockSetFailed);
            }
            return string.Empty;
        }

        /// <summary>
        /// Compares in one direction only: true when some imported item has no equal, by the full
        /// comparer, in the current list. Example: with Monday to Friday stored, an import of
        /// Monday to Wednesday with the same values leaves an empty difference and gives false.
        /// </summary>
        private bool IsDataDiffThanServiceSettings(object data)
        {
            var isDataDiff = true;

            List<EnergySaverDataItem> existingTasks = EnumerateTasks();
            var tasksToImport = data as List<EnergySaverDataItem>;
            var diff = tasksToImport.Except(existingTasks, new EnergySaverDataItemFullComparer());

            if (diff == null || diff.Count() == 0)
                isDataDiff = false;
            return isDataDiff;           
        }

        /// <summary>
        /// Builds all seven days unselected, with weekday sleep 1080 (18:00), weekday wake 480
        /// (08:00) and weekend values of -1. It schedules them with UI-only alerts; since nothing
        /// is selected, the timer refresh finds no wake or sleep, stops both timers and disables
        /// the firmware alarm.
        /// </summary>
        private void ScheduleEmptyTasks()
        {
            var emptyTasks = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Select(day => new TaskData
            {
                DayOfWeek = day,
                IsSelected = false,
                SleepTimeOfDayInMinutes = day == DayOfWeek.Saturday || day == DayOfWeek.Sunday ? -1 : 1080,
                WakeTimeOfDayInMinutes = day == DayOfWeek.Saturday || day == DayOfWeek.Sunday ? -1 : 480
            }).ToList();
            ScheduleTasks(emptyTasks, false);
        }

        /// <summary>
        /// Null or an empty list reads as NotConfigured; any other object, including one that is
        /// not a task list, reads as Configured.
        /// </summary>
        public ExpImpProfileStatus CheckData(object data)
        {
            if (data == null)
            {
                _logger.Warning("Import Energy Saver - data is null");
                return ExpImpProfileStatus.NotConfigured;
            }

            var taskList = data as List<EnergySaverDataItem>;

            if (taskList != null)
            {
                if (taskList.Count == 0)
                {
                    return ExpImpProfileStatus.NotConfigured;
                }
            }
            
            return ExpImpProfileStatus.Configured;
        }

        /// <summary>
        /// A clock or time-zone change shifts every computed due time, so all timers and the
        /// firmware alarm are recomputed. This is skipped when the service is not configured, and
        /// failures are only logged.
        /// </summary>
        public void OnTimeChange(object sender, EventArgs e)
        {
            if (!_serviceCredentials.ServiceConfigured)
            {
                return;
            }
            try
            {
                KeepAllTimersCurrent();
            }
            catch (Exception ex)
            {
                _logger.Verbose(ex);
            }
        }

        /// <summary>
        /// Disposes both timers; ServiceStop calls this. Afterwards Change on either timer throws
        /// ObjectDisposedException, so no re-arming path may run after it.
        /// </summary>
        public void Dispose()
        {
            _wakeTimer.Dispose();
            _sleepTimer.Dispose();
        }

        /// <summary>
        /// Selects whether the nearest-time search reads each task's wake or sleep minute field.
        /// </summary>
        private enum EnergySaverSettingType
        {
            Wake = 0,
            Sleep = 1
        }

    }
}
