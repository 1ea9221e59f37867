using System;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Class representing business configuration data and parameters of the EnergySaver 
    /// </summary>
    public class EnergySaverConfigurationItem
    {
        /// <summary>
        /// Task configuration is selected
        /// </summary>
        public bool IsSelected { get; set; }
        
        /// <summary>
        /// DayOfWeek value associated with task
        /// </summary>
        public DayOfWeek DayOfWeek { get; set; }
             
        /// <summary>
        /// Wake time for task
        /// </summary>
        public DateTime? WakeTime { get; set; }
        
        /// <summary>
        /// Sleeep time for task
        /// </summary>
        public DateTime? SleepTime { get; set; }
    }
}
