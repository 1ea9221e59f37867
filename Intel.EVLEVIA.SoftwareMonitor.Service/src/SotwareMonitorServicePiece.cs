/*
 * Exported through MEF as a ServicePiece that forwards each service lifecycle and power event to
 * the imported ISoftwareMonitor.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    using System.ComponentModel.Composition;
    using System.ServiceProcess;

    using Intel.EVLEVIA.Common.Contracts;
    using Intel.EVLEVIA.SoftwareMonitor;

    [Export(typeof(ServicePiece))]
    class SotwareMonitorServicePiece : ServicePiece
    {
        [Import] private ISoftwareMonitor _monitor;
       
        /// <summary>
        /// Restart does the same as Start and calls StartMonitorService, with no stop issued first.
        /// </summary>
        public override void Restart()
        {
            _monitor.StartMonitorService();
        }

        public override void Start()
        {
            _monitor.StartMonitorService();
        }

        public override void Stop()
        {
            _monitor.StopMonitorService();
        }
        
        public override void Shutdown()
        {
            _monitor.OnSystemShutdown();
        }

        public override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // The monitor's answer is returned unchanged.
            return _monitor.OnPowerEvent(powerStatus);
        }
    }
}
