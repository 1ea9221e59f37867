using System;
using HLAPI.Implementation;
using Intel.Manageability.CertificateManagement;
using Intel.Manageability.Impl;

namespace HLAPI.Config
{
    /// <summary>
    /// The configuration interface of an AMT instance: the operations of ConfigImpl, and the
    /// certificate management of the instance.
    /// </summary>
    internal class ConfigManager : ConfigImpl, HLAPI.Interface.IConfig, IDisposable
    {
        public ConfigManager(AMTInstanceManager context)
            : base(context)
        {
        }

        public ICertificateManagement CertificateManagement
        {
            get { return CertificateManagementManager; }
        }

        internal CertificateManagementManager CertificateManagementManager
        {
            get { return AMTInstance.CertificateManagementManager; }
        }

        public void Dispose()
        {
        }
    }
}
