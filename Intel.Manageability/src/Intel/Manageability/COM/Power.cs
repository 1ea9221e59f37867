/*
 * Exposes AMT power control to COM clients by forwarding each operation and the current-state
 * query to a PowerManager built from the given AMTInstance. The class holds only that manager and
 * a disposed flag, and its public members pass calls straight through without checks of their own.
 * Allowed transitions can be read in two ways: out-parameter overloads hidden from COM, and
 * array-returning overloads that call the same manager methods. Dispose releases the manager once.
 */
using System.Runtime.InteropServices;
using Intel.Manageability.Impl;
using Intel.Manageability.Power;
using System;

namespace Intel.Manageability.COM
{
    /// <summary>
    /// AutoDual gives COM clients a class interface for both early and late binding, and the fixed
    /// Guid keeps the COM class identity stable.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("85CA14C9-D727-439b-85CB-AD1AE03F9595")]
    [ComVisible(true)]
    public class Power : IPower, IDisposable
    {
        #region Private fields
        private PowerManager _powerManager;
        private bool _disposed = false;
        #endregion

        public Power(AMTInstance context)
        {
            // The manager is created here and owned by this object; Dispose(true) disposes it.
            _powerManager = new PowerManager(context.instance);
        }

        public PowerState CurrentPowerState
        {
            get { return _powerManager.CurrentPowerState; }
        }

        public void Powerup()
        {
            _powerManager.Powerup();
        }

        public void PowerDown()
        {
            _powerManager.PowerDown();
        }

        public void Reset()
        {
            _powerManager.Reset();
        }

        public void PowerCycle()
        {
            _powerManager.PowerCycle();
        }

        public void Sleep()
        {
            _powerManager.Sleep();
        }

        public void Hibernate()
        {
            _powerManager.Hibernate();
        }

        public void GracefulShutDown()
        {
            _powerManager.GracefulShutDown();
        }

        public void GracefulReset()
        {
            _powerManager.GracefulReset();
        }

        public void NMI()
        {
            _powerManager.NMI();
        }

        #region COM Friendly functions
        /// <summary>
        /// Hidden from COM, so COM clients use the array-returning overloads below instead.
        /// </summary>
        [ComVisible(false)]
        public void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions)
        {
            _powerManager.AllowedTransitions(currentState, out transitions);
        }

        [ComVisible(false)]
        public void AllowedTransitionsFromCurrentState(out PowerTransition[] transitions)
        {
            _powerManager.AllowedTransitionsFromCurrentState(out transitions);
        }
        #endregion 

        /// <summary>
        /// Hands back the array that the manager fills, so callers get the same result as the out
        /// overload.
        /// </summary>
        public PowerTransition[] AllowedTransitions(PowerState currentState)
        {
            PowerTransition[] transitions;
            _powerManager.AllowedTransitions(currentState, out transitions);
            return transitions;
        }

        public PowerTransition[] AllowedTransitionsFromCurrentState()
        {
            PowerTransition[] transitions;
            _powerManager.AllowedTransitionsFromCurrentState(out transitions);
            return transitions;
        }


        #region IDisposable Members

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. With disposing false, the manager is
        /// left alone and only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
                _powerManager.Dispose();
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the manager has already been released on this
            // path.
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
