using System;
using Intel.Manageability.Power;

namespace Intel.Manageability.Impl
{
    /// <summary>
    /// Power control of an AMT instance: the operations of PowerImpl and the transitions it has
    /// no method for.
    /// </summary>
    internal class PowerManager : PowerImpl, IPower, IDisposable
    {
        internal PowerManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        public void Sleep()
        {
            Power.ApplyPowerTransition(PowerTransition.Sleep);
        }

        public void Hibernate()
        {
            Power.ApplyPowerTransition(PowerTransition.Hibernate);
        }

        public void GracefulShutDown()
        {
            Power.ApplyPowerTransition(PowerTransition.GracefulOff);
        }

        public void GracefulReset()
        {
            Power.ApplyPowerTransition(PowerTransition.GracefulReset);
        }

        public void NMI()
        {
            Power.ApplyPowerTransition(PowerTransition.NMI);
        }

        /// <summary>
        /// Whether the transition is one of those the current power state allows.
        /// </summary>
        internal bool IsCommandAllowed(PowerTransition transition)
        {
            PowerTransition[] allowed;
            Power.AllowedTransitions(CurrentPowerState, out allowed);
            return allowed != null && Array.IndexOf(allowed, transition) >= 0;
        }

        public void Dispose()
        {
        }
    }
}
