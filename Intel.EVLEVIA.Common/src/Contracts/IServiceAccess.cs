/*
 * Declares the access checks a service runs before it works: password, admin and configuration
 * requirements, ISV credentials and readiness.
 */
using System.Security;

namespace Intel.EVLEVIA.Common.Contracts
{
    public interface IServiceAccess
    {
        void ValidateAccess(SecureString servicePassword, bool passwordRequired = true, bool adminRequired = true,
                            bool serviceConfiguredRequired = true);

        void ZeroLastUpdateDate();

        void ValidateIsvAccess(string applicationId, SecureString secureString);

        void ValidateServiceReady();
    }
}
