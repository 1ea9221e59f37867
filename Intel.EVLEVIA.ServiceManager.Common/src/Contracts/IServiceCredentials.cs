/*
 * Exposes the service credentials, the configured state and the integration mode, with a call to
 * validate that mode.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using SynoLor;

    public interface IServiceCredentials
    {
        ServiceCredentials Credentials { get; }

        bool ServiceConfigured { get; }

        IntegrationMode IntegrationMode { get; }

        void ValidateIntegrationMode();
    }
}
