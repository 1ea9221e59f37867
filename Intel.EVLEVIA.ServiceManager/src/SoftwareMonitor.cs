using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.Utils;
using Status = Intel.EVLEVIA.ServiceManager.Common.Status;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The SoftwareMonitor class wraps access to the SoftwareMonitor service.
    /// </summary>
    public class SoftwareMonitor
    {
        private static readonly Guid _swMonitorId = Intel.EVLEVIA.SoftwareMonitor.Common.SoftwareMonitorImpl.ApplicationId;

        /// <summary>
        /// Gets the SoftwareMonitor ID.
        /// </summary>
        public static Guid SWMonitorId
        {
            get { return _swMonitorId; }
        }

        /// <summary>
        /// Sets the applications to be monitored.
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <param name="softwaresToMonitor">A list of SwApplication to monitor.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status SetMonitoredSoftwares(SecureString servicePassword, List<SwApplication> softwaresToMonitor)
        {
            try
            {
                foreach (var sw in softwaresToMonitor)
                {
                    if (String.IsNullOrEmpty(sw.ApplicationName) || String.IsNullOrEmpty(sw.ExecutableName))
                        return Status.InvalidArgument;
                }

                SoftwareMonitorImpl swMon = new SoftwareMonitorImpl();
                List<Software> swToMgr = new List<Software>();
                swToMgr.AddRange(softwaresToMonitor.Select(sw => new Software() {ApplicationName = sw.ApplicationName, ExecutableName = {sw.ExecutableName}, Type = sw.Type, Guid = sw.Guid == null ? Guid.Empty : new Guid(sw.Guid)}));
                return swMon.SetMonitoredSoftwares(servicePassword, swToMgr);
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }
        }

        /// <summary>
        /// Gets the list of applications currently being monitored.
        /// </summary>
        /// <param name="monitoredSoftwares">A list of SwApplication currently being monitored.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status GetMonitoredSoftwares(out List<SwApplication> monitoredSoftwares)
        {
            try
            {
                monitoredSoftwares = new List<SwApplication>();
                var mgr = new ServiceManager.Common.ServiceManager();
                if (mgr.IsServiceConfigured())
                {
                    IEnumerable<Software> software;
                    SoftwareMonitorImpl swMon = new SoftwareMonitorImpl();
                    Status status = swMon.GetMonitoredSoftwares(out software);
                    monitoredSoftwares.AddRange(software.Select(sw => new SwApplication() {ApplicationName = sw.ApplicationName, ExecutableName = sw.ExecutableName[0], Type = sw.Type, State = sw.State}));

                    return status;
                }
                return Status.NotConfigured;
            }
            catch (Exception e)
            {
                monitoredSoftwares = null;
                return (Status)e.ToIntCommunicationLayerStatus();
            }
        }
    }
}
