/*
 * Backs the health-center task settings view. It loads a HealthCenterConfiguration from
 * IHealthCenterService, exposes its tasks and its weekly day and time as bindable properties, and
 * writes them back through Save. The private Configuration setter spreads a loaded configuration
 * out to Tasks, DayOfWeek, TimeOfDay and IsConfigured, and the constructors, HandleAlert and
 * RestoreDefaults all reach it. DayOfWeek, TimeOfDay and TimeOfDayString each rebuild
 * SelectedDayTime, so the summary text follows every edit. An optional message watcher reloads the
 * configuration and updates the application status when alerts arrive, and Dispose stops it and
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.XPath;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using System.Security;

namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    [Export]
    internal sealed class HealthCenterTasksViewModel : ViewModelBase, IDisposable
    {
        private readonly IHealthCenterService _service;
        private string _selectedDayTime;
        /// <summary>
        /// Stays null when the two-argument constructor is called with useWatcher false, so every
        /// use of this field checks for null.
        /// </summary>
        private readonly MessageEventWatcherImpl _watcher;
        private HealthCenterConfiguration _configuration;
        private bool _isConfigured;
        private IEnumerable<HealthCenterTaskViewModel> _tasks;
        private TimeSpan _timeOfDay;
        private DayOfWeek _dayOfWeek;

        /// <summary>
        /// The MEF composition path. It sets the application status before checking the
        /// configuration, and it starts the watcher even when loading failed.
        /// </summary>
        [ImportingConstructor]
        public HealthCenterTasksViewModel(IHealthCenterService service)
        {
            _service = service;
            Configuration = _service.Load();

            _service.Application.Status = GetApplicationSeverity(ServiceManager.PCHealthCenter.PCHealthId);

           
            // A null result from Load means the configuration file could not be used. The user
            // sees a localized error, the log gets the unlocalized text, and the properties keep
            // their defaults.
            if( Configuration==null)
            {
                var message = string.Format(LocalizedMessages.GetMessage(MessagesId.InvalidXmlProvided), ProductName, GlobalApplicationInfo.PcHealthAppName);
                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.InvalidXmlProvided), GlobalApplicationInfo.NonLocalizedProductName, GlobalApplicationInfo.PcHealthAppName) );
              MessageBoxView.Error(message);
            }
              _watcher = new MessageEventWatcherImpl(ServiceManager.PCHealthCenter.PCHealthId.ToString());
            _watcher.EventArrived += HandleAlert;
            _watcher.Start();
        }

        public void StopWatcher()
        {
            if(_watcher!=null)
            _watcher.Stop();
        }

        public void StartWatcher()
        {
            if (_watcher != null)
                _watcher.Start();
        }

        /// <summary>
        /// Lets callers skip the watcher. With useWatcher false, the application status is also
        /// left untouched.
        /// </summary>
        public HealthCenterTasksViewModel(IHealthCenterService service, bool useWatcher)
        {
            _service = service;
            Configuration = _service.Load();
            if (Configuration == null)
            {

                var message = string.Format(LocalizedMessages.GetMessage(MessagesId.InvalidXmlProvided),
                                            ProductName, GlobalApplicationInfo.PcHealthAppName);

                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.InvalidXmlProvided),
                                            GlobalApplicationInfo.NonLocalizedProductName, GlobalApplicationInfo.PcHealthAppName));
                
                MessageBoxView.Error(message);
            }
            if (useWatcher)
            {
            _watcher = new MessageEventWatcherImpl(ServiceManager.PCHealthCenter.PCHealthId.ToString());
            _watcher.EventArrived += HandleAlert;
            _watcher.Start();

            _service.Application.Status = GetApplicationSeverity(ServiceManager.PCHealthCenter.PCHealthId);

            }
        }

        /// <summary>
        /// Only alerts for the PC health application change the status, but every alert that
        /// arrives triggers a full reload of the configuration.
        /// </summary>
        private void HandleAlert(EvleviaMessage alert)
        {
            if (alert.ApplicationId == ServiceManager.PCHealthCenter.PCHealthId)
            {
                _service.Application.Status = SeverityToStatusConverter(alert.ApplicationSeverityLevel);
            }

            Configuration = _service.Load();
        }

        public bool NeedRepair
        {
            // Reports false when there is no configuration or no task list. Otherwise it is true
            // when the whole configuration is Misconfigured or any task is Incomplete, Failed or
            // Misconfigured.
            get { if (_configuration == null || Tasks == null) { return false; }
                  return _configuration.ConfigurationStatus == TaskStatus.Misconfigured ||
                        Tasks.Any(task => task.ConfigurationItem.Status == TaskStatus.Incomplete ||
                                          task.ConfigurationItem.Status ==  TaskStatus.Failed ||
                                          task.ConfigurationItem.Status == TaskStatus.Misconfigured);
                }
        }

        /// <summary>
        /// On null, only the backing field is cleared. Tasks, day, time and IsConfigured keep their
        /// earlier values, while NeedRepair starts returning false.
        /// </summary>
        private HealthCenterConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
                if (Configuration == null)
                {// bad configuration file
                    return;
                }
                // Selected items come first, then ascending SortOrder, and names longer than the
                // TaskNodeNameLen limit are dropped. Example: A(selected, 2), B(unselected, 1),
                // C(selected, 1) becomes C, A, B. The query is deferred, so each enumeration of
                // Tasks re-runs it and builds new HealthCenterTaskViewModel objects.
                Tasks = Configuration.Items.OrderByDescending(i => i.IsSelected)
                                           .ThenBy(i => i.SortOrder).Where(healthCenterConfigurationItem => healthCenterConfigurationItem.Name.Length <= ValidationUtils.GetMaxLengthOfField(FieldType.TaskNodeNameLen)).Select(healthCenterConfigurationItem => new HealthCenterTaskViewModel(healthCenterConfigurationItem));
                DayOfWeek = Configuration.DayOfWeek;
                
                TimeOfDay = Configuration.TimeOfDay;
                IsConfigured = Configuration.IsConfigured;
                // The DayOfWeek setter does not raise "Day", so the localized day binding is
                // refreshed here.
                NotifyPropertyChanged("Day");
                
            }
        }

        public bool IsConfigured
        {
            get { return _isConfigured; }
            set
            {
                _isConfigured = value;
                NotifyPropertyChanged("IsConfigured");
            }
        }

        public IEnumerable<HealthCenterTaskViewModel> Tasks
        {
            get
            {
                return _tasks;
            }
            set
            {
                _tasks = value;
                NotifyPropertyChanged("Tasks");
            }
        }

        /// <summary>
        /// Raises "TimeOfDayString" rather than "TimeOfDay", because the view reads the formatted
        /// string.
        /// </summary>
        public TimeSpan TimeOfDay
        {
            get { return _timeOfDay; }
            set
            {
                _timeOfDay = value;
                SelectedDayTime = FormatSelectedDayTime();
                NotifyPropertyChanged("TimeOfDayString");
                
            }
        }

        /// <summary>
        /// English cultures use the enum name plus "s", e.g. "Mondays at 9:30 AM". Every other
        /// culture uses the localized day name, e.g. "Montag: 09:30".
        /// </summary>
        private string FormatSelectedDayTime()
        {
            if (LocalizedMessages.Culture.Name.StartsWith("en-"))
            {
                return string.Format("{0}s at {1}", DayOfWeek, TimeOfDayString);
            }
            else
            {
                return string.Format("{0}: {1}", Day, TimeOfDayString);
            }
        }

        public string TimeOfDayString
        {
            get
            {
                // The time is rebuilt on DateTime's default date and seconds are dropped. Example:
                // 14:05:30 becomes "2:05 PM" under en-US.
                var dateTime = new DateTime();
                return dateTime.AddHours(TimeOfDay.Hours).AddMinutes(TimeOfDay.Minutes).ToShortTimeString();
            }
            set
            {
                // Parsing follows the current culture and throws FormatException on text it cannot
                // read. The backing field is written directly, so no "TimeOfDay" notification is
                // raised.
                var dateTime = DateTime.Parse(value);
                _timeOfDay = new TimeSpan(dateTime.Hour, dateTime.Minute, 0);
                SelectedDayTime = FormatSelectedDayTime();
                NotifyPropertyChanged("TimeOfDayString");
            }
        }

        public string Day
        {
            get
            {
                switch (DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        return Resources.Sunday_day;
                    case DayOfWeek.Monday:
                        return Resources.Monday_day;
                    case DayOfWeek.Tuesday:
                        return Resources.Tuesday_day;
                    case DayOfWeek.Wednesday:
                        return Resources.Wednesday_day;
                    case DayOfWeek.Thursday:
                        return Resources.Thursday_day;
                    case DayOfWeek.Friday:
                        return Resources.Friday_day;
                    case DayOfWeek.Saturday:
                        return Resources.Saturday_day;
                    default:
                        // Reached only for a DayOfWeek value outside Sunday through Saturday.
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Matches the incoming text exactly against the localized resource names. Any other
            // string throws, and assigning DayOfWeek already recomputes SelectedDayTime.
            set
            {
                if ( value ==  Resources.Sunday_day)
                {
                    DayOfWeek = DayOfWeek.Sunday;
                }
               else if(value == Resources.Monday_day)
                {
                    DayOfWeek = DayOfWeek.Monday;
                }
                else if(value == Resources.Tuesday_day)
                {
                    DayOfWeek = DayOfWeek.Tuesday;
                }
                else if(value == Resources.Wednesday_day)
                {
                    DayOfWeek = DayOfWeek.Wednesday;
                }
                else if(value == Resources.Thursday_day)
                {
                    DayOfWeek = DayOfWeek.Thursday;
                }
                else if(value == Resources.Friday_day)
                {
                    DayOfWeek = DayOfWeek.Friday;
                }
                else if(value == Resources.Saturday_day)
                {
                   DayOfWeek = DayOfWeek.Saturday;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                NotifyPropertyChanged("Day");
            }
        }

        public DayOfWeek DayOfWeek
        {
            get
            {
                return _dayOfWeek;
            } set
            {
                _dayOfWeek = value;
                SelectedDayTime = FormatSelectedDayTime();
                NotifyPropertyChanged("DayOfWeek");
            }
        }

        public string SelectedDayTime
        {
            get { return _selectedDayTime; }
            set
            {
                _selectedDayTime = value;
                NotifyPropertyChanged("SelectedDayTime");
            }
        }

        public string PcHealthTasksName
        {
            get
            {
                // The message is upper-cased with the current culture for use as a heading.
                return string.Format(LocalizedMessages.GetMessage(MessagesId.PcHealthTasksName)).ToUpper();
            }
        }

        /// <summary>
        /// Returns true once the service accepts the configuration. Any exception is reported to
        /// the user and logged, and the method returns false instead of throwing.
        /// </summary>
        public bool Save(SecureString password)
        {
            try
            {
                // Items is a deferred Select, so the lambda that stamps the current day and time
                // onto each task's ConfigurationItem runs only when the sequence is enumerated,
                // not here.
                var newConfiguration = new HealthCenterConfiguration
                                           {
                                               DayOfWeek = DayOfWeek,
                                               TimeOfDay = TimeOfDay,
                                               Items =
                                                   Tasks.Select(item =>
                                                                    {
                                                                        item.ConfigurationItem.DayOfWeek = DayOfWeek;
                                                                        item.ConfigurationItem.TimeOfDay = TimeOfDay;
                                                                        return item.ConfigurationItem;
                                                                    })
                                           };

                _service.Save(newConfiguration, password);
            }
            catch (CommunicationLayerException ex)
            {
                MessagesId messagesId;
                // Known communication statuses get a specific localized message, and all others
                // fall back to the generic settings-failure message.
                if (MapStatusToMessage.TryGetValue(ex.Status, out messagesId))
                {
                    MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(messagesId), GlobalApplicationInfo.ProductName));
                    EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(messagesId), GlobalApplicationInfo.NonLocalizedProductName));
                }
                else
                {
                    MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.PcHealthSttingsFails), ProductName));
                    EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.PcHealthSttingsFails), GlobalApplicationInfo.NonLocalizedProductName));
                }
                    // Logs the exception itself, in addition to the message logged in either
                    // branch above.
                    EvleviaLogger.Instance.Error((Exception)ex);
                return false;
            }
            catch (Exception ex)
            {
                MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.PcHealthSttingsFails), ProductName));

                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.PcHealthSttingsFails), GlobalApplicationInfo.NonLocalizedProductName));
                // Unexpected errors are logged with the support hint for settings failures.
                EvleviaLogger.Instance.Error(ex, SupportInfo.PcHealthSettingsFails);
                return false;
            }

           

            return true;
        }

        /// <summary>
        /// Replaces the current settings with the service defaults without saving them. The user
        /// must still call Save.
        /// </summary>
        public void RestoreDefaults()
        {
            Configuration = _service.LoadDefaults();
            // A failed default load is shown as a warning. The on-screen tasks and schedule stay
            // as they were, because the Configuration setter returns early on null.
            if(Configuration==null)
            {
                string errMsg = string.Format(LocalizedMessages.GetMessage(MessagesId.InvalidXmlProvided), ProductName, GlobalApplicationInfo.PcHealthAppName);
                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.InvalidXmlProvided), GlobalApplicationInfo.NonLocalizedProductName, GlobalApplicationInfo.PcHealthAppName));
                MessageBoxView.Warn(errMsg);
            }
            return;
        }
        /// <summary>
        /// Stops the watcher before disposing it so no further alerts reach HandleAlert.
        /// </summary>
        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.Stop();
                _watcher.Dispose();
            }
        }
    }
}
