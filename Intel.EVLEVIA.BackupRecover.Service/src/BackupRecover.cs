/*
 * Exposes the backup feature to the host through MEF exports, WMI and the health centre, and hands
 * all state handling to a replaceable state object. The constructor packs the injected services
 * into one shared BackupRecoverContext. BackupRecoverStart asks the factory for a state object,
 * subscribes to its change event and starts it. Every state change raises that event, which builds
 * and starts a fresh state object, so the newest one built is always the active one. The property
 * getters read the task held on the shared context and fall back to MinValue, defaults or empty
 * strings when no task exists.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.Service;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    [Export(typeof(IWmiProvider))]
    [Export(typeof(IUnconfigure))]
    [Export(typeof(IBackupRecover))]
    [Export(typeof(IApplication))]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Already calibrated")]
    public class BackupRecover : WmiProviderBase, IApplication, IUnconfigure, IBackupRecover
    {
        private readonly BackupRecoverContext _context;
        private BackupRecoverStateBase _backupRecoverState;

        [ImportingConstructor]
        public BackupRecover(BackupRecoverData data, IMessages messages, ILogger logger, IServiceCredentials serviceCredentials, IServiceData serviceData, IHealthCenter healthCenter)
        {
            _context = new BackupRecoverContext
            {
                Data = data,
                Messages = messages,
                Logger = logger,
                ServiceCredentials = serviceCredentials,
                ServiceData = serviceData,
                HealthCenter = healthCenter,
                SeverityStateBookkeeper = new SeverityStateBookkeeper<string>()
            };
        }

        public void BackupRecoverStart()
        {
            // Does nothing until the service is configured, which leaves _backupRecoverState null;
            // ConfigureState, StartFileHistory and Unconfigure dereference it, so they need a
            // start after configuration.
            if (!_context.ServiceCredentials.ServiceConfigured)
            {
                return;
            }
            BackupRecoverStateBackupRecoverStateChanged();
        }

        /// <summary>
        /// Acts as both the start step and the BackupRecoverStateChanged handler. Each change
        /// builds a new state from the same context, so a WindowsBackupRestoreTask already stored
        /// there is reused rather than recreated.
        /// </summary>
        private void BackupRecoverStateBackupRecoverStateChanged()
        {
            _backupRecoverState = BackupRecoverStateFactory.GetBackupRecoverState(_context);
            _backupRecoverState.BackupRecoverStateChanged += BackupRecoverStateBackupRecoverStateChanged;
            _backupRecoverState.Start();
        }

        public BackupRecoverConfigurationState State { get { return _context.Data.BackupRecoverConfigurationState; } set { _context.Data.BackupRecoverConfigurationState = value; } }

        public DateTime GetLastTimeFileHistoryRun(string sid)
        {
            return FileHistoryInformation.LastEventLogEntry(sid);
        }

        public DateTime LastTimeTaskRun
        {
            get
            {
                // Reports the last run only when it falls after TaskSchedulingSettingDate. For
                // example, with a settings date of Monday and a last run on the Sunday before,
                // CompareTo is negative and the result is MinValue.
                if (_context.WindowsBackupRestoreTask != null && _context.WindowsBackupRestoreTask.LastTimeTaskRun.CompareTo(_context.WindowsBackupRestoreTask.TaskSchedulingSettingDate) > 0)
                {
                    return _context.WindowsBackupRestoreTask.LastTimeTaskRun;
                }
                return DateTime.MinValue;
            }
        }

        public TaskStatus Status
        {
            get
            {
                // A task object exists only after a scheduled-task state has been built, so the
                // File History path reports NoCorrelatedTask.
                if (_context.WindowsBackupRestoreTask == null)
                {
                    return TaskStatus.NoCorrelatedTask;
                }
                else
                    return _context.WindowsBackupRestoreTask.State;
            }
        }

        public DateTime NextTimeScheduled
        {
            get
            {
                if (_context.WindowsBackupRestoreTask == null)
                {
                    return DateTime.MinValue;
                }
                return _context.WindowsBackupRestoreTask.NextTimeScheduled;
            }
        }

        public WindowsTaskSchedulerTask.ScheduledData ScheduledData
        {
            get
            {
                if (_context.WindowsBackupRestoreTask == null)
                {
                    // With no task, an empty ScheduledData is returned instead of null.
                    return new WindowsTaskSchedulerTask.ScheduledData();
                }
                
                return _context.WindowsBackupRestoreTask.ScheduledTaskData;
            }
        }

        public string WindowsBackupTarget
        {
            get
            {
                // PresentableName throws when the registry key is missing; the catch logs the
                // failure and turns it into an empty string, so callers never see the exception.
                try
                {
                    return WindowsBackupSettings.PresentableName;
                }
                catch
                {
                    _context.Logger.Verbose("Open reg failed");
                }
                return string.Empty;
            }
        }

        public string ExternalBackupTarget
        {
            get { 
                return null;
            }
        }

        public void ConfigureState()
        {
            // The change saves the state and raises BackupRecoverStateChanged, which replaces and
            // restarts the state object.
            _backupRecoverState.BackupRecoverStateChange(BackupRecoverConfigurationState.Configured);
        }

        public void StartFileHistory()
        {
            _backupRecoverState.BackupRecoverStateChange(BackupRecoverConfigurationState.FilealHistoryStarted);
        }

        public void BackupRecoverStop()
        {
            _context.Logger.Verbose("BackupRecoverService Stopping");
            if (_backupRecoverState != null)
            {
                _backupRecoverState.Stop();
            }
            _context.Logger.Verbose("BackupRecoverService Stopped");
        }

        public void Configure()
        {
            BackupRecoverStart();
            // After starting, posts a health-centre message that carries the bookkeeper's combined
            // severity.
            _context.Messages.AddMessage(HealthCenterImpl.ApplicationId, MessagesId.BackupRecoverStateChanged, MessagesId.None, MessagesId.None, SeverityLevel.None, _context.SeverityStateBookkeeper.State);
        }


        public void Unconfigure()
        {
            // The state object is asked to withdraw its health-centre task only when one is
            // recorded as registered.
            if (_context.Data.TaskRegistered)
            {
                _backupRecoverState.Unconfigure();
            }
            // Unsubscribing first means the NotConfigured change below saves and signals without
            // building a replacement state object.
            _backupRecoverState.BackupRecoverStateChanged -= BackupRecoverStateBackupRecoverStateChanged;
            _backupRecoverState.BackupRecoverStateChange(BackupRecoverConfigurationState.NotConfigured);
            _context.ServiceData.Save();
        }

        public void Recover()
        {
        }

        public override string Name
        {
            get
            {
                return LocalizedMessages.GetMessage(MessagesId.BackupRecoverFeatureName);
            }
        }

        /// <summary>
        /// Combined severity across every key the bookkeeper tracks.
        /// </summary>
        public SeverityLevel SeverityLevel
        {
            get
            {
                return _context.SeverityStateBookkeeper.State;
            }
        }

        public void IgnoreMessage(string applicationId,
            string applicationName,
            int applicationSeverityLevel,
            int eventId,
            int eventSeverityLevel,
            string eventTitle,
            string message,
            string eventSubId,
            bool ignore)
        {
            // applicationId must parse as a Guid, or the Guid constructor throws. The message text
            // is set empty and eventSubId is not used.
            IgnoreMessage(new EvleviaMessage
            {
                ApplicationName = applicationName,
                ApplicationId = new Guid(applicationId),
                EventTitle = eventTitle,
                Message = string.Empty,
                EventId = eventId,
                EventSeverityLevel = (SeverityLevel)eventSeverityLevel,
                ApplicationSeverityLevel = (SeverityLevel)applicationSeverityLevel
            }, ignore);
        }

        public void Repair(MessagesId eventid, string eventSubId)
        {
        }

        private void IgnoreMessage(EvleviaMessage evleviaMessage, bool ignore)
        {
            // Only this feature's Critical or Warning messages are handled; anything else is
            // dropped without a reply.
            if (evleviaMessage.ApplicationId == BackupRecoverImpl.ApplicationId)
            {
                if ((evleviaMessage.EventSeverityLevel == SeverityLevel.Critical) || (evleviaMessage.EventSeverityLevel == SeverityLevel.Warning))
                {
                    string severityStateBookkeeperKey = null;
                    var eventId = (MessagesId) evleviaMessage.EventId;
                    // Maps the event id to its bookkeeper key. BackupRestoreError is tracked under
                    // the missing-task key, and any other id leaves the key null, so nothing
                    // happens.
                    switch (eventId)
                    {
                        case MessagesId.BackupRestoreError:
                            severityStateBookkeeperKey = MessagesId.TaskMissingIsNotConfiguredInTheSchedulerLibrary.ToString();
                            break;
                    }
                    if (severityStateBookkeeperKey != null)
                    {
                        var severityLevel = _context.SeverityStateBookkeeper.Get(severityStateBookkeeperKey);
                        // The ignore flag is set only when the stored severity equals the
                        // message's, so ignoring a Warning cannot hide a key that has since become
                        // Critical.
                        if (severityLevel == evleviaMessage.EventSeverityLevel)
                        {
                            _context.SeverityStateBookkeeper.Ignore(severityStateBookkeeperKey, ignore);
                        }
                        // Republishes the combined severity so the health centre picks up the
                        // change to the ignore flag.
                        _context.Messages.AddMessage(HealthCenterImpl.ApplicationId, MessagesId.BackupRecoverFeatureName,
                                                                       MessagesId.None, MessagesId.None,
                                                                       SeverityLevel.None,
                                                                       _context.SeverityStateBookkeeper.State);
                    }
                }
            }
        }



        public Guid ApplicationId
        {
            get { return StaticApplicationId; }
        }

        public static Guid StaticApplicationId
        {
            get { return BackupRecoverImpl.ApplicationId; }
        }
    }
}
