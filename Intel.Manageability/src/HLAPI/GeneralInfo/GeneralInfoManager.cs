using System;
using System.Collections.Generic;
using Intel.Management.Wsman;
using Intel.Manageability;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace HLAPI.GeneralInfo
{
    /// <summary>
    /// General information of an AMT instance, read over WS-Management.
    /// </summary>
    internal class GeneralInfoManager : BaseImpl, IGeneralInfo, IDisposable
    {
        private const string GENERAL_SETTINGS_SQL = "SELECT * FROM AMT_GeneralSettings WHERE InstanceID='Intel(r) AMT: General Settings'";

        public GeneralInfoManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        /// <summary>
        /// The device's host name with its domain, when it has one.
        /// </summary>
        public string GetFQDN(FQDN fqdn)
        {
            IManagedInstance settings = AMTInstance.WsManConnection.NewReference(GENERAL_SETTINGS_SQL).Get();
            string host = settings.GetProperty("HostName").ToString();
            string domain = settings.GetProperty("DomainName").ToString();
            return string.IsNullOrEmpty(domain) ? host : host + "." + domain;
        }

        /// <summary>
        /// A feature is supported when the device has the service that carries it: a KVM
        /// redirection access point for KVM, an opt-in service for user consent.
        /// </summary>
        internal List<AMTFeatures> GetSupportedFeatures()
        {
            List<AMTFeatures> features = new List<AMTFeatures>();
            if (Exists("CIM_KVMRedirectionSAP"))
                features.Add(AMTFeatures.KVM);
            if (Exists("IPS_OptInService"))
                features.Add(AMTFeatures.UserConsent);
            return features;
        }

        private bool Exists(string className)
        {
            try
            {
                return AMTInstance.WsManConnection.NewReference(className).Enumerate(null, null).HasNext;
            }
            catch (WsmanException e)
            {
                throw new ManageabilityException("Failed to read the supported features: " + e.Message, e);
            }
        }

        public void Dispose()
        {
        }
    }
}
