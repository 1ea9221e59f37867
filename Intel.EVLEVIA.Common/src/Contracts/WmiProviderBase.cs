using System.Management.Instrumentation;

namespace Intel.EVLEVIA.Common.Contracts
{
    /// <summary>
    /// Publishes the WMI classes of the service assembly that derives from it: the host registers
    /// every exported IWmiProvider, and that registers the provider's whole assembly.
    /// </summary>
    public abstract class WmiProviderBase : IWmiProvider
    {
        public abstract string Name { get; }

        public void Register()
        {
            InstrumentationManager.RegisterAssembly(GetType().Assembly);
        }

        public void Unregister()
        {
            InstrumentationManager.UnregisterAssembly(GetType().Assembly);
        }
    }
}
