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

        public void Dispose()
        {
        }
    }
}
