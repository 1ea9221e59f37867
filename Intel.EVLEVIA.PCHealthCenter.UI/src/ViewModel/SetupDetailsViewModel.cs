/*
 * Holds the state behind the setup dialog's tabs: the chosen weekly day and time, the alert
 * settings and the tasks list. Choosing a day or a time rebuilds the combined SelectedDayTime
 * text. The schedule picker command writes its result both here and into the tasks view model.
 * Changing the tab index reports a tab label to whoever set SelectedTabChanged. TasksViewModel is
 * assigned from outside after construction, while AlertsViewModel is built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.UI.View;
using Intel.EVLEVIA.Utils;


namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    internal class SetupDetailsViewModel : ViewModelBase
    {
        private string _selectedDay;
        private string _selectedDayTime;
        private string _selectedTime;
        private int tabsSelectedIndex;

        public SetupDetailsViewModel(IApplicationSettings applicationSettings)
        {
            // The day is set before the time, so SelectedDayTime is briefly built with a null time
            // and then completed once the first hour is set. Both lists are enumerated afresh
            // here.
            SelectedDay = Days.First();
            SelectedTime = Times.First();
            // The settings view for the alerts model is generated once from the injected
            // application settings, at construction.
            AlertsViewModel = new AlertsViewModel(HealthCenterImpl.ApplicationId)
                                  {
                                      GenerateNewApplicationSettingsView =
                                          applicationSettings.GenerateNewApplicationSettingsView()
                                  };
        }

        public Action<string> SelectedTabChanged { get; set; }

        /// <summary>
        /// Tab 0 reports the tasks label, tab 1 the alerts label and any other index the setup
        /// label. The index is stored even when no listener is set, and in that case nothing is
        /// reported.
        /// </summary>
        public int TabsSelectedIndex
        {
            get { return tabsSelectedIndex; }
            set
            {
                tabsSelectedIndex = value;
                if (SelectedTabChanged != null)
                {
                    var str = string.Empty;
                    switch (tabsSelectedIndex)
                    {
                        case 0:
                            str = Resources.TASKS_;
                            break;
                        case 1:
                            str = Resources.ALERTS_;
                            break;
                        default:
                            str = Resources.SETUP_;
                            break;
                    }

                    SelectedTabChanged(str);
                }
            }
        }
        public string SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                _selectedTime = value;
                NotifyPropertyChanged("SelectedTime");
                // Either setter rebuilds the summary with the pattern "{0}s at {1}", so a day of
                // Monday and a time of 9:00 AM give "Mondays at 9:00 AM".
                SelectedDayTime = string.Format("{0}s at {1}", SelectedDay, SelectedTime);
            }
        }

        public string SelectedDay
        {
            get { return _selectedDay; }
            set
            {
                _selectedDay = value;
                NotifyPropertyChanged("SelectedDay");
                SelectedDayTime = string.Format("{0}s at {1}", SelectedDay, SelectedTime);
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

        /// <summary>
        /// Yields 24 hourly times starting at today's midnight, formatted with the current
        /// culture's short time pattern; en-US lists 12:00 AM through 11:00 PM. The sequence is
        /// lazy and is recomputed on every enumeration.
        /// </summary>
        public IEnumerable<string> Times
        {
            get
            {
                var now = DateTime.Now;
                var nowDateMidnight = new DateTime(now.Year, now.Month, now.Day);

                for (var i = 0; i < 24; i++)
                {
                    var increment = nowDateMidnight.AddMinutes(i * 60);
                    yield return increment.ToShortTimeString();
                }
            }
        }
        public ICommand OpenSchedulePickerCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        // The picker opens preset to the tasks view model's current day and time.
                        // It is owned by the first window that the main window owns, so such a
                        // window must exist when the command runs.
                        var datePickerView = new DayTimePickerView(LocalizedMessages.GetMessage(MessagesId.WHATDATE_),
                                                                   TasksViewModel.Day,
                                                                   TasksViewModel.TimeOfDay)
                                                 {
                                                     Owner =
                                                         Application.Current.MainWindow.OwnedWindows[0]
                                                 };
                        datePickerView.ShowDialog();

                        // Only a confirmed choice is applied; closing the picker without setting a
                        // value leaves the day, the time and the tasks schedule unchanged.
                        if (datePickerView.IsSet)
                        {
                            SelectedDay = datePickerView.Day;
                            SelectedTime = datePickerView.Time;
                            if (TasksViewModel != null)
                            {
                                TasksViewModel.Day = SelectedDay;
                                TasksViewModel.TimeOfDayString = SelectedTime;
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Days are listed Monday first, so the constructor's default day is Monday's resource
        /// text.
        /// </summary>
        public IEnumerable<string> Days
        {
            get
            {
                yield return Resources.Monday_day;
                yield return Resources.Tuesday_day;
                yield return Resources.Wednesday_day;
                yield return Resources.Thursday_day;
                yield return Resources.Friday_day;
                yield return Resources.Saturday_day;
                yield return Resources.Sunday_day;
            }
        }

        public HealthCenterTasksViewModel TasksViewModel { get; set; }
        public AlertsViewModel AlertsViewModel { get; set; }
    }
}
