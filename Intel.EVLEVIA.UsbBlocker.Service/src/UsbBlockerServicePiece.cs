/*
 * Plugs the USB blocker into the host service through MEF: the class is exported as a ServicePiece
 * and forwards start, restart and stop signals to the imported IUsbBlocker.
 */
namespace Intel.EVLEVIA.UsbBlocker.Service
{
    using System.ComponentModel.Composition;
    using Intel.EVLEVIA.Common.Contracts;

    [Export(typeof(ServicePiece))]
    class UsbBlockerServicePiece : ServicePiece
    {
        /// <summary>
        /// Set by MEF composition, so it stays null until the part has been composed.
        /// </summary>
        [Import]
        private IUsbBlocker _usbProcessing;

        /// <summary>
        /// Handles a service-restart signal.
        /// </summary>
        public override void Restart()
        {
            _usbProcessing.StartUsbBlocker();
        }

        /// <summary>
        /// Handles a service-start signal.
        /// </summary>
        public override void Start()
        {
            _usbProcessing.StartUsbBlocker();
        }

        /// <summary>
        /// Handles a service-stop signal.
        /// </summary>
        public override void Stop()
        {
            _usbProcessing.StopUsbBlocker();
        }   
    }
}
