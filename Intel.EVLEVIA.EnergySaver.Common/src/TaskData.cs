using System;
using System.ComponentModel;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Represents task data
    /// </summary>
    public class TaskData
    {
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private DayOfWeek _dayOfWeek;

        /// <summary>
        /// For internal use
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double WakeTimeOfDayInMinutes { get; set; }

        /// <summary>
        /// For internal use
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public double SleepTimeOfDayInMinutes { get; set; }

        /// <summary>
        /// For internal use
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets the day of the week associated with this task
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">If value is not a value of DayOfWeek enumeration</exception>
        public DayOfWeek DayOfWeek
        {
            get
            {
                return _dayOfWeek;
            }

            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeek), value))
                {
                    throw new ArgumentOutOfRangeException("DayOfWeek");
                }

                _dayOfWeek = value;
            }
        }
    }
}
