/*
 * Contract for a service that exposes the application model, loads stored or default
 * configuration, and saves a configuration together with a SecureString password.
 */
using Intel.EVLEVIA.ServiceManager.Common;
using System.Security;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    internal interface IHealthCenterService
    {        
        IApplicationModel Application { get; }
        HealthCenterConfiguration Load();
        HealthCenterConfiguration LoadDefaults();
        void Save(HealthCenterConfiguration configuration, SecureString password);
    }
}
