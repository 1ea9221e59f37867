/*
 * Manages network filter policies on a remote client through a SOAP circuit breaker service,
 * converting the library's Policy, UserFilter and statistics types to and from the service's
 * policy and filter records through EOISDConvertor. Two lazily filled caches hold the client's
 * policy list and filter list. The enumerate helpers load them on first use, create and delete
 * calls keep them in step, and ResetPolicies drops them so the next read fetches fresh lists.
 * Almost every failing service call clears both caches and is rethrown as a
 * ManageabilitySystemDefenseException with an SDFailures code. Interface-specific operations first
 * run a capability query to confirm that the wired or wireless interface is present.
 */
using System;
using System.Web.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Impl;
using Intel.Manageability.SystemDefense;
using Microsoft.Win32;

using HLAPI.General;
using HLAPI.Implementation;
using HLAPI.Implementation.InternalSPI.Realms;
using HLAPI.Implementation.CommonImpl;

namespace Intel.Manageability.EOI
{
    /// <summary>
    /// Every service call returns a raw status that is cast to PT_STATUS. Any value other than
    /// PT_STATUS_SUCCESS is raised as an exception whose message carries the status name, and the
    /// surrounding catch then wraps that exception again with the client host.
    /// </summary>
    internal class EOISystemDefenseImpl : ISystemDefenseRealm
    {
        /// <summary>
        /// Hardware IDs compared against the HardwareID of capability and hardware-policy entries.
        /// Several methods write the same values as the literals 0 and 1 instead, mapping Wired to
        /// 0 and any other interface value to 1.
        /// </summary>
        private const UInt32 WIRED = 0;
        private const UInt32 WIRELESS = 1;
        /// <summary>
        /// Handles that can appear in active statistics without being created filters.
        /// ParseStatistics describes these entries from the active policy's own settings and never
        /// calls CbFilterGet on them.
        /// </summary>
        private const UInt32 ANTI_SPOFFING_FILTER = 0xFFFFFFFA;
        private const UInt32 TX_ELSE_FILTER = 0xFFFFFFFD;
        private const UInt32 RX_ELSE_FILTER = 0xFFFFFFFC;
        /// <summary>
        /// All-ones handle that the statistics query returns when no policy is active.
        /// GetActivePolicy starts its search from it, and FindFilterHandle hands it back as the out
        /// value when no filter matches.
        /// </summary>
        private const UInt32 NO_POLICY_IS_ACTIVE = 0xFFFFFFFF;
        /// <summary>
        /// Raw CbFilterDelete return code that DeleteFilter accepts without throwing. With this
        /// code the filter's cache entry is kept, and the loop deleting a policy's filters goes on
        /// to the next handle.
        /// </summary>
        private const UInt32 FILTER_REFERENCED_STATUS = 16;
        /// <summary>
        /// SOAP proxy used by every member. It is bound to the connection settings in the
        /// constructor.
        /// </summary>
        protected CircuitBreakerInterface.CircuitBreakerService systemDefenseService;
        private string clientHost;
        private int majorVersion;
        private int minorVersion;
        /// <summary>
        /// Caches of the client's policies and filters, where null means not loaded. Only
        /// GetAllAMTPolicies and GetAllAMTFilters fill them. Create and delete calls change them in
        /// place, and ResetPolicies clears them after failures.
        /// </summary>
        private List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> _AMTPolicies;
        private List<CircuitBreakerInterface.CircuitBreakerFilterInfoType> _AMTFilters;

        /// <summary>
        /// Binds the SOAP proxy to the connection settings from the context before any call is
        /// made. The caches stay null, so the first read enumerates the client. The stored major
        /// version is what the flag and anti-spoofing support checks near the end of the public
        /// members receive.
        /// </summary>
        public EOISystemDefenseImpl(AMTInstanceManager context)
        {
            systemDefenseService = new CircuitBreakerInterface.CircuitBreakerService();
            HLAPI.General.SOAPConnection.SOAPServiceInit(systemDefenseService, context.ConnectionInfoEX);
            majorVersion = context.MajorVersion;
            minorVersion = context.MinorVersion;
            clientHost = context.WsManClient.Connection.Host;
        }

        /// <summary>
        /// Drops both caches so the next GetAllAMTPolicies or GetAllAMTFilters call enumerates the
        /// client again. The error paths call it so that, after a failure, state is read fresh from
        /// the client instead of from possibly stale lists.
        /// </summary>
        public void ResetPolicies()
        {
            _AMTPolicies = null;
            _AMTFilters = null;
        }

        #region ISystemDefenseRealm Members

        /// <summary>
        /// Uses the cached policy list but fetches each policy's filters from the client through
        /// GetFiltersList. A policy with three filter handles therefore costs three CbFilterGet
        /// calls. A client with no policies yields an empty collection.
        /// </summary>
        public Collection<Policy> GetAllPolicies()
        {
            List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> AMTPolicies =
            GetAllAMTPolicies();
            Collection<Policy> policies = new Collection<Policy>();
            foreach (CircuitBreakerInterface.CircuitBreakerPolicyInfoType AMTPolicy in AMTPolicies)
            {
                policies.Add(EOISDConvertor.FromAMTPolicyToPolicy(AMTPolicy,
                GetFiltersList(AMTPolicy.Policy.FilterCreationHandles)));
            }
            return policies;
        }

        /// <summary>
        /// GetPolicyByName throws PolicyNotFound or PolicyAppearesMoreThanOnce unless exactly one
        /// policy has the name. Those exceptions reach the caller as they are, without being
        /// rewrapped or clearing the caches.
        /// </summary>
        public Policy GetPolicy(string policyName)
        {
            CircuitBreakerInterface.CircuitBreakerPolicyInfoType Policy =
            GetPolicyByName(policyName);
            return EOISDConvertor.FromAMTPolicyToPolicy(Policy,
            GetFiltersList(Policy.Policy.FilterCreationHandles));
        }

        /// <summary>
        /// Deletes every cached filter whose handle appears in no cached policy. The filter list is
        /// copied first because DeleteFilter removes entries from _AMTFilters, and changing a List
        /// while foreach walks it throws InvalidOperationException. Example: with filters 5, 6 and
        /// 7 and one policy using 5 and 7, only 6 is deleted.
        /// </summary>
        public void DeleteUnUsedFilters()
        {
            List<CircuitBreakerInterface.CircuitBreakerFilterInfoType> AMTFilters =
                new List<CircuitBreakerInterface.CircuitBreakerFilterInfoType>(GetAllAMTFilters());
            Collection<UInt32> usedFilters = GetUsedFilters();
            foreach (CircuitBreakerInterface.CircuitBreakerFilterInfoType filter in AMTFilters)
            {
                if (!usedFilters.Contains(filter.FilterCreationHandle))
                {
                    DeleteFilter(filter.FilterCreationHandle);
                }
            }
        }

        /// <summary>
        /// Replaces a single same-named policy. The old policy is deleted first, which also tries
        /// to delete its filters. The new policy is then built with its default RX and TX actions
        /// and one handle per user filter, created on the client, appended to the cache, and its
        /// handle returned. When two or more policies share the name, it throws before anything on
        /// the client changes.
        /// </summary>
        public UInt32 CreateOrUpdatePolicy(Policy policy)
        {

            Collection<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> policies = GetAllPoliciesByName(policy.Name);
            if (policies.Count > 1)
            {
                throw new ManageabilitySystemDefenseException(
                "There are more than one policy with the name " + policy.Name,
                SDFailures.PolicyAppearesMoreThanOnce);
            }
            else if (policies.Count > 0)
            {
                // Deleting through the cached record also removes that record from _AMTPolicies
                // and deletes the old policy's filters. Any of those filters that the new policy
                // also uses are therefore either matched again or recreated in the loop below.
                DeletePolicy(policies[0].PolicyCreationHandle);
            }

            CircuitBreakerInterface.CircuitBreakerPolicyType AMTPolicy = new CircuitBreakerInterface.CircuitBreakerPolicyType();
            AMTPolicy.PolicyName = policy.Name;
            AMTPolicy.PolicyPrecedence = policy.Precedence;
            AMTPolicy.AntiSpoofingFilter = EOISDConvertor.GetAntiSpoofingFilter(policy.antiSpoofingSupport);
            // The RX and TX default filters copy their count, drop and event-on-match flags
            // directly from the policy's RxFilter and TxFilter.
            AMTPolicy.DefaultRXFilter = new CircuitBreakerInterface.CircuitBreakerDefaultFilterType();
            AMTPolicy.DefaultRXFilter.ActionCount = policy.RxFilter.DefaultCount;
            AMTPolicy.DefaultRXFilter.ActionDrop = policy.RxFilter.DefaultDrop;
            AMTPolicy.DefaultRXFilter.ActionEventOnMatch = policy.RxFilter.DefaultMatchEvent;
            AMTPolicy.DefaultTXFilter = new CircuitBreakerInterface.CircuitBreakerDefaultFilterType();
            AMTPolicy.DefaultTXFilter.ActionCount = policy.TxFilter.DefaultCount;
            AMTPolicy.DefaultTXFilter.ActionDrop = policy.TxFilter.DefaultDrop;
            AMTPolicy.DefaultTXFilter.ActionEventOnMatch = policy.TxFilter.DefaultMatchEvent;

            // One handle slot per user filter, filled in list order so that slot i belongs to
            // policy.Filters[i]. Example: if only the second of two filters already exists on the
            // client, at handle 7, the array becomes {newly created handle, 7}.
            AMTPolicy.FilterCreationHandles = new uint[policy.Filters.Count];
            // Iterate over the filters
            for (int i = 0; i < policy.Filters.Count; i++)
            {
                // Creates the filters and saves the handles
                UInt32 filterHandle;
                // If the filter already exists on the client, use it
                if (FindFilterHandle(policy.Filters[i], out filterHandle))
                {
                    AMTPolicy.FilterCreationHandles.SetValue(filterHandle, i);
                }
                else
                {
                    // CreateFilter also appends the new filter to the cache. A later identical
                    // filter in the same policy is then found by FindFilterHandle and reused
                    // instead of being created twice.
                    AMTPolicy.FilterCreationHandles.SetValue(CreateFilter(policy.Filters[i]), i);
                }
            }

            // Filter creation sits outside this try, so its failures arrive already wrapped by
            // CreateFilter. Only the policy creation step is wrapped here, with the policy name
            // attached.
            try
            {

                PT_STATUS PT_Status;
                UInt32 policyHandle;

                // Creates the policy and returns the policy handle
                PT_Status = (PT_STATUS)systemDefenseService.CbPolicyCreate(AMTPolicy, out policyHandle);

                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }


                CircuitBreakerInterface.CircuitBreakerPolicyInfoType policyInfo = new CircuitBreakerInterface.CircuitBreakerPolicyInfoType();
                policyInfo.Policy = AMTPolicy;
                policyInfo.PolicyCreationHandle = policyHandle;
                // Keeps the cache in step without enumerating again. The cached record holds the
                // same policy object that was sent to the service.
                _AMTPolicies.Add(policyInfo);

                return policyHandle;

            }
            catch (Exception ex)
            {
                // Reset the cached policies of this interface
                this.ResetPolicies();

                // Throw a new ManageabilityException
                throw new ManageabilitySystemDefenseException("Failed to create or update policy " + policy.Name + " to " + clientHost + " ," + ex.Message, SDFailures.AMTFailure, policy.Name, ex);
            }
        }

        /// <summary>
        /// With forceDeleteAll set, every policy with the name is deleted. Without it, a duplicated
        /// name is an error and nothing is deleted. The loop walks the separate result collection,
        /// which lets DeletePolicy remove entries from the cached list inside the loop without
        /// breaking the enumeration.
        /// </summary>
        public void DeletePolicy(string policyName, bool forceDeleteAll)
        {
            Collection<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> policies = GetAllPoliciesByName(policyName);
            if (policies.Count == 0)
            {
                throw new ManageabilitySystemDefenseException("Policy: " + policyName + " does not exist in " + clientHost,
                SDFailures.PolicyNotFound, policyName);
            }
            else if (policies.Count > 1 && !forceDeleteAll)
            {
                throw new ManageabilitySystemDefenseException("There are more than one policy with the name " + policyName,
                SDFailures.PolicyAppearesMoreThanOnce, policyName);
            }

            foreach (CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy in policies)
            {
                DeletePolicy(policy);
            }
        }

        /// <summary>
        /// Reads the policy from the client, not the cache, so that its filter handles are known.
        /// It then deletes through the record overload, which also deletes those filters. An error
        /// from that overload is wrapped a second time here.
        /// </summary>
        public void DeletePolicy(UInt32 policyHandle)
        {

            try
            {
                PT_STATUS PT_Status;
                CircuitBreakerInterface.CircuitBreakerPolicyType AMTPolicy;
                CircuitBreakerInterface.CircuitBreakerPolicyInfoType policyInfoType;

                // Gets the properties of the policy
                PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGet(policyHandle, out AMTPolicy);
                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
                policyInfoType = new CircuitBreakerInterface.CircuitBreakerPolicyInfoType();
                policyInfoType.Policy = AMTPolicy;
                policyInfoType.PolicyCreationHandle = policyHandle;
                DeletePolicy(policyInfoType);

            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to delete policy " + policyHandle + " from " + clientHost + " : " + ex.Message, SDFailures.AMTFailure, ex);
            }
        }

        /// <summary>
        /// Deletes every cached policy, then every filter still in the cache, and finally clears
        /// both caches so the next read enumerates again. Both lists are copied before looping
        /// because each delete removes entries from the cached list being walked.
        /// </summary>
        public void DeleteAllPolicies()
        {
            List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> policies =
                new List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType>(GetAllAMTPolicies());
            foreach (CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy in policies)
            {
                DeletePolicy(policy);
            }
            // Filters that DeletePolicy already removed are gone from the cache. This pass covers
            // filters that no policy listed, and retries those whose earlier delete returned the
            // tolerated status.
            List<CircuitBreakerInterface.CircuitBreakerFilterInfoType> filters =
                new List<CircuitBreakerInterface.CircuitBreakerFilterInfoType>(GetAllAMTFilters());
            foreach (CircuitBreakerInterface.CircuitBreakerFilterInfoType filter in filters)
            {
                DeleteFilter(filter.FilterCreationHandle);
            }
            ResetPolicies();
        }

        /// <summary>
        /// Builds a flag set from the capability entries: hardware ID 0 adds Wired, ID 1 adds
        /// Wireless, and other IDs are ignored. Example: entries with IDs 0 and 1 give Wired |
        /// Wireless, and an empty array gives 0. CheckEnabledNetworkInterface calls this before
        /// each interface-specific operation.
        /// </summary>
        public NetworkInterface GetEnabledNetworkInterfaces()
        {
            UInt32 MaxSupportedPolicies;
            UInt32 MaxSupportedFilters;
            CircuitBreakerInterface.CircuitBreakerCapabilitiesType[] systemCapabilities;
            try
            {
                PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbQueryCapabilities(out MaxSupportedPolicies,
                out MaxSupportedFilters, out systemCapabilities);
                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
                NetworkInterface retNetworkInterface = 0;
                foreach (CircuitBreakerInterface.CircuitBreakerCapabilitiesType cap in systemCapabilities)
                {
                    if (cap.HardwareID == WIRED)
                    {
                        retNetworkInterface |= NetworkInterface.Wired;
                    }
                    else if (cap.HardwareID == WIRELESS)
                    {
                        retNetworkInterface |= NetworkInterface.Wireless;
                    }
                }
                return retNetworkInterface;
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to get the capabilities from: " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
            }
        }


        /// <summary>
        /// Enables the named policy on one interface by sending a single hardware-policy entry. The
        /// name is resolved inside the try, so a missing or duplicated name surfaces as an
        /// AMTFailure wrapping the lookup error. The per-entry status array the service returns is
        /// not examined.
        /// </summary>
        public void EnableUserPolicy(string policyName, NetworkInterface interfaceToEnable, bool toDefault)
        {
            if (CheckEnabledNetworkInterface(interfaceToEnable))
            {
                try
                {
                    CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy = GetPolicyByName(policyName);
                    CircuitBreakerInterface.CircuitBreakerHardwarePolicyType[] hardwarePolicies =
                    new CircuitBreakerInterface.CircuitBreakerHardwarePolicyType[1];
                    hardwarePolicies[0] = new CircuitBreakerInterface.CircuitBreakerHardwarePolicyType();
                    // Wired maps to hardware ID 0, and any other interface value maps to 1.
                    hardwarePolicies[0].HardwareID = (NetworkInterface.Wired == interfaceToEnable ?
                    (uint)0 : (uint)1);
                    hardwarePolicies[0].PolicyCreationHandle = policy.PolicyCreationHandle;
                    CircuitBreakerInterface.CircuitBreakerHardwarePolicyType[] HPStatus;
                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyEnable(hardwarePolicies, out HPStatus);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }
                }
                catch (Exception ex)
                {
                    throw new ManageabilitySystemDefenseException("Failed to enable the policy: " + policyName + "to: " + clientHost + " , " + ex.Message,
                    SDFailures.AMTFailure, ex);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException(
                "Network interface: " + interfaceToEnable.ToString() + " does not exist in " + clientHost,
                SDFailures.NotEnabledNetworkInterface);
            }
        }

        /// <summary>
        /// Disables the policy on one interface, sending hardware ID 0 for Wired and 1 otherwise.
        /// No policy name is involved, so nothing is looked up first.
        /// </summary>
        public void DisableUserPolicy(NetworkInterface interfaceToDisable, bool fromDefault)
        {
            if (CheckEnabledNetworkInterface(interfaceToDisable))
            {
                try
                {
                    uint HWState = (NetworkInterface.Wired == interfaceToDisable ? (uint)0 : (uint)1);
                    uint returnValue = systemDefenseService.CbPolicyDisable(HWState, true);
                    PT_STATUS PT_Status = (PT_STATUS)returnValue;

                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }
                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to disable the network interface: " + interfaceToDisable.ToString() +
                    "on" + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException(
                "Network interface: " + interfaceToDisable.ToString() + " does not enable on " + clientHost,
                SDFailures.NotEnabledNetworkInterface);
            }
        }

        /// <summary>
        /// Asks which policies the given source has enabled and returns the first one on the
        /// requested interface, with its filters read from the client. Unlike the other
        /// interface-specific members, it does not check first that the interface exists. When no
        /// entry matches, the NoPolicyIsEnabled error is thrown after the try and so is not
        /// rewrapped.
        /// </summary>
        public Policy GetEnabledPolicy(NetworkInterface networkInterface, EnablingSource source)
        {
            PT_STATUS PT_Status;
            CircuitBreakerInterface.CircuitBreakerHardwarePolicyType[] hardwarePolicies;
            try
            {
                // The enabling source's enum value is narrowed to ushort for the service call.
                PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGetEnabled((ushort)source, true, out hardwarePolicies);
                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
                // Same mapping as elsewhere: Wired is 0, and anything else is 1.
                UInt32 networkInterfaceHandle = (NetworkInterface.Wired == networkInterface ? (uint)0 : (uint)1);
                foreach (CircuitBreakerInterface.CircuitBreakerHardwarePolicyType hp in hardwarePolicies)
                {
                    if (networkInterfaceHandle == hp.HardwareID)
                    {
                        CircuitBreakerInterface.CircuitBreakerPolicyType policyInfo;
                        PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGet(hp.PolicyCreationHandle, out policyInfo);
                        if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                        {
                            throw new Exception("PT_STATUS = " + PT_Status.ToString());
                        }

                        CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy = new CircuitBreakerInterface.CircuitBreakerPolicyInfoType();
                        policy.Policy = policyInfo;
                        policy.PolicyCreationHandle = hp.PolicyCreationHandle;
                        Collection<CircuitBreakerInterface.CircuitBreakerFilterInfoType> filters =
                        GetFiltersList(policyInfo.FilterCreationHandles);
                        return EOISDConvertor.FromAMTPolicyToPolicy(policy, filters);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to get the enabled policy on source" +
                source.ToString() + " from " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
            }
            throw new ManageabilitySystemDefenseException("There is no " + source.ToString() + " policy enabled on the " + clientHost + " " + networkInterface.ToString() + " interface",
            SDFailures.NoPolicyIsEnabled);
        }



        /// <summary>
        /// Finds the active policy handle for the interface, then GetSourceActivePolicy searches
        /// the enabling sources for that handle to report which one enabled it. Every failure
        /// inside, including a missing active policy, is rewrapped with the NoPolicyIsActive code.
        /// </summary>
        public Policy GetActivePolicy(NetworkInterface networkInterface,
        out EnablingSource source)
        {
            if (CheckEnabledNetworkInterface(networkInterface))
            {
                try
                {
                    CircuitBreakerInterface.CircuitBreakerHardwarePolicyType[] activePhardwarePolicies;
                    // Here the call passes source 0 and false. The per-source lookups in
                    // GetEnabledPolicy and GetSourceActivePolicy pass a specific source and true.
                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGetEnabled(0, false, out activePhardwarePolicies);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }

                    // An empty result is turned into an exception so the catch below reports it as
                    // NoPolicyIsActive.
                    if (activePhardwarePolicies.Length == 0)
                    {
                        throw new Exception("Active policy does not exists.");
                    }

                    // Gets the current active policy handle
                    UInt32 activePolicyHandle = NO_POLICY_IS_ACTIVE;
                    // If no entry belongs to the requested interface, the handle stays at the
                    // all-ones value. GetSourceActivePolicy then throws NoPolicyIsActive when no
                    // enabled entry carries that handle.
                    foreach (CircuitBreakerInterface.CircuitBreakerHardwarePolicyType activepolicy in activePhardwarePolicies)
                    {
                        // && binds tighter than ||, so this reads as (wired entry and Wired
                        // requested) or (wireless entry and Wireless requested).
                        if (activepolicy.HardwareID == WIRED &&
                          networkInterface == NetworkInterface.Wired ||
                          activepolicy.HardwareID == WIRELESS &&
                          networkInterface == NetworkInterface.Wireless)
                        {
                            activePolicyHandle = activepolicy.PolicyCreationHandle;
                            break;
                        }
                    }

                    return GetSourceActivePolicy(activePolicyHandle, networkInterface, out source);

                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to get the active policy from: " + clientHost + " , " + ex.Message, SDFailures.NoPolicyIsActive, ex);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException("Network interface: " + networkInterface.ToString() + " does not enable on " + clientHost, SDFailures.NotEnabledNetworkInterface);
            }
        }



        /// <summary>
        /// Returns per-filter counters for the interface's active policy, keyed by the library
        /// Filter built from each statistics entry. The statistics call passes false here, while
        /// ResetStatistics makes the same call with true. An interface with no active policy is an
        /// error, rewrapped with the NoPolicyIsActive code.
        /// </summary>
        public Dictionary<Filter, PolicyStatistics> GetStatistics(NetworkInterface networkInterface)
        {
            if (CheckEnabledNetworkInterface(networkInterface))
            {
                UInt32 networkInterfaceHandle = (NetworkInterface.Wired == networkInterface ? (uint)0 : (uint)1);
                try
                {

                    UInt32 activePolicyHandle;
                    UInt32 activationTime;
                    UInt32 lastResetTime;
                    CircuitBreakerInterface.CircuitBreakerFilterStatisticsType[] filtersStatistics;

                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGetActiveStatistics(networkInterfaceHandle, false, out activePolicyHandle,
                      out activationTime, out lastResetTime, out filtersStatistics);

                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }

                    // The service can report success with the all-ones handle, so this check is
                    // needed in addition to the status check.
                    if (activePolicyHandle == NO_POLICY_IS_ACTIVE)
                    {
                        throw new Exception("Active policy does not exists. " + clientHost);
                    }

                    return ParseStatistics(activePolicyHandle, activationTime, lastResetTime,
                    filtersStatistics);
                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to get the statistics of network interface: " + networkInterface.ToString()
                    + ",on Intel AMT " + clientHost + ", " + ex.Message, SDFailures.NoPolicyIsActive, ex);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException(
                "Network interface: " + networkInterface.ToString() + " does not enable on " + clientHost,
                SDFailures.NotEnabledNetworkInterface);
            }
        }

        /// <summary>
        /// Makes the same active-statistics call as GetStatistics but passes true. Only the status
        /// is checked; the returned handle, times and counters are discarded.
        /// </summary>
        public void ResetStatistics(NetworkInterface networkInterface)
        {
            if (CheckEnabledNetworkInterface(networkInterface))
            {
                UInt32 networkInterfaceHandle = (NetworkInterface.Wired == networkInterface ? (uint)0 : (uint)1);
                try
                {
                    UInt32 activePolicyHandle;
                    UInt32 activationTime;
                    UInt32 lastResetTime;
                    CircuitBreakerInterface.CircuitBreakerFilterStatisticsType[] filtersStatistics;
                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGetActiveStatistics(networkInterfaceHandle, true, out activePolicyHandle,
                      out activationTime, out lastResetTime, out filtersStatistics);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }
                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to reset the statistics of network interface: " + networkInterface.ToString()
                      + " on " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException("Network interface: " + networkInterface.ToString() + " does not enable on " + clientHost,
                SDFailures.NotEnabledNetworkInterface);
            }

        }

        /// <summary>
        /// Copies the IPv4 and IPv6 filter and counter limits from the first capability entry whose
        /// hardware ID matches the interface. If no entry matches, the newly constructed object is
        /// returned holding its type's defaults.
        /// </summary>
        public NetworkInterfaceSystemDefenseCapabilities GetNetworkInterfaceCapabilities(NetworkInterface networkInterface)
        {
            if (CheckEnabledNetworkInterface(networkInterface))
            {
                try
                {
                    UInt32 MaxSupportedPolicies;
                    UInt32 MaxSupportedFilters;
                    CircuitBreakerInterface.CircuitBreakerCapabilitiesType[] systemCapabilities;
                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbQueryCapabilities(out MaxSupportedPolicies,
                    out MaxSupportedFilters, out systemCapabilities);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }
                    NetworkInterfaceSystemDefenseCapabilities returnCapabilities = new NetworkInterfaceSystemDefenseCapabilities();
                    foreach (CircuitBreakerInterface.CircuitBreakerCapabilitiesType cap in systemCapabilities)
                    {
                        if ((cap.HardwareID == WIRED && networkInterface == NetworkInterface.Wired) ||
                          (cap.HardwareID == WIRELESS && networkInterface == NetworkInterface.Wireless))
                        {
                            returnCapabilities.IPv4MaxTxFilters = cap.IPv4_MaxTxFilters;
                            returnCapabilities.IPv4MaxTxCounters = cap.IPv4_MaxTxCounters;
                            returnCapabilities.IPv4MaxRxFilters = cap.IPv4_MaxRxFilters;
                            returnCapabilities.IPv4MaxRxCounters = cap.IPv4_MaxRxCounters;
                            returnCapabilities.IPv4AntiSpoofingCapable = cap.IPv4_AntiSpoofingCapable;
                            returnCapabilities.IPv6MaxTxFilters = cap.IPv6_MaxTxFilters;
                            returnCapabilities.IPv6MaxTxCounters = cap.IPv6_MaxTxCounters;
                            returnCapabilities.IPv6MaxRxFilters = cap.IPv6_MaxRxFilters;
                            returnCapabilities.IPv6MaxRxCounters = cap.IPv6_MaxRxCounters;
                            returnCapabilities.IPv6AntiSpoofingCapable = cap.IPv6_AntiSpoofingCapable;
                            returnCapabilities.IPv6ToIPv4Ratio = cap.IPv6_To_IPv4_Ratio;

                            break;
                        }

                    }
                    return returnCapabilities;

                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to get the capabilities from: " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException("Network interface: " + networkInterface.ToString() + " does not enable on " + clientHost,
                SDFailures.NotEnabledNetworkInterface);
            }
        }

        /// <summary>
        /// Returns only the two device-wide maxima from the capability query and ignores the
        /// per-interface entries. It needs no interface check.
        /// </summary>
        public GeneralSystemDefenseCapabilities GetGeneralCapabilities()
        {
            try
            {
                UInt32 MaxSupportedPolicies;
                UInt32 MaxSupportedFilters;
                CircuitBreakerInterface.CircuitBreakerCapabilitiesType[] systemCapabilities;
                PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbQueryCapabilities(out MaxSupportedPolicies,
                out MaxSupportedFilters, out systemCapabilities);
                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
                return new GeneralSystemDefenseCapabilities()
                {
                    MaxSupportedPolicies = MaxSupportedPolicies,
                    MaxSupportedFilters = MaxSupportedFilters
                };
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to get the capabilities from: " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
            }
        }

        /// <summary>
        /// Delegates to the shared implementation, passing this realm along with the caller's
        /// arguments.
        /// </summary>
        public bool CanBeEnabledPolicy(Policy policy, NetworkInterface networkInterface, bool oneInterface)
        {
            return SystemDefenseCommonImpl.CanBeEnabledPolicy(this, policy, networkInterface, oneInterface);
        }

        public bool SupportsNSFlag()
        {
            return SystemDefenseCommonImpl.SupportsNSFlag();
        }

        /// <summary>
        /// The CWR/ECNE and anti-spoofing checks receive the major version stored by the
        /// constructor and no other connection detail.
        /// </summary>
        public bool SupportsCWRandECNEFlag()
        {
            return SystemDefenseCommonImpl.SupportsCWRandECNEFlag(majorVersion);
        }

        public bool SupportsAntiSpoffing4()
        {
            return SystemDefenseCommonImpl.SupportsAntiSpoffing4(majorVersion);
        }

        #endregion

        /// <summary>
        /// The conversion runs outside the try, so a conversion error escapes without clearing the
        /// caches. A successful create appends the filter to _AMTFilters, which lets
        /// FindFilterHandle reuse it later in the same cache lifetime.
        /// </summary>
        private UInt32 CreateFilter(UserFilter filter)
        {
            // Converts UserFilter to CircuitBreakerFilterType
            CircuitBreakerInterface.CircuitBreakerFilterType AMTFilter = EOISDConvertor.FromUserFilterToAMTFilter(filter);

            try
            {
                PT_STATUS PT_Status;
                UInt32 filterHandle;

                // Creates the filter and returns the  handle
                PT_Status = (PT_STATUS)systemDefenseService.CbFilterCreate(AMTFilter, out filterHandle);

                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }


                CircuitBreakerInterface.CircuitBreakerFilterInfoType filterInfo = new CircuitBreakerInterface.CircuitBreakerFilterInfoType();
                filterInfo.Filter = AMTFilter;
                filterInfo.FilterCreationHandle = filterHandle;
                _AMTFilters.Add(filterInfo);
                return filterHandle;

            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to create filter to: " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
            }
        }

        /// <summary>
        /// On success, removes the matching cache entry if the cache is loaded. The tolerated
        /// status leaves both the filter and its cache entry in place without throwing. Any other
        /// status clears the caches and throws.
        /// </summary>
        private void DeleteFilter(UInt32 filterHandel)
        {
            try
            {
                uint returnValue = systemDefenseService.CbFilterDelete(filterHandel);
                PT_STATUS PT_Status = (PT_STATUS)returnValue;
                if (PT_Status == PT_STATUS.PT_STATUS_SUCCESS)
                {
                    if (_AMTFilters != null)
                    {
                        _AMTFilters.Remove(_AMTFilters.Find(delegate(CircuitBreakerInterface.CircuitBreakerFilterInfoType filterItem)
                         {
                             return filterItem.FilterCreationHandle == filterHandel;
                         }));
                    }
                }
                else if (returnValue != FILTER_REFERENCED_STATUS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to delete filter from " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
            }
        }

        /// <summary>
        /// Loads the policy list once per cache lifetime. Later calls return the same List object,
        /// which is why callers that delete while iterating copy it first. A failed enumeration
        /// clears both caches and throws.
        /// </summary>
        private List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> GetAllAMTPolicies()
        {
            if (_AMTPolicies == null)
            {
                try
                {
                    PT_STATUS PT_Status;
                    CircuitBreakerInterface.CircuitBreakerPolicyInfoType[] AMTPolicies;
                    PT_Status = (PT_STATUS)systemDefenseService.CbPolicyEnumerate(out AMTPolicies);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }
                    _AMTPolicies = new List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType>();
                    // The array is copied into a List so that create and delete calls can add and
                    // remove entries in place.
                    foreach (CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy in AMTPolicies)
                    {
                        _AMTPolicies.Add(policy);
                    }
                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to enumerate the policies from: " + clientHost + " , " + ex.Message,
                    SDFailures.AMTFailure, ex);
                }
            }
            return _AMTPolicies;
        }

        /// <summary>
        /// Same lazy pattern as GetAllAMTPolicies, but for filters. The returned List is the live
        /// cache that CreateFilter and DeleteFilter modify.
        /// </summary>
        private List<CircuitBreakerInterface.CircuitBreakerFilterInfoType> GetAllAMTFilters()
        {
            if (_AMTFilters == null)
            {
                try
                {
                    PT_STATUS PT_Status;
                    CircuitBreakerInterface.CircuitBreakerFilterInfoType[] AMTFilters;
                    PT_Status = (PT_STATUS)systemDefenseService.CbFilterEnumerate(out AMTFilters);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }
                    _AMTFilters = new List<CircuitBreakerInterface.CircuitBreakerFilterInfoType>();
                    foreach (CircuitBreakerInterface.CircuitBreakerFilterInfoType filter in AMTFilters)
                    {
                        _AMTFilters.Add(filter);
                    }
                }
                catch (Exception ex)
                {
                    this.ResetPolicies();
                    throw new ManageabilitySystemDefenseException("Failed to get filters list from: " + clientHost + " , " + ex.Message, SDFailures.AMTFailure, ex);
                }
            }
            return _AMTFilters;
        }

        /// <summary>
        /// Fetches each handle's filter from the client rather than from the cache, keeping the
        /// order of the handles. A null array gives an empty collection. A failed fetch throws
        /// directly without clearing the caches. The initial AMTFilter object is replaced by each
        /// out argument.
        /// </summary>
        private Collection<CircuitBreakerInterface.CircuitBreakerFilterInfoType> GetFiltersList(UInt32[] handels)
        {
            Collection<CircuitBreakerInterface.CircuitBreakerFilterInfoType> filters = new Collection<CircuitBreakerInterface.CircuitBreakerFilterInfoType>();
            CircuitBreakerInterface.CircuitBreakerFilterType AMTFilter = new CircuitBreakerInterface.CircuitBreakerFilterType();
            if (handels != null)
            {
                foreach (UInt32 id in handels)
                {
                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbFilterGet(id, out AMTFilter);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new ManageabilitySystemDefenseException("Failed to get filter " + id + " from " + clientHost + " , PT_STATUS = " + PT_Status.ToString(), SDFailures.AMTFailure);
                    }
                    CircuitBreakerInterface.CircuitBreakerFilterInfoType filter = new CircuitBreakerInterface.CircuitBreakerFilterInfoType();
                    filter.Filter = AMTFilter;
                    filter.FilterCreationHandle = id;
                    filters.Add(filter);
                }
            }
            return filters;
        }

        /// <summary>
        /// Scans the cached list with String.Compare, which is culture-aware and case-sensitive. It
        /// returns every match so that callers can tell zero, one and several apart.
        /// </summary>
        private Collection<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> GetAllPoliciesByName(string PolicyName)
        {
            List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> policies = GetAllAMTPolicies();
            Collection<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> returnPolicies = new Collection<CircuitBreakerInterface.CircuitBreakerPolicyInfoType>();
            foreach (CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy in policies)
            {
                if (String.Compare(policy.Policy.PolicyName, PolicyName) == 0)
                {
                    returnPolicies.Add(policy);
                }
            }
            return returnPolicies;
        }

        /// <summary>
        /// Converts each cached filter to a UserFilter and compares it with the requested one using
        /// UserFilter's == operator. The first match supplies its InstanceID as the handle. With no
        /// match, the out value is the all-ones constant and the method returns false.
        /// </summary>
        private bool FindFilterHandle(UserFilter filter, out UInt32 filterHandle)
        {
            List<CircuitBreakerInterface.CircuitBreakerFilterInfoType> AMTFilters = GetAllAMTFilters();
            foreach (CircuitBreakerInterface.CircuitBreakerFilterInfoType AMTFilter in AMTFilters)
            {
                UserFilter filterOnClient = EOISDConvertor.FromAMTFilterToUserFilter(AMTFilter);
                if (filterOnClient == filter)
                {
                    filterHandle = filterOnClient.InstanceID;
                    return true;
                }
            }
            filterHandle = NO_POLICY_IS_ACTIVE;
            return false;
        }

        /// <summary>
        /// Deletes the policy on the client, removes its cache entry, then deletes each filter it
        /// listed. Because the policy is removed first, a failing filter delete throws after the
        /// policy is already gone. Filters whose delete returns the tolerated status remain on the
        /// client and in the cache.
        /// </summary>
        private void DeletePolicy(CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy)
        {
            try
            {
                PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyDelete(policy.PolicyCreationHandle);
                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
                if (_AMTPolicies != null)
                {
                    _AMTPolicies.Remove(_AMTPolicies.Find(delegate(CircuitBreakerInterface.CircuitBreakerPolicyInfoType ptr)
                    {
                        return ptr.PolicyCreationHandle == policy.PolicyCreationHandle;
                    }));
                }

                if (policy.Policy.FilterCreationHandles != null)
                {
                    foreach (UInt32 fcHandel in policy.Policy.FilterCreationHandles)
                    {
                        DeleteFilter(fcHandel);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to delete policy " + policy.PolicyCreationHandle + " from " + clientHost + " : " + ex.Message, SDFailures.AMTFailure, ex);
            }

        }

        /// <summary>
        /// Gathers every filter handle from every cached policy. A handle shared by two policies
        /// appears twice, which does not affect the Contains checks that use this collection.
        /// Policies with a null handle array add nothing.
        /// </summary>
        private Collection<UInt32> GetUsedFilters()
        {
            List<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> policies =
            GetAllAMTPolicies();
            Collection<UInt32> usedFilters = new Collection<UInt32>();
            foreach (CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy in policies)
            {
                if (policy.Policy.FilterCreationHandles == null)
                {
                    continue;
                }
                foreach (UInt32 filter in policy.Policy.FilterCreationHandles)
                {
                    usedFilters.Add(filter);
                }
            }
            return usedFilters;
        }

        /// <summary>
        /// Requires exactly one match. Zero matches throw PolicyNotFound and two or more throw
        /// PolicyAppearesMoreThanOnce, both carrying the name.
        /// </summary>
        private CircuitBreakerInterface.CircuitBreakerPolicyInfoType GetPolicyByName(string PolicyName)
        {
            Collection<CircuitBreakerInterface.CircuitBreakerPolicyInfoType> AMTPolicies =
            GetAllPoliciesByName(PolicyName);
            if (AMTPolicies.Count == 0)
            {
                throw new ManageabilitySystemDefenseException("Policy named " + PolicyName + " does not exist in " + clientHost,
                SDFailures.PolicyNotFound, PolicyName);
            }
            else if (AMTPolicies.Count > 1)
            {
                throw new ManageabilitySystemDefenseException("There are more than one policy with the name " + PolicyName,
                SDFailures.PolicyAppearesMoreThanOnce, PolicyName);
            }
            return AMTPolicies[0];
        }

        /// <summary>
        /// Reserved is rejected with NotSupported before any call and outside the try, so that
        /// exception is not rewrapped. Otherwise the result is a bitwise test against a fresh
        /// enabled-interface query. Example: when only Wired is present and Wireless is requested,
        /// the AND gives 0 and the method returns false, after which callers throw
        /// NotEnabledNetworkInterface.
        /// </summary>
        private bool CheckEnabledNetworkInterface(NetworkInterface networkInterface)
        {
            if (networkInterface == NetworkInterface.Reserved)
            {
                throw new ManageabilitySystemDefenseException("NetworkInterface.Reserved is not supported", SDFailures.NotSupported);
            }
            try
            {
                NetworkInterface enabled = this.GetEnabledNetworkInterfaces();
                if ((enabled & networkInterface) != 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to get the interface " + networkInterface.ToString() + " from " + clientHost + " : " + ex.Message, SDFailures.AMTFailure, ex);
            }
            return false;
        }

        /// <summary>
        /// Reads the active policy once, then builds one dictionary entry per statistics record.
        /// The special handles are described from that policy, and every other handle is fetched
        /// with CbFilterGet and converted. Every entry shares the same activation and reset times.
        /// Dictionary.Add throws on a repeated key, and that error is wrapped like any other.
        /// </summary>
        private Dictionary<Filter, PolicyStatistics> ParseStatistics(UInt32 policyHandle, UInt32 activationTime,
        UInt32 lastResetTime, CircuitBreakerInterface.CircuitBreakerFilterStatisticsType[] filtersStatistics)
        {
            Dictionary<Filter, PolicyStatistics> statistics = new Dictionary<Filter, PolicyStatistics>();
            try
            {
                CircuitBreakerInterface.CircuitBreakerPolicyType AMTPolicy = new CircuitBreakerInterface.CircuitBreakerPolicyType();
                PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGet(policyHandle, out AMTPolicy);
                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                }
                foreach (CircuitBreakerInterface.CircuitBreakerFilterStatisticsType filterStat in filtersStatistics)
                {
                    Filter filter;
                    // These three handles have no created filter to fetch, so the convertor
                    // describes them from the policy's own anti-spoofing and default settings.
                    if ((filterStat.FilterCreationHandle == ANTI_SPOFFING_FILTER) || (filterStat.FilterCreationHandle == TX_ELSE_FILTER) || (filterStat.FilterCreationHandle == RX_ELSE_FILTER))
                    {
                        filter = EOISDConvertor.FromAMTSystemFilterToFilter(AMTPolicy, filterStat.FilterCreationHandle);
                    }
                    else
                    {
                        CircuitBreakerInterface.CircuitBreakerFilterType filterData;
                        PT_Status = (PT_STATUS)systemDefenseService.CbFilterGet(filterStat.FilterCreationHandle, out filterData);
                        if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                        {
                            throw new Exception("PT_STATUS = " + PT_Status.ToString());
                        }
                        filter = EOISDConvertor.FromAMTFilterToUserFilter(new CircuitBreakerInterface.CircuitBreakerFilterInfoType{ Filter = filterData, FilterCreationHandle = filterStat.FilterCreationHandle });
                    }
                    PolicyStatistics stat = new PolicyStatistics();
                    stat.ReadCount = filterStat.ReadCount;
                    stat.FilterMatched = filterStat.FilterMatched;
                    // The times arrive as seconds since 1970-01-01 00:00:00. For example, 3600
                    // becomes 1970-01-01 01:00:00. The resulting DateTime has Unspecified kind,
                    // not Utc.
                    DateTime sinceEpoch = new DateTime(1970, 1, 1, 0, 0, 0);
                    stat.ActivationTime = sinceEpoch.AddSeconds(activationTime);
                    DateTime resetEpoch = new DateTime(1970, 1, 1, 0, 0, 0);
                    stat.LastResetTime = resetEpoch.AddSeconds(lastResetTime);
                    statistics.Add(filter, stat);
                }
                return statistics;
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to get the statistics for " + clientHost + " : " + ex.Message, SDFailures.AMTFailure, ex);
            }
        }

        /// <summary>
        /// Tries each source in the listed order and asks which policies it has enabled. The first
        /// source with an entry on the requested interface that carries the active handle is
        /// reported through the out parameter, and that policy is returned with its filters. If
        /// none matches, NoPolicyIsActive is thrown after the try, so this method does not rewrap
        /// it, though GetActivePolicy does.
        /// </summary>
        private Policy GetSourceActivePolicy(UInt32 activePolicyHandle, NetworkInterface networkInterface,
        out EnablingSource activePolicySource)
        {
            // The order decides which source is reported when the same handle is enabled by more
            // than one source.
            List<EnablingSource> sources = new List<EnablingSource>()
          { EnablingSource.SystemDefense, EnablingSource.AgentPresence,EnablingSource.EnvironmentDetection, EnablingSource.Heuristic};
            try
            {
                foreach (EnablingSource source in sources)
                {
                    // The enum value is cast to uint, narrowed to ushort for the call, and cast
                    // back to EnablingSource for the out value.
                    uint currSource = (uint)source;
                    CircuitBreakerInterface.CircuitBreakerHardwarePolicyType[] hardwarePolicies;
                    PT_STATUS PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGetEnabled((ushort)currSource, true, out hardwarePolicies);
                    if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new Exception("PT_STATUS = " + PT_Status.ToString());
                    }

                    foreach (CircuitBreakerInterface.CircuitBreakerHardwarePolicyType hp in hardwarePolicies)
                    {
                        if ((hp.HardwareID == WIRED && networkInterface == NetworkInterface.Wired) ||
                                 (hp.HardwareID == WIRELESS && networkInterface == NetworkInterface.Wireless))
                        {
                            if (hp.PolicyCreationHandle == activePolicyHandle)
                            {
                                CircuitBreakerInterface.CircuitBreakerPolicyType policyInfo = new CircuitBreakerInterface.CircuitBreakerPolicyType();
                                PT_Status = (PT_STATUS)systemDefenseService.CbPolicyGet(activePolicyHandle, out policyInfo);
                                if (PT_Status != PT_STATUS.PT_STATUS_SUCCESS)
                                {
                                    throw new Exception("PT_STATUS = " + PT_Status.ToString());
                                }

                                CircuitBreakerInterface.CircuitBreakerPolicyInfoType policy = new CircuitBreakerInterface.CircuitBreakerPolicyInfoType();
                                policy.Policy = policyInfo;
                                policy.PolicyCreationHandle = activePolicyHandle;
                                activePolicySource = (EnablingSource)currSource;
                                return EOISDConvertor.FromAMTPolicyToPolicy(policy, GetFiltersList(policyInfo.FilterCreationHandles));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.ResetPolicies();
                throw new ManageabilitySystemDefenseException("Failed to get the active policy from: " + clientHost + " , " + ex.Message,
                SDFailures.AMTFailure, ex);
            }
            throw new ManageabilitySystemDefenseException("There is no policy active on the " + clientHost + " " + networkInterface.ToString() + " interface",
            SDFailures.NoPolicyIsActive);
        }


    }
}
