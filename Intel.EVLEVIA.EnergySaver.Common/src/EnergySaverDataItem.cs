namespace Intel.EVLEVIA.EnergySaver.Common
{
    using System;

    /// <summary>
    /// Provides an internal represenation for a single task.
    /// </summary>
    public class EnergySaverDataItem
    {
        /// <summary>
        /// Gets or sets a value indicating whether this EnergySaver tasks are selected.
        /// </summary>
        /// <value>true if this EnergySaver tasks are selected; otherwise, false.</value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating day of the week on task is active.
        /// </summary>
        /// <value>>Day of the week on task is enabled.</value>
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets a value indicating time of day in minutes when task has to set system back to active state from sleep state.
        /// </summary>
        /// <value>>Task wake time.</value>
        public double WakeTimeOfDayInMinutes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating time of day in minutes when task has to set system to sleep state.
        /// </summary>
        /// <value>>Task sleep time.</value>
        public double SleepTimeOfDayInMinutes { get; set; }
    }
}
