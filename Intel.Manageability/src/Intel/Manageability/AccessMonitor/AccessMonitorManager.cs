using Intel.Manageability.Impl;

namespace Intel.Manageability.AccessMonitor
{
    /// <summary>
    /// Access monitor of an AMT instance.
    /// </summary>
    internal class AccessMonitorManager : BaseImpl, IAccessMonitor
    {
        public AccessMonitorManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }
    }
}
