/*
 * Turns the energy saver configuration loaded from the service into bindable per-day view models.
 * The tasks view model loads the configuration on first access and wraps each item, passing along
 * the configuration's minute increment. Each task view model writes its edits directly into the
 * wrapped item and raises change notifications. It maps weekdays to localized day names and keeps
 * wake and sleep times from matching. It also opens wake and sleep picker dialogs and builds the
 * list of selectable times of day.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.EnergySaver.Common;

namespace Intel.EVLEVIA.EnergySaver.UI.ViewModel
{
    [Export]
    class EnergySaverTasksViewModel
    {
        /// <summary>
        /// Built on the first read of Tasks and kept afterwards; it stays null while the service
        /// returns no configuration.
        /// </summary>
        private ObservableCollection<EnergySaverTaskViewModel> _tasks;
        private EnergySaverConfiguration _configuration;

        #region [Constructors]
        /// <summary>
        /// MEF supplies the service when it composes this export.
        /// </summary>
        [ImportingConstructor]
        public EnergySaverTasksViewModel(IEnergySaverService service)
        {
            Service = service;
        }

        #endregion

        #region [Properties]

        public ObservableCollection<EnergySaverTaskViewModel> Tasks
        {
            get
            {
                // Load runs only while _tasks is null. A null result is therefore retried on the
                // next read, while a loaded list is reused without reloading.
                if (_tasks == null)
                {
                    var configuration = Service.Load();
                    if (configuration != null)
                    {
                        // Each configuration item gets its own view model, and all of them share
                        // the configuration's minute increment, which ShortTimeStrings uses.
                        _tasks = new ObservableCollection<EnergySaverTaskViewModel>(
                            from configurationItem in configuration.Items
                            select new EnergySaverTaskViewModel(configurationItem, configuration.TimeOfDayMinuteIncrements));
                    }
                }

                return _tasks;
            }
        }

        private EnergySaverConfiguration Configuration
        {
            get { return _configuration; }
            set { _configuration = value; }
        }

        private IEnergySaverService Service { get; set; }

        #endregion
    }

    /// <summary>
    /// Wraps one day's EnergySaverConfigurationItem. Setters write straight into that item, so
    /// anyone holding the same item sees the edits, and most setters notify the bound views.
    /// </summary>
    internal class EnergySaverTaskViewModel : ViewModelBase
    {
        private EnergySaverConfigurationItem _configurationItem;
        /// <summary>
        /// Step in minutes between the time choices offered by ShortTimeStrings.
        /// </summary>
        private int _timeOfDayMinuteIncrements;

        #region [Constructors]

        public EnergySaverTaskViewModel(EnergySaverConfigurationItem configurationItem, int timeOfDayMinuteIncrements)
        {
            _configurationItem = configurationItem;
            _timeOfDayMinuteIncrements = timeOfDayMinuteIncrements;
        }

        #endregion

        #region [ Properties ]

        public bool IsSelected
        {
            get { return ConfigurationItem.IsSelected; }
            set { ConfigurationItem.IsSelected = value; NotifyPropertyChanged("IsSelected"); }
        }

        public string Day
        {
            get
            {
                // Maps the enum to the localized day name from the shared resources; a value
                // outside Sunday to Saturday throws.
                switch (ConfigurationItem.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Sunday_day;
                    case DayOfWeek.Monday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Monday_day;
                    case DayOfWeek.Tuesday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Tuesday_day;
                    case DayOfWeek.Wednesday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Wednesday_day;
                    case DayOfWeek.Thursday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Thursday_day;
                    case DayOfWeek.Friday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Friday_day;
                    case DayOfWeek.Saturday:
                        return global::Intel.EVLEVIA.Common.UI.Properties.Resources.Saturday_day;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            set
            {
                // The reverse mapping compares against the same localized strings, so only text
                // exactly equal to one of those names is accepted and anything else throws. This
                // setter raises no change notification.
                if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Sunday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Sunday;
                }
                else if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Monday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Monday;
                }
                else if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Tuesday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Tuesday;
                }
                else if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Wednesday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Wednesday;
                }
                else if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Thursday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Thursday;
                }
                else if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Friday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Friday;
                }
                else if (value == global::Intel.EVLEVIA.Common.UI.Properties.Resources.Saturday_day)
                {
                    ConfigurationItem.DayOfWeek = DayOfWeek.Saturday;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public DateTime? WakeTime
        {
            get { return ConfigurationItem.WakeTime; }
            set
            {
                // The new time is stored first, then an equal sleep time is cleared, so a day
                // never holds the same wake and sleep instant. For example, setting wake to 22:00
                // while sleep is 22:00 leaves sleep null and notifies both properties. Setting
                // null never clears the sleep time.
                ConfigurationItem.WakeTime = value;
                NotifyPropertyChanged("WakeTime");
                if (ConfigurationItem.SleepTime.HasValue && ConfigurationItem.SleepTime.Value.Equals(value))
                {
                    ConfigurationItem.SleepTime = null;
                    NotifyPropertyChanged("SleepTime");
                }
            }
        }

        public System.Windows.Input.ICommand WakeSchedulePickerCommand
        {
            get
            {
                // A new command object is created each time this property is read.
                return new RelayCommand((param) =>
                {
                    // With no wake time the picker opens empty; otherwise it starts at the current
                    // wake time. The day is passed in but is locked by DayDisabled below.
                    var dayTimePickerView = WakeTime == null ? new global::Intel.EVLEVIA.Common.UI.Controls.DayTimePickerView(
                        string.Format("{0}", global::Intel.EVLEVIA.Common.UI.Properties.Resources.EnergySaver_SetupDetailsView_WAKE), Day, true) :
                        new global::Intel.EVLEVIA.Common.UI.Controls.DayTimePickerView(
                        string.Format("{0}", global::Intel.EVLEVIA.Common.UI.Properties.Resources.EnergySaver_SetupDetailsView_WAKE), Day, WakeTime.Value, true);
                 
                    // The dialog is owned by the first window that the main window owns, so such a
                    // window must be open when the command runs.
                    dayTimePickerView.Owner = System.Windows.Application.Current.MainWindow.OwnedWindows[0];
                    dayTimePickerView.DayDisabled = true;
                    // Blocks until the picker closes.
                    dayTimePickerView.ShowDialog();

                    // Only a confirmed picker changes the time; a cancelled picker leaves it
                    // unchanged.
                    if (dayTimePickerView.IsSet)
                    {   
                        // A year of 1 is treated as no valid pick, so the time is cleared instead
                        // of stored.
                        if (dayTimePickerView.DateTime.Year != 1)
                        {
                            // Assigning through the property also applies the rule that wake and
                            // sleep times must differ.
                            WakeTime = dayTimePickerView.DateTime;
                        }
                        else
                        {// set time to invalid if something goes wrong
                            WakeTime = null; 
                        }
                    }
                });
            }
        }

        public System.Windows.Input.ICommand SleepSchedulePickerCommand
        {
            get
            {
                // Same flow as the wake picker, applied to the sleep time and labelled with the
                // sleep resource string.
                return new RelayCommand((param) =>
                {
                    
                    var dayTimePickerView = SleepTime == null ? new global::Intel.EVLEVIA.Common.UI.Controls.DayTimePickerView(
                        string.Format("{0}", global::Intel.EVLEVIA.Common.UI.Properties.Resources.EnergySaver_SetupDetailsView_SLEEP), Day, true) :
                        new global::Intel.EVLEVIA.Common.UI.Controls.DayTimePickerView(
                        string.Format("{0}", global::Intel.EVLEVIA.Common.UI.Properties.Resources.EnergySaver_SetupDetailsView_SLEEP), Day, SleepTime.Value, true);
                    
                    dayTimePickerView.Owner = System.Windows.Application.Current.MainWindow.OwnedWindows[0];
                    dayTimePickerView.DayDisabled = true;
                    dayTimePickerView.ShowDialog();

                    if (dayTimePickerView.IsSet)
                    {
                        if (dayTimePickerView.DateTime.Year != 1)
                        {
                            // Goes through the SleepTime setter, which clears an equal wake time.
                            SleepTime = dayTimePickerView.DateTime;
                        }
                        else
                        {// set time to invalid if something goes wrong
                            SleepTime = null; 
                        }
                    }
                });
            }
        }

        public DateTime? SleepTime
        {
            get { return ConfigurationItem.SleepTime; }
            set
            {
                // Mirrors the WakeTime setter: the sleep time is stored and notified first, then
                // an equal wake time is cleared and notified; null never clears anything.
                ConfigurationItem.SleepTime = value;
                NotifyPropertyChanged("SleepTime");
                if (ConfigurationItem.WakeTime.HasValue && ConfigurationItem.WakeTime.Value.Equals(value))
                {
                    ConfigurationItem.WakeTime = null;
                    NotifyPropertyChanged("WakeTime");
                }
            }
        }

        /// <summary>
        /// Returns the wrapped item itself; the setup save path reads DayOfWeek from it.
        /// </summary>
        public EnergySaverConfigurationItem ConfigurationItem
        {
            get { return _configurationItem; }
        }

        /// <summary>
        /// Rebuilt on every read. It holds a "-" entry followed by one short-time string per
        /// increment across one day, starting at midnight today. With an increment of 30 that is
        /// 1440 / 30 = 48 slots from 00:00 to 23:30, 49 entries in all. An increment that does not
        /// divide 1440 drops the remainder: 7 gives 205 slots. An increment of zero throws
        /// DivideByZeroException.
        /// </summary>
        public List<string> ShortTimeStrings
        {
            get
            {
                List<string> shortTimeStrings = new List<string>();
                shortTimeStrings.Add("-");
                DateTime date = DateTime.Today;
                date = new DateTime(date.Year, date.Month, date.Day);
                for (int i = 0; i < (1440 / _timeOfDayMinuteIncrements); i++)
                {
                    // i * increment stays below 1440, so every slot falls on the same calendar
                    // day.
                    DateTime time = date.AddMinutes(i * _timeOfDayMinuteIncrements);
                    shortTimeStrings.Add(time.ToShortTimeString());
                }

                return shortTimeStrings;
            }
        }

        public DayOfWeek DayOfWeek
        {
            get { return ConfigurationItem.DayOfWeek; }
        }
        #endregion 
    }
}
