using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Common.Contracts;

using Intel.EVLEVIA.Utils;

using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.MessageEvent;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;

using Intel.EVLEVIA.IsvSdk.Common;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// The class is exported both as a ServicePiece, so it takes part in service start-up, and as
    /// IMessages, for callers that add and query alerts.
    /// </summary>
    [Export(typeof(ServicePiece))]
    [Export(typeof(IMessages))]
    internal sealed class Messages : ServicePiece, IMessages, IDisposable
    {
        #region Private Members

        private readonly ILogger _logger;

        /// <summary>
        /// The mail client field is itself exported, so other composed parts can import the same
        /// client instance.
        /// </summary>
        [Export(typeof (IMailClient))]
        private IMailClient _mailClient;

        private readonly EvleviaMessagesData _evleviaMessagesData;

        private readonly IServiceData _serviceData;
        private MessagesConfigurationData _messagesConfigurationData;

        readonly object MsgLock = new object();

        private readonly System.Threading.Timer _timer;

        private SeverityStateBookkeeper<string> _severityStateBookkeeper;
        readonly object SeverityLock = new object();

        #endregion

        #region C'tor and D'tor
        [ImportingConstructor]
        public Messages(MessagesConfigurationData messagesConfigurationData, ILogger logger, IServiceData serviceData, SmtpData smtpData, MailConfigData mailConfigData)
        {
            _messagesConfigurationData = messagesConfigurationData;
            _logger = logger;
            _serviceData = serviceData;

            _evleviaMessagesData = EvleviaMessagesData.Load();
            _mailClient = new MailClient(smtpData,logger, this, mailConfigData,serviceData);

            // Make a timer which will clear out old stale messages right away and then once a day.
            _timer = new System.Threading.Timer(ClearObsoleteMessages);
            // The timer is due at 0 ms, so obsolete messages are cleared as soon as the service
            // piece is built, and it then repeats every 24 * 60 * 60 * 1000 = 86,400,000 ms, which
            // is once a day.
            _timer.Change(0, 24 * 60 * 60 * 1000);
        }

        /// <summary>
        /// The finalizer persists the severity state so the worsening checks survive a restart of
        /// the service process.
        /// </summary>
        ~Messages()
        {
            // Dispose writes out our severity state to disk right before we destroy.  Need this so
            // we are able to fix issues if the service process is nuked and then restarted.
            Dispose();
        }

        #endregion

        #region IMessages Methods

        #region Private

        // Specify an application name.
        public void AddMessageWithSubEvent(AlertDestination messageDestination, Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
            , string subEvent, params object[] args)
        {
            AddMessageWithSubEvent(messageDestination, applicationId, applicationName, applicationName, eventId, messagesId, eventSeverityLevel, applicationSeverityLevel, subEvent, args);
        }

        // Specify an application name by lookup up in localization table.
        public void AddMessageWithSubEvent(Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
            , string subEvent, params object[] args)
        {
            AddMessageWithSubEvent(AlertDestination.UiAndLogsAndEmail, applicationId, LocalizedMessages.GetMessage(applicationName), LocalizedMessages.GetUnlocalizedMessage(applicationName), eventId, messagesId, eventSeverityLevel, applicationSeverityLevel, subEvent, args);
        }
        // Specify an application name.
        public void AddMessageWithSubEvent(Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
                        , string subEvent, params object[] args)
        {
            AddMessageWithSubEvent(AlertDestination.UiAndLogsAndEmail, applicationId, applicationName, applicationName, eventId, messagesId, eventSeverityLevel, applicationSeverityLevel, subEvent, args);
        }

        /// <summary>
        /// Add a message with console and event log output
        /// </summary>
        /// <param name="applicationId">Application Id</param>
        /// <param name="applicationName">Application Name</param>
        /// <param name="eventId">Event Id</param>
        /// <param name="messagesId">Localized Message Id</param>
        /// <param name="eventSeverityLevel">Event Severity</param>
        /// <param name="applicationSeverityLevel">Messages severity</param>
        private void AddMessageWithSubEvent(AlertDestination alertDestination, Guid applicationId, string applicationName, string unlocalizedApplicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
            , string subEvent, params object[] args)
        {
            // When there is no message id, the arguments are formatted into the event title
            // instead, because there is no body text to take them.
            string localizedEventTitle = (messagesId == 0) ? string.Format(LocalizedMessages.GetMessage(eventId), args) : LocalizedMessages.GetMessage(eventId);
            string unlocalizedEventTitle = (messagesId == 0) ? string.Format(LocalizedMessages.GetUnlocalizedMessage(eventId), args) : LocalizedMessages.GetUnlocalizedMessage(eventId);

            AddMessage(new EvleviaMessage
                {
                    ApplicationName = applicationName,
                    ApplicationId = applicationId,
                    EventTitle = localizedEventTitle,
                    Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                    EventId = (int)eventId,
                    ApplicationSeverityLevel = applicationSeverityLevel,
                    EventSeverityLevel = eventSeverityLevel,
                    EventSubId = subEvent,
                    Timestamp = DateTime.Now,
                    UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                    UnlocalizedEventTitle = unlocalizedEventTitle,
                    UnlocalizedApplicationName = unlocalizedApplicationName,
                    AlertDestination = alertDestination
                });

        }

        //v3.1.57
        /// <summary>
        /// Add a message with repair option
        /// </summary>
        public void AddMessageWithRepairOption(Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
            , string subEvent, MessagesId repairAction, params object[] args)
        {
            AddMessageWithRepairOption(applicationId, LocalizedMessages.GetMessage(applicationName), LocalizedMessages.GetUnlocalizedMessage(applicationName), eventId, messagesId, eventSeverityLevel, applicationSeverityLevel, subEvent, repairAction, args);
        }

        //v3.1.57
        /// <summary>
        /// Add a message with repair option
        /// </summary>
        public void AddMessageWithRepairOption(Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
            , string subEvent, MessagesId repairAction, params object[] args)
        {
            string localizedEventTitle = (messagesId == 0) ? string.Format(LocalizedMessages.GetMessage(eventId), args) : LocalizedMessages.GetMessage(eventId);
            string unlocalizedEventTitle = (messagesId == 0) ? string.Format(LocalizedMessages.GetUnlocalizedMessage(eventId), args) : LocalizedMessages.GetUnlocalizedMessage(eventId);

            AddMessage(new EvleviaMessage
            {
                ApplicationName = applicationName,
                ApplicationId = applicationId,
                EventTitle = localizedEventTitle,
                Message = (messagesId == 0)? string.Empty:string.Format(LocalizedMessages.GetMessage(messagesId), args),
                EventId = (int) eventId,
                ApplicationSeverityLevel = applicationSeverityLevel,
                EventSeverityLevel = eventSeverityLevel,
                EventSubId = subEvent,
                Timestamp = DateTime.Now,
                UnlocalizedMessage = (messagesId == 0) ? string.Empty : string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                UnlocalizedEventTitle = unlocalizedEventTitle,
                UnlocalizedApplicationName = applicationName,
                NeedRepair = !(repairAction == 0),
                RepairAction = LocalizedMessages.GetMessage(repairAction)
            });
        }

        //v3.1.57
        /// <summary>
        /// Add a message with subevent id and repair option
        /// </summary>
        private void AddMessageWithRepairOption(Guid applicationId, string applicationName,string unlocalizedApplicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel
            , string subEvent, MessagesId repairAction, params object[] args)
        {
            string localizedEventTitle = (messagesId == 0) ? string.Format(LocalizedMessages.GetMessage(eventId), args) : LocalizedMessages.GetMessage(eventId);
            string unlocalizedEventTitle = (messagesId == 0) ? string.Format(LocalizedMessages.GetUnlocalizedMessage(eventId), args) : LocalizedMessages.GetUnlocalizedMessage(eventId);
            AddMessage(new EvleviaMessage
            {
                ApplicationName = applicationName,
                ApplicationId = applicationId,
                EventTitle = localizedEventTitle,
                Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                EventId = (int)eventId,
                ApplicationSeverityLevel = applicationSeverityLevel,
                EventSeverityLevel = eventSeverityLevel,
                EventSubId = subEvent,
                Timestamp = DateTime.Now,
                UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                UnlocalizedEventTitle = unlocalizedEventTitle,
                UnlocalizedApplicationName = unlocalizedApplicationName,
                NeedRepair = !(repairAction == 0),
                RepairAction = LocalizedMessages.GetMessage(repairAction)
            });
        }

        // Specify an application name
        public void AddMessage(Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(new EvleviaMessage
                           {
                               ApplicationName = applicationName, ApplicationId = applicationId, EventTitle = LocalizedMessages.GetMessage(eventId), Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                               EventId = (int)eventId, ApplicationSeverityLevel = applicationSeverityLevel, EventSeverityLevel = eventSeverityLevel, Timestamp = DateTime.Now,
                               UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                               UnlocalizedEventTitle = LocalizedMessages.GetUnlocalizedMessage(eventId), UnlocalizedApplicationName = applicationName
                           });
        }

        /// <summary>
        /// Specify an application name by localization table lookup
        /// </summary>
        public void AddMessage(Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(new EvleviaMessage
            {
                ApplicationName = LocalizedMessages.GetMessage(applicationName), ApplicationId = applicationId, EventTitle = LocalizedMessages.GetMessage(eventId), Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                EventId = (int)eventId, ApplicationSeverityLevel = applicationSeverityLevel, EventSeverityLevel = eventSeverityLevel, Timestamp = DateTime.Now,
                UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                UnlocalizedEventTitle = LocalizedMessages.GetUnlocalizedMessage(eventId), UnlocalizedApplicationName = LocalizedMessages.GetUnlocalizedMessage(applicationName)
            });
        }

        /// <summary>
        /// Specify an application name by localization table lookup
        /// </summary>
        public void AddMessage(AlertDestination alertDestination, Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(new EvleviaMessage
            {
                ApplicationName = LocalizedMessages.GetMessage(applicationName), ApplicationId = applicationId, EventTitle = LocalizedMessages.GetMessage(eventId), Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                EventId = (int)eventId, ApplicationSeverityLevel = applicationSeverityLevel, EventSeverityLevel = eventSeverityLevel, Timestamp = DateTime.Now,
                UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                UnlocalizedEventTitle = LocalizedMessages.GetUnlocalizedMessage(eventId), UnlocalizedApplicationName = LocalizedMessages.GetUnlocalizedMessage(applicationName)
                , AlertDestination = alertDestination
            });
        }
        // Specify an application name.
        private void AddMessage(AlertDestination alertDestination, Guid applicationId, string applicationName, string unlocalizedApplicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            // This overload always leaves the body empty and formats the arguments into the event
            // title.
            AddMessage(new EvleviaMessage
            {
                AlertDestination = alertDestination,
                ApplicationName = applicationName,
                ApplicationId = applicationId,
                EventTitle = string.Format(LocalizedMessages.GetMessage(eventId), args),
                Message = string.Empty,
                EventId = (int)eventId,
                ApplicationSeverityLevel = applicationSeverityLevel,
                EventSeverityLevel = eventSeverityLevel,
                Timestamp = DateTime.Now,
                UnlocalizedMessage = string.Empty,
                UnlocalizedEventTitle = string.Format(LocalizedMessages.GetUnlocalizedMessage(eventId), args),
                UnlocalizedApplicationName = unlocalizedApplicationName
            });
        }

        /// <summary>
        /// Specify an application name by looking up in the localization table
        /// </summary>
        public void AddMessage(Guid applicationId, MessagesId applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(AlertDestination.UiAndLogsAndEmail, applicationId, LocalizedMessages.GetMessage(applicationName), LocalizedMessages.GetUnlocalizedMessage(applicationName), eventId, eventSeverityLevel, applicationSeverityLevel, args);
        }

        public void AddMessage(AlertDestination alertDestination, Guid applicationId, MessagesId applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(alertDestination, applicationId, LocalizedMessages.GetMessage(applicationName), LocalizedMessages.GetUnlocalizedMessage(applicationName), eventId, eventSeverityLevel, applicationSeverityLevel, args);
        }

        public void AddMessage(Guid applicationId, string applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(AlertDestination.UiAndLogsAndEmail, applicationId, applicationName, applicationName, eventId, eventSeverityLevel, applicationSeverityLevel, args);
        }

        public void AddMessage(AlertDestination alertDestination, Guid applicationId, string applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(alertDestination, applicationId, applicationName, applicationName, eventId, eventSeverityLevel, applicationSeverityLevel, args);
        }

        // The ApplicationName refers to the application the event is coming from, not the application the messages list shows.
        public void AddMessageWithProductNameAsTitle(MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(new EvleviaMessage
                           {
                               ApplicationName = GlobalApplicationInfo.ProductName,
                               ApplicationId = Common.ServiceManager.ApplicationId,
                               EventTitle = LocalizedMessages.GetMessage(eventId),
                               Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                               EventId = (int) eventId,
                               ApplicationSeverityLevel = applicationSeverityLevel,
                               EventSeverityLevel = eventSeverityLevel,
                               Timestamp = DateTime.Now,
                               UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                               UnlocalizedEventTitle = LocalizedMessages.GetUnlocalizedMessage(eventId),
                               UnlocalizedApplicationName = GlobalApplicationInfo.NonLocalizedProductName
                           });
        }

        // The ApplicationName refers to the application the event is coming from, not the application the messages list shows.
        // The ApplicationName refers to the application the event is coming from, not the application the messages list shows.
        public void AddMessageWithProductNameAsTitle(AlertDestination alertDestination, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args)
        {
            AddMessage(new EvleviaMessage
            {
                AlertDestination = alertDestination,
                ApplicationName = GlobalApplicationInfo.ProductName,
                ApplicationId = Common.ServiceManager.ApplicationId,
                EventTitle = LocalizedMessages.GetMessage(eventId),
                Message = string.Format(LocalizedMessages.GetMessage(messagesId), args),
                EventId = (int)eventId,
                ApplicationSeverityLevel = applicationSeverityLevel,
                EventSeverityLevel = eventSeverityLevel,
                Timestamp = DateTime.Now,
                UnlocalizedMessage = string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), args),
                UnlocalizedEventTitle = LocalizedMessages.GetUnlocalizedMessage(eventId),
                UnlocalizedApplicationName = GlobalApplicationInfo.NonLocalizedProductName
            });
        }

        // An event with its title alone, as an informational message.
        public void AddMessageWithProductNameAsTitle(MessagesId eventId)
        {
            AddMessageWithProductNameAsTitle(eventId, MessagesId.None, SeverityLevel.Info, SeverityLevel.Info);
        }

        public void AddMessageWithProductNameAsTitle(AlertDestination alertDestination, MessagesId eventId)
        {
            AddMessageWithProductNameAsTitle(alertDestination, eventId, MessagesId.None, SeverityLevel.Info, SeverityLevel.Info);
        }

        /// <summary>
        /// Add a EvleviaMessage to the collection.
        /// </summary>
        /// <param name="message">EvleviaMessage to add</param>
        public void AddMessage(EvleviaMessage message)
        {
            _logger.Verbose("Adding a meassage: " + message.Message);
            _logger.Verbose("the current culture is " + LocalizedMessages.Culture.Name);

            // A message with EventId 0 and no text is an invalidation. It still fires the event
            // and updates the severity bookkeeping below, but it is not stored, saved, mailed or
            // written to the event log.
            bool invalidation = message.EventId.Equals(0) && string.IsNullOrEmpty(message.Message);

            // Fire the message event.
            EVLEVIA_MessageEvent.Fire(message);

            // We don't need to show those messages in UI.
            if (message.EventId == (int)ServiceManagerEvent.ConfigurationChanged || message.EventId == (int)ServiceManagerEvent.PauseModeActiveDuringBoot)
            {
                return;
            }

            if (!invalidation)
            {
                // Log new application severity state
                _messagesConfigurationData.ApplicationsState[message.ApplicationId.ToString()] = message.ApplicationSeverityLevel;

                lock (MsgLock)
                {
                    // The list is only changed under MsgLock, because the daily timer callback
                    // removes entries from it on a pool thread.
                    _evleviaMessagesData.EvleviaMessages.Add(message);
                }

                // perform a save
                Save();

                // if the Filter allows notify the email client.
                if (_messagesConfigurationData.EmailNotificationFilter.DoesMessagePassFilter(message.ApplicationId, message.EventId, message.EventSeverityLevel))
                {
                    if (_mailClient != null)
                    {
                        // This must run before SetMessageSeverityLevel at the end of this method.
                        // It compares against the severity stored for this event, so if the new
                        // level were stored first the two levels would be equal and the result
                        // would never be true.
                        bool shouldSendImmediateAlert = this.ShouldSendImmetiateEmail(message);
                        
                        EvleviaLogger.Instance.Verbose("Sending mail for message " + message);
                        EvleviaLogger.Instance.Verbose("Should send mail = " + shouldSendImmediateAlert);
                        
                        this._mailClient.SendMail(message, shouldSendImmediateAlert);
                    }
                    else
                    {
                        _logger.Error(SupportInfo.GetMailSettingsFails);
                    }
                }

                if (_messagesConfigurationData.WindowsEventLogNotificationFilter.DoesMessagePassFilter(message.ApplicationId, message.EventId, message.EventSeverityLevel))
                {
                    // Format the string like we show it in the UI with process line breaks and localization so the information
                    // in the event log makes sense. If anything is empty, don't put it in there.
                    var mes = string.Empty;
                    // The event log text is "Title: Message". If the title is blank only the
                    // message is written, and if the message is blank only the title is written.
                    if (!StringUtils.IsTrimmedStringNullOrEmpty(message.EventTitle))
                    {
                        mes = message.EventTitle;
                    }
                    if (!StringUtils.IsTrimmedStringNullOrEmpty(message.Message))
                    {
                        if (!StringUtils.IsNullOrEmpty(mes))
                        {
                            mes += ": ";
                        }
                        mes += message.Message;
                    }

                    _logger.LogStringEventLog(message.EventId, mes, message.EventSeverityLevel);
                }
            }

            // This runs for stored messages and invalidations alike, so an invalidation with a
            // lower severity can bring the tracked issue state back down.
            SetMessageSeverityLevel(message);

            // To support info
            _logger.SupportInfo(message.ToUnlocalizedString());
        }

        public void Save()
        {
            try
            {
                lock (MsgLock)
                {
                    _evleviaMessagesData.Save();
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
            }
        }

        /// <summary>
        /// MsgLock is held from the first MoveNext until the enumeration ends or the enumerator is
        /// disposed. A caller that stops partway must dispose the enumerator so the lock is
        /// released.
        /// </summary>
        public IEnumerable<EvleviaMessage> EnumerateMessages()
        {
            lock (MsgLock)
            {
                foreach (EvleviaMessage item in _evleviaMessagesData.EvleviaMessages)
                {
                    yield return item;
                }
            }
        }

        public IEnumerable<MessagesFilterSettings> EnumerateMessagesFilters()
        {
            // Email filters are yielded first and then event log filters. Each entry is tagged
            // with its destination so that SetMessageFilter can send it back to the right filter.
            foreach (var sourceFilter in _messagesConfigurationData.EmailNotificationFilter)
            {
                yield return new MessagesFilterSettings
                                 {
                                     ApplicationId = sourceFilter.Key,
                                     BlockedSeverityLevel = sourceFilter.Value,
                                     DestinationId = MessageDestination.Mail
                                 };
            }
            foreach (var sourceFilter in _messagesConfigurationData.WindowsEventLogNotificationFilter)
            {
                yield return new MessagesFilterSettings
                                 {
                                     ApplicationId = sourceFilter.Key,
                                     BlockedSeverityLevel = sourceFilter.Value,
                                     DestinationId = MessageDestination.WindowsEventLog
                                 };
            }
        }

        public void SaveMessage(EvleviaMessage message, bool ignore)
        {
            if (message == null)
            {
                return;
            }
            lock (MsgLock)
            {
                // We need to search using the predicate, because we are crossing an serialization boundary
                // and so references to the reported object are no longer valid.
                _evleviaMessagesData.EvleviaMessages.ForEach(item => {if (message.Equals(item)){item.Ignore = ignore;}});

                if (ignore)
                {
                    if (_mailClient != null)
                    {
                        // Send email to subscribers, this setting is configurable from config.exe
                        var text = new StringBuilder();
                        text.Append(message.EventTitle);
                        // The " - " separator is added only when both the title and the message
                        // have text.
                        if (!string.IsNullOrEmpty(message.EventTitle) && !string.IsNullOrEmpty(message.Message))
                        {
                            text.Append(" - ");
                        }
                        text.Append(message.Message);

                        var notification = new EvleviaMessage();
                        notification.ApplicationId = message.ApplicationId;
                        notification.EventSeverityLevel = SeverityLevel.Warning;
                        notification.ApplicationName = message.ApplicationName;
                        // The notification carries the ignored message's event severity as its
                        // application severity, while the notification itself is always a Warning.
                        notification.ApplicationSeverityLevel = message.EventSeverityLevel;
                        notification.EventTitle = LocalizedMessages.GetMessage(MessagesId.ManuallyIgnoreSetByUserMailSubjectShort);
                        notification.Timestamp = DateTime.Now;
                        // Trailing periods are trimmed from the combined title and message before
                        // they are placed into the localized mail body.
                        notification.Message = string.Format(LocalizedMessages.GetMessage(MessagesId.ManuallyIgnoreSetByUserMailBodyShort), text.ToString().TrimEnd('.'));

                        // Ignore notifications are never sent as immediate alerts.
                        _mailClient.SendMail(notification, false);
                    }
                    else
                    {
                        _logger.Error(SupportInfo.GetMailSettingsFails);
                    }
                }

                // The save runs inside the lock, so the file matches the Ignore flags that were
                // just set.
                _evleviaMessagesData.Save();
            }
        }

        public void DeleteMessage(Guid appId, MessagesId eventid, string eventSubId)
        {
            // Unlike the message bookkeeping, which clears the messages list when an issue goes away, this one doesn't
            // want to clear it out - it is used to indicate a task that we can't fix automatically, but the user can fix.
            lock (MsgLock)
            {
            _evleviaMessagesData.EvleviaMessages.Where(
                    message =>
                    message.ApplicationId == appId && (int) eventid == message.EventId && message.EventSubId == eventSubId).
                ToList().ForEach(
                    message =>
                        {
                            // No longer need to repair the issue, indicate this to user.
                            message.NeedRepair = false;
                        });
            _evleviaMessagesData.Save();
            }
        }

        public void RemoveMessage(Guid appId, MessagesId eventid)
        {
            // Every message of this application and event is removed, whatever its sub-event.
            lock (MsgLock)
            {
            _evleviaMessagesData.EvleviaMessages.RemoveAll(
              message =>
              message.ApplicationId == appId && (int)eventid == message.EventId);
            _evleviaMessagesData.Save();
            }
        }

        public void SetMessageFilter(MessagesFilterSettings filter)
        {
            switch (filter.DestinationId)
            {
                case MessageDestination.Mail:
                    _messagesConfigurationData.EmailNotificationFilter.SetSourceFilter(filter.ApplicationId, filter.BlockedSeverityLevel);
                    break;
                case MessageDestination.WindowsEventLog:
                    _messagesConfigurationData.WindowsEventLogNotificationFilter.SetSourceFilter(filter.ApplicationId, filter.BlockedSeverityLevel);
                    break;
                default:
                    // Any destination other than Mail or WindowsEventLog is rejected before
                    // anything is saved.
                    throw new ArgumentException();
            }

            // Filters are part of the service configuration data, so they are saved through the
            // service data and not through the messages file.
            _serviceData.Save();
        }

        public void Unconfigure()
        {
            // Don't reset the EVLEVIA messages, because the EVLEVIA Apps will unconfigure and we want the user to see why.
            _messagesConfigurationData = new MessagesConfigurationData();
        }


        /// <summary>
        /// Provides all alerts as a string to UI process, so that Isv Alerts can be set
        /// </summary>
        /// <param name="guid">if provided, will filer alerts based on guid else sends all alerts</param>
        /// <returns>string containing alerts/big xml containing list of evlevia alerts</returns>
        public string GetAlerts(string guid)
        {
            // A null guid returns every message. Any other value must be a valid Guid string, or
            // the Guid constructor throws while the list is being filtered.
            List<EvleviaMessage> appMessages;
            lock (MsgLock)
            {
                appMessages = guid != null ? _evleviaMessagesData.EvleviaMessages.Where(message => message.ApplicationId == new Guid(guid)).ToList() : _evleviaMessagesData.EvleviaMessages.ToList();
            }
            var alertMessages = new List<IsvSdkAlert>();

            alertMessages.AddRange(appMessages.Select(message => new IsvSdkAlert
                                                                      {
                                                                          ApplicationId = message.ApplicationId,
                                                                          ApplicationName = message.ApplicationName,
                                                                          EventId = message.EventId,
                                                                          EventSeverityLevel = (MessageSeverityLevel)message.EventSeverityLevel,
                                                                          EventSubId = message.EventSubId,
                                                                          EventTitle = message.EventTitle,
                                                                          Ignore = message.Ignore,
                                                                          Message = message.Message,
                                                                          Timestamp = message.Timestamp,
                                                                          ApplicationSeverityLevel = (MessageSeverityLevel)message.ApplicationSeverityLevel,
                                                                          NeedRepair = message.NeedRepair,
                                                                          RepairAction = message.RepairAction
                                                                      }));

            // The serialized alert list is stamped with this assembly's product version.
            return alertMessages.SerializeObject().GetXmlDocumentWithVersionString(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion);
        }

        /// <summary>
        /// Only fire the event with no events added to message and also no processing like showing in UI, sending mails etc
        /// </summary>        
        public void AddMessageWithNoUiAlert(Guid guid, string applicationName, MessagesId eventId, SeverityLevel severityLevel)
        {
            var message = new EvleviaMessage
            {
                Timestamp = DateTime.Now,
                ApplicationId = guid,
                ApplicationName = applicationName,
                EventId = (int)eventId,
                ApplicationSeverityLevel = severityLevel
            };
            // Such a message is never stored, mailed or logged. Only the event fires and the
            // severity bookkeeping changes.
            AddMessageWithNoUiAlert(message);
        }

        /// <summary>
        /// Only fire the event with no events added to message and also no processing like showing in UI, sending mails etc
        /// </summary>        
        public void AddMessageWithNoUiAlert(EvleviaMessage message)
        {
            // Fire the message event.
            EVLEVIA_MessageEvent.Fire(message);
            SetMessageSeverityLevel(message);
        }

        public override void Start()
        {
            // A messages file that failed validation or held bad XML gets a warning entry, so the
            // user can see why earlier alerts are missing.
            if (_evleviaMessagesData.FileLoadStatus == ConfigurationFileLoadStatus.FailedValidation || _evleviaMessagesData.FileLoadStatus == ConfigurationFileLoadStatus.BadXmlInFile)
            {
                AddMessageWithProductNameAsTitle(MessagesId.CorruptMessagesFile, 0, SeverityLevel.Warning, SeverityLevel.Normal );
            }

            base.Start();
        }
        #endregion


        // Clear out messages which are older than 120 days (classes like SBE are supposed to notice if their issues are still extant and reissue messages within 90 days.)
        private void ClearObsoleteMessages(object arg)
        {
            // The cutoff is counted from midnight today, so a message is kept for at least 120
            // whole days and is removed at the first daily run after that.
            var vanishingDate = DateTime.Today.AddDays(-120);
            lock (MsgLock)
            {
                // Removal and save happen under MsgLock, the same lock AddMessage uses when it
                // adds to the list.
                _evleviaMessagesData.EvleviaMessages.RemoveAll(msg => msg.Timestamp < vanishingDate);
                _evleviaMessagesData.Save();
            }
        }

        public SeverityStateBookkeeper<string> SeverityStateBookkeeper
        {
            get
            {
                // _severityStateBookkeeper gets consumed when the service starts.
                if (_severityStateBookkeeper == null)
                {
                    // The bookkeeper is built lazily from the persisted configuration the first
                    // time it is read.
                    BuildBookKeeper();
                }

                return _severityStateBookkeeper;
            }
        }

        // Rebuild the severity state book keeper from disk into memory
        private void BuildBookKeeper()
        {
            _severityStateBookkeeper = new SeverityStateBookkeeper<string>();

            // Persisted entries that cannot be restored are skipped one at a time, so one bad
            // entry does not stop the rest from loading.
            foreach (var evSt in _messagesConfigurationData.SeverityStateBookkeeper)
            { 
                try
                {
                    _severityStateBookkeeper.Set(evSt.Key, evSt.Value.SeverityLevel, evSt.Value.Ignore);
                }
                catch (Exception) { }
            }
        }

        // See if the message we are now adding to the message queue is a higher (or lower) severity than the last message
        // of this type we received.  If the message is worse than the older message, it should go out immediately via e-mail.  Not
        // doing this now would cause customer hardware faults to go unnoticed for 6 hours.
        private bool ShouldSendImmetiateEmail(EvleviaMessage message)
        {
            // "Attach file" messages should be treated specially: we won't throttle these because they contain an attachment that the user has asked us to send immediately
            if(message.EventId == (int)MessagesId.AttachFile) { return true; }

            // The bookkeeping key is the event id and the sub-event joined by one space. For
            // example, event 42 with sub-event "disk1" gives "42 disk1", and a null or empty
            // sub-event gives "42 ".
            var key = string.Format("{0} {1}", message.EventId, message.EventSubId);
            var oldState = SeverityStateBookkeeper.Get(key);

            // SeverityLevel values are compared as enum values, so only a strictly higher level
            // than the stored one counts as worsening. A repeat at the same level is sent as a
            // normal, non-immediate mail.
            return message.EventSeverityLevel > oldState;
        }

        private void SetMessageSeverityLevel(EvleviaMessage message)
        {
            // Log new event severity level
            lock (SeverityLock)
            {
                var key = string.Format("{0} {1}", message.EventId, message.EventSubId);
                // The Ignore flag is stored together with the severity, so it is also persisted
                // and restored with the state.
                SeverityStateBookkeeper.Set(key, message.EventSeverityLevel, message.Ignore);
            }
        }

        public bool IsIssuefixed(EvleviaMessage msg)
        {
            var key = string.Format("{0} {1}", msg.EventId, msg.EventSubId);
            // An issue counts as fixed once its stored severity is below Warning. A key that has
            // never been set is judged by whatever level the bookkeeper's Get returns for it.
            return ((int)SeverityStateBookkeeper.Get(key) < (int)SeverityLevel.Warning);
        }

        //v3.1.57
        /// <summary>
        /// Clears all messages of a given event id.
        /// </summary>        
        public void ClearAllMessagesOfType(Guid guid, MessagesId eventId)
        {
            ClearAllMessagesOfType((int)eventId);
        }

        //v3.1.57
        /// <summary>
        /// Clears all messages of a given event id.
        /// </summary>        
        private void ClearAllMessagesOfType(int eventId)
        {
            try
            {
                lock (SeverityLock)
                {
                    // The trailing space in the prefix keeps event 42 from matching keys of events
                    // such as 420 or 421. "42 " only matches keys whose id part is exactly 42.
                    var prefix = string.Format("{0} ", eventId);
                    foreach (var key in SeverityStateBookkeeper.States.Keys.Where(key => key.StartsWith(prefix)))
                    {
                        try
                        {
                            // Resetting a key to Normal makes the next Warning or worse for that
                            // key count as worsening, which sends an immediate mail.
                            SeverityStateBookkeeper.Set(key, SeverityLevel.Normal);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Verbose(ex);
            }
        }

        //v3.1.57
        /// <summary>
        /// Clears all messages of a given event type and sub event type.
        /// </summary>        
        public void ClearAllMessagesOfType(Guid guid, MessagesId eventId, string eventSubId)
        {
            ClearAllMessagesOfType((int) eventId, eventSubId);
        }

        //v3.1.57
        /// <summary>
        /// Clears all messages of a given event type and sub event type.
        /// </summary>        
        public void ClearAllMessagesOfType(int eventId, string eventSubId)
        {
            try
            {
                lock (SeverityLock)
                {
                    // A null sub-event becomes empty here so the key ("42 ") is the same one that
                    // string.Format builds for a null EventSubId elsewhere.
                    string key = string.Format("{0} {1}", eventId, eventSubId ?? string.Empty);
                    SeverityStateBookkeeper.Set(key, SeverityLevel.Normal);
                }
            }
            catch (Exception ex)
            {
                _logger.Verbose(ex);
            }
        }

        private void SaveMessagesSeverityState()
        {
            // Right before we destroy, write out our severity state to disk.  Need this so we are
            // able to fix issues if the service process is nuked and then restarted.
            try
            {
                // The persisted list is cleared and then rebuilt from the in-memory states, so
                // states that are no longer held are not kept on disk.
                _messagesConfigurationData.SeverityStateBookkeeper.Clear();
                foreach (var st in _severityStateBookkeeper.States)
                {
                    try
                    {
                        _messagesConfigurationData.SeverityStateBookkeeper.Add(new DataItem(st.Key, st.Value));
                    }
                    catch (Exception) { }
                }
                _serviceData.Save();
            }
            catch (Exception) { }
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
            // Without a bookkeeper nothing was read this session, and the stored states stay.
            if (_severityStateBookkeeper != null)
            {
                SaveMessagesSeverityState();
            }
            // After Dispose the finalizer is suppressed, so an explicitly disposed instance never
            // saves its severity state through the finalizer.
            System.GC.SuppressFinalize(this);
        }
        #endregion

    }

}
