using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.EOI;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// System defense of firmware before 3.2: the circuit breaker implementation, with the
    /// interface check the system defense manager asks for.
    /// </summary>
    internal class SystemDefenseEOI : EOISystemDefenseImpl, ISystemDefenseInternal
    {
        public SystemDefenseEOI(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        /// <summary>
        /// Firmware before 3.2 filters only the wired interface.
        /// </summary>
        public void CheckNetworkInterface(NetworkInterface networkInterface)
        {
            if (networkInterface != NetworkInterface.Wired)
                throw new ManageabilitySystemDefenseException("Only the wired interface has system defense on this Intel AMT version.", "CheckNetworkInterface", string.Empty, SDFailures.NotEnabledNetworkInterface, string.Empty, string.Empty);
        }

        /// <summary>
        /// Releases the circuit breaker service proxy.
        /// </summary>
        public void Dispose()
        {
            if (systemDefenseService != null)
                systemDefenseService.Dispose();
        }
    }
}
