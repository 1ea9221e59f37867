/*
 * Forwards each service control manager callback (start, stop, power change and shutdown) to one
 * ServiceControl, which is created with the service and does the actual work.
 */
using System.ServiceProcess;

namespace EvleviaService
{
    public partial class EvleviaServiceBase : ServiceBase
    {
        private readonly ServiceControl _serviceControl;

        public EvleviaServiceBase()
        {
            InitializeComponent();
            _serviceControl = new ServiceControl();
        }

        protected override void OnStart(string[] args)
        {
            // The start arguments pass through Program.SetupForTesting to produce the testing
            // flag.
            _serviceControl.Start(Program.SetupForTesting(args));
        }

        protected override void OnStop()
        {
            _serviceControl.Stop();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // The returned value tells the system whether the power event is accepted; the shown
            // ServiceControl always returns true.
            return _serviceControl.PowerEvent(powerStatus);
        }

        protected override void OnShutdown()
        {
            _serviceControl.Shutdown();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                _serviceControl.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
