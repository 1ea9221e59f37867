using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// Internal back end of the policy store. Policies it returns are live references, not copies.
    /// </summary>
    internal interface ISystemDefenseInternal
    {
        #region Members

        /// <summary>
        /// Resets the policies.
        /// </summary>
        void ResetPolicies();

        /// <summary>
        /// Gets all policies.
        /// </summary>
        /// <returns>Collection of all the Policies</returns>
        Collection<Policy> GetAllPolicies();

        /// <summary>
        /// Gets a reference to the policy by the given policy name.
        /// </summary>
        /// <param name="policyName">Name of the policy.</param>
        /// <returns>Reference to the Policy object(not a copy!).</returns>
        Policy GetPolicy(string policyName);

        /// <summary>
        /// Deletes the un used filters.
        /// </summary>
        void DeleteUnUsedFilters();

        /// <summary>
        /// Creates the or update policy and returns the policy handle.
        /// </summary>
        /// <param name="policy">The policy.</param>
        /// <returns>The policy id from firmware</returns>
        /// <exception cref="ArgumentException">if the policy is not having unique name of selected policy exceptions.</exception>
        uint CreateOrUpdatePolicy(Policy policy);

        /// <summary>
        /// We delete a policy even if it is enabled with force delete.
        /// </summary>
        /// <param name="policyName">Name of the policy.</param>
        void DeletePolicy(string policyName, bool forceDeleteAll);

        /// <summary>
        /// Deletes by firmware policy ID, which is not permanent.
        /// </summary>
        void DeletePolicy(uint policyID);

        /// <summary>
        /// Deletes all.
        /// </summary>
        void DeleteAllPolicies();

        /// <summary>
        /// Gets a list of the network interfaces that the system defense has policies on.
        /// </summary>
        NetworkInterface GetEnabledNetworkInterfaces();

        /// <summary>
        /// Enables the user policy.
        /// </summary>
        /// <param name="policyName">Name of the policy, must be unique.</param>
        /// <param name="interfaceToEnable">The interface to enable.</param>
        /// <param name="toDefault">Is this policy is used as the default policy on this interface.</param>
        void EnableUserPolicy(string policyName, NetworkInterface interfaceToEnable, bool toDefault);

        /// <summary>
        /// Disables the user policy.
        /// </summary>
        /// <param name="interfaceToDisable">The interface to disable.</param>
        /// <param name="fromDefault">Is this policy is used as the default policy on this interface.</param>
        void DisableUserPolicy(NetworkInterface interfaceToDisable, bool fromDefault);

        /// <summary>
        /// Gets the enabled policy.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <returns>a reference to the policy object of the policy that is enabled</returns>
        Policy GetEnabledPolicy(NetworkInterface networkInterface, EnablingSource source);

        /// <summary>
        /// Gets the active policy.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <returns>The current active policy (a reference not a copy)</returns>
        Policy GetActivePolicy(NetworkInterface networkInterface, out EnablingSource source);

        /// <summary>
        /// Gets the statistics.
        /// </summary>
        /// <param name="networkInterface">The network interface to return the statistics of.</param>
        /// <returns>A dictionary of policies and statistics for current session.</returns>
        /// <remarks>The filters that do not have statistics are not returned.</remarks>
        Dictionary<Filter, PolicyStatistics> GetStatistics(NetworkInterface networkInterface);

        /// <summary>
        /// Resets the statistics.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        void ResetStatistics(NetworkInterface networkInterface);

        /// <summary>
        /// Gets the network interface capabilities.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <returns>Unmutable object the contains capabilities that depend on the interface.</returns>
        NetworkInterfaceSystemDefenseCapabilities GetNetworkInterfaceCapabilities(NetworkInterface networkInterface);

        /// <summary>
        /// Gets the general capabilities.
        /// </summary>
        /// <returns>Unmutable object the contains capabilities that are independent on the interface.</returns>
        GeneralSystemDefenseCapabilities GetGeneralCapabilities();

        /// <summary>
        /// Checks the network interface.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <exception cref="ArgumentException">will throw an exception if the interface
        /// is not one of the legal ones such as wired,wireless or external.</exception>
        void CheckNetworkInterface(NetworkInterface networkInterface);

        /// <summary>
        /// Create jump entries from the policy and assert if we can enable this policy on the 
        /// given input (if one is enough or we need all interfaces).
        /// </summary>
        /// <param name="policy">The policy.</param>
        /// <param name="networkInterface">The network interface.</param>
        /// <param name="oneIsEnough">if set to <c>true</c> [one is enough].</param>
        /// <returns> <c>true</c> if we can enable the policy on that interface; otherwise, <c>false</c>.</returns>
        bool CanBeEnabledPolicy(Policy policy, NetworkInterface networkInterface, bool oneIsEnough);

        /// <summary>
        /// Determines wether the current AMT supports NS flag filtering or not.
        /// </summary>
        /// <returns><c>true</c> if AMT supports NS otherwise, <c>false</c>.</returns>
        bool SupportsNSFlag();

        /// <summary>
        /// Determines wether the current Amt supports CWR and ECNE flags filtering or not.
        /// </summary>
        /// <returns><c>true</c> if the flags are supported, otherwise <c>false</c>.</returns>
        bool SupportsCWRandECNEFlag();

        /// <summary>
        /// Determines wether this Amt supports Anti Spoofing Level 4 (Count).
        /// </summary>
        /// <returns><c>true</c> if it is supported, otherwise <c>false</c>.</returns>
        bool SupportsAntiSpoffing4();
        #endregion
    }
}
