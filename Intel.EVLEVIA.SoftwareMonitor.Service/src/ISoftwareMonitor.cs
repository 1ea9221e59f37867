using System.Collections.Generic;

using Intel.EVLEVIA.SoftwareMonitor.Service.WMI;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;
using System.ServiceProcess;

namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    /// <summary>
    /// Exposes functionalities of the Detection System (FUD) to the service distant CLIENTS (like WMI that is running in another process)
    /// </summary>
    public interface ISoftwareMonitor
    {
        /// <summary>
        /// Gets/sets the time to wait (in seconds) between two scans of the soft/hard-ware detection.
        /// </summary>
        ushort Timeout { get; set; }
        
        /// <summary>
        /// Methods below are called by clients outside the service process, such as the WMI
        /// provider.
        /// </summary>
        void StartMonitorService();
        
        /// <summary>
        /// Replaces the monitored list with the given entries; an empty list is sent when the
        /// caller passes no executables.
        /// </summary>
        void SetObjectsToMonitor(List<EVLEVIA_MonitoredSoftware> softwaresToMonitor);
        
        List<EVLEVIA_MonitoredSoftware> EnumerateSoftwaresToMonitor();
        
        void StopMonitorService();

        void OnSystemShutdown();

        /// <summary>
        /// Entries the service has stored, as distinct from those currently monitored.
        /// </summary>
        IEnumerable<EVLEVIA_ServiceSoftware> EnumerateSoftwaresSavedInTheService();

        bool UserConfiguredSoftwareMonitor { get; }

        /// <summary>
        /// Called with Windows power broadcast statuses passed on by the service.
        /// </summary>
        bool OnPowerEvent(PowerBroadcastStatus powerStatus);
    }

}
