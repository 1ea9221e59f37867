using System.Collections.Generic;
using System.Security;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    /// <summary>
    /// The Software Monitor as the UI reaches it through the service (exported through MEF).
    /// </summary>
    public interface ISoftwareMonitor
    {
        bool UserConfiguredSoftwareMonitor { get; }

        Status GetMonitoredSoftwares(out IEnumerable<Software> monitoredSWs);

        Status SetMonitoredSoftwares(SecureString servicePassword, IEnumerable<Software> softwaresToMonitor);

        IEnumerable<SoftwareData> GetSwMonitorData();
    }
}
