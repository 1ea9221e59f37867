/*
 * Plugs the energy saver into the host service through a MEF export and passes each lifecycle and
 * power call to the imported IEnergySaver. Restart does the same as Start by calling ServiceStart,
 * and the power event's result is returned unchanged.
 */
using System.ComponentModel.Composition;
using System.ServiceProcess;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.EnergySaver.Service
{
    [Export(typeof(ServicePiece))]
    internal class EnergySaverServicePiece : ServicePiece
    {
        [Import]
        private IEnergySaver _energySaver;

        public override void Restart()
        {
            _energySaver.ServiceStart();
        }

        public override void Start()
        {
            _energySaver.ServiceStart();
        }

        public override void Stop()
        {
            _energySaver.ServiceStop();
        }

        public override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            return _energySaver.OnPowerEvent(powerStatus);
        }
    }
}
