/*
 * Drives the alert center, which keeps every message from the service manager in AllAlerts and
 * shows a filtered subset in Alerts. The constructor loads the messages, fills the application,
 * status and time filter lists, sets the default filters and filters once. Each filter setter
 * re-runs the private ApplyFilter. The public ApplyFilter(string) instead shows only
 * repair-needing messages, once each. Rows added to Alerts are watched, so toggling one row's
 * ignore state updates every row with the same message and stores the change through the service
 * manager. AlertCenterViewModel wraps the details with a title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ViewModels
{
    using Properties = Intel.EVLEVIA.Common.UI.Properties;

    internal class AlertCenterDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// These localized strings serve both as entries in the filter lists and as the values that
        /// ApplyFilter compares against, so a filter matches only when its text is equal.
        /// </summary>
        public static string AllAppsString = Properties.Resources.AlertCenterDetailsView_AllApplications;
        public static string Erroneous = Properties.Resources.AlertCenterDetailsView_Error;
        public static string IgnoredErrors = Properties.Resources.SoftwareMonitorTaskViewModel_StatusString_Ignored;
        public static string Successful = Properties.Resources.AlertCenterDetailsView_Successful;
        public static string Warning = Properties.Resources.AlertCenterDetailsViewModel_Warning;
        public static string None = Properties.Resources.AlertCenterDetailsViewModel_None;
        public static string AllStatusString = Properties.Resources.AlertCenterDetailsViewModel_AllStatuses;
        public static string Past7Days = Properties.Resources.AlertCenterDetailsViewModel_Past7Days;
        public static string Past14Days = Properties.Resources.AlertCenterDetailsViewModel_Past14Days;
        public static string PastMonth = Properties.Resources.AlertCenterDetailsViewModel_PastMonth;
        public static string Past3Months = Properties.Resources.AlertCenterDetailsViewModel_Past3Months_Past;
        public static string Ignore = Properties.Resources.Ignore;
        public static string Repair = Properties.Resources.Repair;
        public static string NoAction =
            LocalizedMessages.GetMessage(MessagesId.ActionCenterViewModel_ActionLog_NoActionNeeded);

        private ObservableCollection<AlertTaskViewModel> _alerts;

        private string _appFilter;
        private string _statusFilter;
        private string _timeFilter;

        /// <summary>
        /// This constructor leaves every collection null; a derived class must create them before
        /// filtering.
        /// </summary>
        public AlertCenterDetailsViewModel()
        {
        }

        public AlertCenterDetailsViewModel(string applicationFilterSetting)
        {
            Alerts = new ObservableCollection<AlertTaskViewModel>();
            AllAlerts = new Collection<AlertTaskViewModel>();
            AppFilterList = new ObservableCollection<string>();
            StatusFilterList = new ObservableCollection<string>();
            TimeFilterList = new ObservableCollection<string>();
            // The handler is attached before any filtering, so every row that ApplyFilter later
            // adds gets its property-change subscription.
            Alerts.CollectionChanged += OnCollectionChanged;
            LoadAndUpdateFilters();
            // The backing fields are set directly because each setter runs ApplyFilter. That would
            // call CompareTo on an AppFilter or StatusFilter that is still null.
            _statusFilter = AllStatusString;
            _timeFilter = Past7Days;
            _appFilter = string.IsNullOrEmpty(applicationFilterSetting) ? AllAppsString : applicationFilterSetting;
            ApplyFilter();
        }

        /// <summary>
        /// Gets and updates the list of alerts with the corresponding filters.
        /// </summary>
        protected void LoadAndUpdateFilters()
        {
            // Loading must come first, because UpdateAppFilter builds its entries from AllAlerts.
            Load();
            UpdateAppFilter();
            UpdateStatusFilter();
            UpdateTimeFilter();
        } // LoadAndUpdateFilters

        protected void UpdateTimeFilter()
        {
            TimeFilterList.Clear();
            TimeFilterList.Add(Past7Days);
            TimeFilterList.Add(Past14Days);
            TimeFilterList.Add(PastMonth);
            TimeFilterList.Add(Past3Months);
        } // UpdateTimeFilter

        protected void UpdateStatusFilter()
        {
            StatusFilterList.Clear();
            StatusFilterList.Add(AllStatusString);
            StatusFilterList.Add(Successful);
            StatusFilterList.Add(Warning);
            StatusFilterList.Add(Erroneous);
            StatusFilterList.Add(IgnoredErrors);
            StatusFilterList.Add(None);
        } // UpdateStatusFilter

        protected void UpdateAppFilter()
        {
            AppFilterList.Clear();
            AppFilterList.Add(AllAppsString);
            // Where is evaluated lazily, so Contains sees names added earlier in this same loop.
            // Alerts from apps A, B, A give the list All, A, B.
            foreach (var app in AllAlerts.Where(item => !AppFilterList.Contains(item.Application)))
            {
                AppFilterList.Add(app.Application);
            }
        } // UpdateAppFilter

        public ObservableCollection<AlertTaskViewModel> Alerts
        {
            get { return _alerts; }
            set
            {
                _alerts = value;
                NotifyPropertyChanged("Alerts");
            }
        }

        public Collection<AlertTaskViewModel> AllAlerts { get; set; }

        public ObservableCollection<string> AppFilterList { get; set; }

        public string AppFilter
        {
            get { return _appFilter; }
            set
            {
                // Reselecting the current value does not re-filter or notify.
                if (value == _appFilter) return;

                _appFilter = value;
                // A value that is not yet offered, such as an application name passed in from
                // settings, is added so the selector can show it.
                if (!AppFilterList.Contains(_appFilter))
                {
                    AppFilterList.Add(_appFilter);
                }
                ApplyFilter();
                NotifyPropertyChanged("AppFilter");
            }
        }

        public ObservableCollection<string> StatusFilterList { get; set; }

        public string StatusFilter
        {
            get { return _statusFilter; }
            set
            {
                if (value == _statusFilter) return;

                _statusFilter = value;
                ApplyFilter();
                NotifyPropertyChanged("StatusFilter");
            }
        }

        public ObservableCollection<string> TimeFilterList { get; set; }

        public string TimeFilter
        {
            get { return _timeFilter; }
            set
            {
                if (value == _timeFilter) return;

                _timeFilter = value;
                ApplyFilter();
                NotifyPropertyChanged("TimeFilter");
            }
        }

        /// <summary>
        /// Narrows AllAlerts by application, then by status, then by time, and rebuilds Alerts from
        /// the result. The steps are chained lazily and run only in the final loop.
        /// </summary>
        private void ApplyFilter()
        {
            IEnumerable<AlertTaskViewModel> result = AllAlerts.Select(alertTaskViewModel => alertTaskViewModel);
            if (AppFilter.CompareTo(AllAppsString) != 0)
            {
                result = result.Where(w => w.Application.CompareTo(AppFilter) == 0);
            }
            if (StatusFilter.CompareTo(AllStatusString) != 0)
            {
                // The Ignored choice is matched on each alert's Ignore flag rather than on its
                // status text.
                result = !StatusFilter.Equals(IgnoredErrors)
                             ? result.Where(w => w.Status.CompareTo(StatusFilter) == 0)
                             : result.Where(w => w.Ignore);
            }

            // The cutoff defaults to now, so a time filter matching none of the four choices keeps
            // only alerts stamped at or after this moment. The choices count from midnight today;
            // for example, Past 7 Days keeps alerts from the start of the day seven days back.
            DateTime compareValue = DateTime.Now;
            if (null != TimeFilter)
            {
                if (TimeFilter.CompareTo(Past7Days) == 0)
                {
                    compareValue = DateTime.Today.AddDays(-7);
                }
                else if (TimeFilter.CompareTo(Past14Days) == 0)
                {
                    compareValue = DateTime.Today.AddDays(-14);
                }
                else if (TimeFilter.CompareTo(PastMonth) == 0)
                {
                    compareValue = DateTime.Today.AddMonths(-1);
                }
                else if (TimeFilter.CompareTo(Past3Months) == 0)
                {
                    compareValue = DateTime.Today.AddMonths(-3);
                }
                // The lambda captures compareValue, whose value is final by the time the query
                // runs.
                result = result.Where(w => w.Time.CompareTo(compareValue) >= 0);
                result = result.OrderByDescending(w => w.Time);

            }
            // Clearing Alerts is safe before enumerating, because the query reads AllAlerts, not
            // Alerts.
            Alerts.Clear();
            foreach (var item in result)
            {
                Alerts.Add(item);
            }
        }

        /// <summary>
        /// Sets the application filter and resets the status filter, bypassing the setters. It
        /// ignores both the status and time filters, leaving TimeFilter unchanged. It keeps only
        /// alerts whose message needs repair.
        /// </summary>
        public void ApplyFilter(string appName)
        {
            _appFilter = appName;
            _statusFilter = AllStatusString;
            IEnumerable<AlertTaskViewModel> result = AllAlerts.Select(alertTaskViewModel => alertTaskViewModel);
            if (AppFilter.CompareTo(AllAppsString) != 0)
            {
                result = result.Where(w => w.Application.CompareTo(AppFilter) == 0);
            }
            result = result.Where(alert => alert.Message.NeedRepair);
            result = result.OrderByDescending(w => w.Time).ToList();
            // Distinct keeps the first of each message in the newest-first order. Two alerts for
            // one message at 9:00 and 10:00 leave only the 10:00 row.
            result = result.Distinct(new AlertsComparer()).ToList();

            Alerts.Clear();
            foreach (var item in result)
            {
                Alerts.Add(item);
            }
            // These notifications make bound selectors show the values set directly above.
            NotifyPropertyChanged("TimeFilter");
            NotifyPropertyChanged("AppFilter");
            NotifyPropertyChanged("StatusFilter");
        }

        /// <summary>
        /// Only additions are handled. Clear raises a reset, so cleared rows keep their handler,
        /// and the remove-then-add below stops a re-added row from being subscribed twice.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (NotifyCollectionChangedAction.Add == e.Action)
            {
                foreach (AlertTaskViewModel item in e.NewItems)
                {
                    item.PropertyChanged -= OnItemPropertyChanged;
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// When one row's ignore state changes, its Ignore value is copied to every shown row with
        /// an equal message. The change is then stored through the service manager.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsIgnoredInTheUi")
            {
                var alert = (AlertTaskViewModel) sender;
                EvleviaMessage message = alert.Message;
                // ToList takes a snapshot, so the loop does not enumerate Alerts while rows are
                // being updated.
                Alerts.ToList().ForEach(item =>
                                            {
                                                if (message.Equals(item.Message))
                                                    item.IsIgnoredInTheUi = alert.Ignore;
                                            });
                var sm = new ServiceManager.Common.ServiceManager();
                sm.IgnoreMessage(message, alert.Ignore);
            }
        }

        /// <summary>
        /// Opens the action center modally for all applications. After the dialog closes, the
        /// command reloads every message and shows the repair-needing ones.
        /// </summary>
        public System.Windows.Input.ICommand ActionCommand
        {
            get
            {
                return new RelayCommand<System.Windows.Window>(
                    param =>
                        {
                            var actioncenter = new ActionCenterViewModel(null);
                            var viewer = new ActionCenterView
                                             {
                                                 DataContext = actioncenter,
                                                 Owner = System.Windows.Application.Current.MainWindow
                                             };
                            viewer.ShowDialog();
                            Load();
                            ApplyFilter(AllAppsString);
                        });
            }
        }

        /// <summary>
        /// Loads every message, including ignored ones and ones that need no repair, replacing the
        /// previous contents. The filter lists are not rebuilt here.
        /// </summary>
        private void Load()
        {
            AllAlerts.Clear();
            foreach (
                var item in
                    ServiceManager.Common.ServiceManager.GetMessageList().Select(
                        message => new AlertTaskViewModel(message)))
            {
                AllAlerts.Add(item);
            }
        }
    }

    /// <summary>
    /// Pairs the alert center details with its localized window title.
    /// </summary>
    internal class AlertCenterViewModel : ViewModelBase
    {
        public AlertCenterViewModel(string applicationFilterSetting)
        {
            DetailsViewModel = new AlertCenterDetailsViewModel(applicationFilterSetting);
        }

        public string Title
        {
            get { return Properties.Resources.AlertCenterViewModel_Title_Alert_Center; }
        }

        public AlertCenterDetailsViewModel DetailsViewModel { get; set; }
    }
}
