/*
 * Bundles a list of Software items with an alerts on/off flag, an alert frequency and a configured
 * flag into one internal settings object.
 */
using System.Collections.Generic;
using AlertFrequency = Intel.EVLEVIA.ServiceManager.Common.SendMailFrequency;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    internal class SoftwareMonitorConfiguration
    {
        public IEnumerable<Software> Items { get; set; }
        public bool ConfiguredAlerts { get; set; }
        public AlertFrequency AlertInterval { get; set; }
        public bool IsConfigured { get; set; }
    }
}
