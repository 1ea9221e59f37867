/*
 * Declares the system defense operations a realm offers on top of IRealm. These cover managing
 * named policies and their filters, and enabling or disabling user policies per network interface.
 * They also cover querying enabled or active policies, per-filter statistics, and capability
 * flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Intel.Manageability.InternalSPI.Realms;
using Intel.Manageability.SystemDefense;

namespace HLAPI.Implementation.InternalSPI.Realms
{
    internal interface ISystemDefenseRealm :IRealm
    {
        void ResetPolicies();
        Collection<Policy> GetAllPolicies();
        Policy GetPolicy(string policyName);
        void DeleteUnUsedFilters();
        uint CreateOrUpdatePolicy(Policy policy);
        void DeletePolicy(string policyName, bool forceDeleteAll);
        /// <summary>
        /// Deletes by uint ID, the type CreateOrUpdatePolicy returns. The other overload deletes by
        /// name and takes a forceDeleteAll flag.
        /// </summary>
        void DeletePolicy(uint policyID);
        void DeleteAllPolicies();
        NetworkInterface GetEnabledNetworkInterfaces();
        void EnableUserPolicy(string policyName, NetworkInterface interfaceToEnable, bool toDefault);
        void DisableUserPolicy(NetworkInterface interfaceToDisable, bool fromDefault);

        Policy GetEnabledPolicy(NetworkInterface networkInterface, EnablingSource source);
        /// <summary>
        /// GetEnabledPolicy takes the source as input, whereas this method reports the source
        /// through its out parameter.
        /// </summary>
        Policy GetActivePolicy(NetworkInterface networkInterface, out EnablingSource source);
        Dictionary<Filter, PolicyStatistics> GetStatistics(NetworkInterface networkInterface);
        void ResetStatistics(NetworkInterface networkInterface);
        NetworkInterfaceSystemDefenseCapabilities GetNetworkInterfaceCapabilities(NetworkInterface networkInterface);
        GeneralSystemDefenseCapabilities GetGeneralCapabilities();
        bool CanBeEnabledPolicy(Policy policy, NetworkInterface networkInterface, bool oneIsEnough);
        bool SupportsNSFlag();
        bool SupportsCWRandECNEFlag();
        bool SupportsAntiSpoffing4();
    }
}
