/*
 * Holds one snapshot of health-center settings: the task items, alert and configured flags, a
 * weekly day and time of day, and the overall configuration status.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    internal class HealthCenterConfiguration
    {
        public IEnumerable<HealthCenterConfigurationItem> Items { get; set; }
        public bool IsAlertsConfigured { get; set; }
        public bool IsConfigured { get; set; }
        public TimeSpan TimeOfDay { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public TaskStatus ConfigurationStatus { get; set; }
    }
}
