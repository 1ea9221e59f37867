/*
 * The Windows service, under the name its clients start it by (024 EvleviaServiceController, the
 * ISV proxy): forwards each service control manager callback (start, stop, power change and
 * shutdown) to one ServiceControl.
 */
using System.ServiceProcess;
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.SynoLorService
{
    internal sealed class SynoLorServiceBase : ServiceBase
    {
        private readonly ServiceControl _serviceControl = new ServiceControl(null);

        public SynoLorServiceBase()
        {
            ServiceName = EvleviaServiceController.ServiceName;
            CanHandlePowerEvent = true;
            CanShutdown = true;
        }

        protected override void OnStart(string[] args)
        {
            _serviceControl.Start();
        }

        protected override void OnStop()
        {
            _serviceControl.Stop();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            return _serviceControl.OnPowerEvent(powerStatus);
        }

        protected override void OnShutdown()
        {
            _serviceControl.Shutdown();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _serviceControl.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
