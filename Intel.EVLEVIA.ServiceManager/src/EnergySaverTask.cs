using System;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The EnergySaverTask class encapsulates the attributes of an Energy Saver task.
    /// </summary>
    public class EnergySaverTask
    {
        /// <summary>
        /// Gets or sets the day of the week that the task is to be run.
        /// </summary>
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the task is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the time of day at which to wake up.
        /// </summary>
        public TimeSpan? WakeTime { get; set; }

        /// <summary>
        /// Gets or sets the time of day at which to go to sleep.
        /// </summary>
        public TimeSpan? SleepTime { get; set; }
    }
}
