/*
 * Implements the internal system defense interface for AMT instances reached over WS-Management,
 * and every member only throws. The constructor keeps the instance's major and minor version as
 * text. Each method raises the exception that NotSupported builds from that text, from policy and
 * filter changes to statistics, capability queries and interface checks. None of these calls
 * reaches the firmware, so callers get ManageabilityFeatureNotSupportedException whatever the
 * arguments.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using System.Collections.ObjectModel;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// System defense over WS-Management. This library has no client for the firmware's network filter and policy classes, so every operation reports the feature as not supported.
    /// </summary>
    internal class SystemDefenseWSMAN : ISystemDefenseInternal
    {
        /// <summary>
        /// Version text used only in the exception message.
        /// </summary>
        private readonly string version;

        /// <summary>
        /// Only the version is read from the instance; the instance itself is not stored.
        /// </summary>
        public SystemDefenseWSMAN(AMTInstanceManager amtInstance)
        {
            // Joins the parts with a dot, so major 5 and minor 1 give "5.1".
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
        }

        public void ResetPolicies() { throw NotSupported(); }
        public Collection<Policy> GetAllPolicies() { throw NotSupported(); }
        public Policy GetPolicy(string policyName) { throw NotSupported(); }
        public void DeleteUnUsedFilters() { throw NotSupported(); }
        public uint CreateOrUpdatePolicy(Policy policy) { throw NotSupported(); }
        public void DeletePolicy(string policyName, bool forceDeleteAll) { throw NotSupported(); }
        public void DeletePolicy(uint policyID) { throw NotSupported(); }
        public void DeleteAllPolicies() { throw NotSupported(); }
        public NetworkInterface GetEnabledNetworkInterfaces() { throw NotSupported(); }
        public void EnableUserPolicy(string policyName, NetworkInterface interfaceToEnable, bool toDefault) { throw NotSupported(); }
        public void DisableUserPolicy(NetworkInterface interfaceToDisable, bool fromDefault) { throw NotSupported(); }
        public Policy GetEnabledPolicy(NetworkInterface networkInterface, EnablingSource source) { throw NotSupported(); }
        public Policy GetActivePolicy(NetworkInterface networkInterface, out EnablingSource source) { throw NotSupported(); }
        public Dictionary<Filter, PolicyStatistics> GetStatistics(NetworkInterface networkInterface) { throw NotSupported(); }
        public void ResetStatistics(NetworkInterface networkInterface) { throw NotSupported(); }
        public NetworkInterfaceSystemDefenseCapabilities GetNetworkInterfaceCapabilities(NetworkInterface networkInterface) { throw NotSupported(); }
        public GeneralSystemDefenseCapabilities GetGeneralCapabilities() { throw NotSupported(); }
        /// <summary>
        /// Rejects every interface, wired included, while SystemDefenseEOI accepts the wired one.
        /// </summary>
        public void CheckNetworkInterface(NetworkInterface networkInterface) { throw NotSupported(); }
        public bool CanBeEnabledPolicy(Policy policy, NetworkInterface networkInterface, bool oneIsEnough) { throw NotSupported(); }
        public bool SupportsNSFlag() { throw NotSupported(); }
        public bool SupportsCWRandECNEFlag() { throw NotSupported(); }
        public bool SupportsAntiSpoffing4() { throw NotSupported(); }

        /// <summary>
        /// Builds a fresh exception on each call and leaves the throwing to the caller, so its
        /// stack trace starts at the calling member.
        /// </summary>
        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("System defense over WS-Management is not supported by this library for Intel AMT " + version + ".");
        }
    }
}
