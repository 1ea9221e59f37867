/*
 * Picks a day of the week and a time of day (in half-hour steps) for a weekly schedule. The
 * caller reads Day and Time once IsSet says the user confirmed. A picker made to give a date
 * also fills DateTime with the next such day (today included) at that time; otherwise DateTime
 * stays empty (year 1). DayDisabled keeps the day fixed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    [DesignTimeVisible(false)]
    public partial class DayTimePickerView : Window
    {
        /// <summary>
        /// Starts the week on Monday, so DayList's index is a position in this array, not a
        /// DayOfWeek value: Monday is index 0 and Sunday index 6, while DayOfWeek.Sunday is 0.
        /// OkButton_Click maps the index back through this array.
        /// </summary>
        private static readonly DayOfWeek[] WeekDays =
        {
            DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday,
            DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday
        };

        private static readonly TimeSpan TimeStep = TimeSpan.FromMinutes(30);

        private readonly bool _givesDateTime;

        /// <summary>
        /// Builds today's date at the given time only to preselect the time; this picker never
        /// fills DateTime.
        /// </summary>
        public DayTimePickerView(string title, string day, TimeSpan time)
            : this(title, day, DateTime.Today.Add(time), false)
        {
        }

        /// <summary>
        /// Preselects the current time, rounded down to its half hour.
        /// </summary>
        public DayTimePickerView(string title, string day, bool givesDateTime)
            : this(title, day, DateTime.Now, givesDateTime)
        {
        }

        public DayTimePickerView(string title, string day, DateTime dateTime, bool givesDateTime)
        {
            InitializeComponent();
            Title = title;
            _givesDateTime = givesDateTime;

            var days = WeekDays.Select(DayName).ToList();
            DayList.ItemsSource = days;
            // IndexOf gives -1 for a null or unknown day name, and Math.Max turns that into index
            // 0, so Monday is selected.
            DayList.SelectedIndex = Math.Max(0, days.IndexOf(day));

            // One day's ticks divided by 30 minutes gives 48 entries; step n is labelled with
            // today's midnight plus n half hours in the culture's short time format, e.g. step 3
            // is 1:30.
            var times = Enumerable.Range(0, (int)(TimeSpan.FromDays(1).Ticks / TimeStep.Ticks))
                                  .Select(step => DateTime.Today.AddTicks(step * TimeStep.Ticks).ToShortTimeString())
                                  .ToList();
            TimeList.ItemsSource = times;
            // Integer division rounds down, so 14:45 gives 885 minutes / 30 = 29, the 14:30 entry;
            // 23:59 gives 47, the last entry.
            TimeList.SelectedIndex = (int)(dateTime.TimeOfDay.Ticks / TimeStep.Ticks);
        }

        public bool IsSet { get; private set; }

        /// <summary>
        /// Returns the localized day name shown in the list, not a DayOfWeek.
        /// </summary>
        public string Day
        {
            get { return (string)DayList.SelectedItem; }
        }

        public string Time
        {
            get { return (string)TimeList.SelectedItem; }
        }

        public DateTime DateTime { get; private set; }

        public bool DayDisabled
        {
            get { return !DayList.IsEnabled; }
            set { DayList.IsEnabled = !value; }
        }

        private static string DayName(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return Properties.Resources.Monday_day;
                case DayOfWeek.Tuesday:
                    return Properties.Resources.Tuesday_day;
                case DayOfWeek.Wednesday:
                    return Properties.Resources.Wednesday_day;
                case DayOfWeek.Thursday:
                    return Properties.Resources.Thursday_day;
                case DayOfWeek.Friday:
                    return Properties.Resources.Friday_day;
                case DayOfWeek.Saturday:
                    return Properties.Resources.Saturday_day;
                // Sunday is the only WeekDays entry left to reach this branch.
                default:
                    return Properties.Resources.Sunday_day;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            IsSet = true;
            if (_givesDateTime)
            {
                var dayOfWeek = WeekDays[DayList.SelectedIndex];
                // Days until the chosen weekday, today included: if today is Wednesday (3) and
                // Monday (1) is chosen, (1 - 3 + 7) % 7 = 5; choosing Wednesday gives 0, so the
                // date is today even when that time has already passed.
                var date = DateTime.Today.AddDays(((int)dayOfWeek - (int)DateTime.Today.DayOfWeek + 7) % 7);
                // Today's midnight plus the selected index times 30 minutes, e.g. index 19 is
                // 9:30.
                DateTime = date.AddTicks(TimeList.SelectedIndex * TimeStep.Ticks);
            }
            // Setting DialogResult closes the window and makes ShowDialog return true; IsSet is
            // already true by then.
            DialogResult = true;
        }
    }
}
