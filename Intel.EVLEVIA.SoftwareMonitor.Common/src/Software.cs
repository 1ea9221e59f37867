/*
 * Describes one program to watch as a plain property bag; SoftwareMonitorImpl fills it from WMI
 * monitored-software instances and flattens lists of it into parallel WMI argument arrays when
 * saving the monitored set.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    /// <summary>
    /// Object that represents a software (Intel/non-Intel) to be monitored by EVLEVIA
    /// </summary>
    public class Software
    {
        #region Properties

        public List<string> ExecutableName { get; set; }

        public string ApplicationName { get; set; }

        public Guid Guid { get; set; }

        public SoftwareType Type { get; set; }

        public SoftwareState State { get; set; }

        public bool IsTaskRecommended { get; set; }

        public bool? IsSelected { get; set; }

        public bool Ignore { get; set; }

        #endregion
    }
}
