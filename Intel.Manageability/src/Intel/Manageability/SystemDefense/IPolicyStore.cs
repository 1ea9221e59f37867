using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// A Policy Store interface 
    /// </summary>
    [Guid("36C68C89-EB13-44b1-816A-91303A15547C"), ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPolicyStore
    {
        #region Policies

        /// <summary>
        /// Create or modify an existing policy. 
        /// </summary>
        /// <param name="policies">A policy object to store.</param>
        void CreateOrUpdatePolicies(Collection<Policy> policies);

        /// <summary>
        /// Deletes a policy with given <paramref name="policyName"/>.
        /// Forced delete deletes also enabled or 
        /// active policies. Deleting an active policy means, that the policy
        /// stops filtering.
        /// </summary>
        /// <param name="policyName">Name of the policy to delete.</param>
        /// <param name="forceDeleteAll">if true deleting policy that is enabled or active. If policy was active this means
        /// that the Anti StormPackets or SystemDefense stops filtering.</param>
        void DeletePolicy(string policyName, bool forceDeleteAll);

        /// <summary>
        /// Deletes a policy with given <paramref name="policyName"/>.
        /// Forced delete deletes also enabled or 
        /// active policies. Deleting an active policy means, that the policy
        /// stops filtering.
        /// </summary>
        /// <param name="policyName">Name of the policy to delete.</param>
        void DeletePolicy(string policyName);

        /// <summary>
        /// Deletes by the firmware policy ID, which can change when a policy is modified, so do not
        /// cache it across updates.
        /// </summary>
        void DeletePolicy(uint policyID);
        /// <summary>
        /// Gets all the policies currently stored at persistant memory.
        /// </summary>
        /// <returns>A list of policies.</returns>
        Collection<Policy> GetAllPolicies();

        /// <summary>
        /// Deletes all the policies.
        /// </summary>
        void DeleteAllPolicies();

        #endregion

        #region Enable Policies

        /// <summary>
        /// Enables the given policy on the given interface. 
        /// If there was an policy enabled (by user, default or AgentPresence) on the given interface it will be disabled. 
        /// If there are more then one interface that are enabled for the same policy (O'Hare card and Wired) then the Native Stack HIntMgr library
        /// should be used.
        /// </summary>
        /// <param name="policyName">User defined policy name.</param>
        /// <param name="interfaceToEnable">The network interface.</param>
        void EnableUserPolicy(string policyName, NetworkInterface interfaceToEnable);
        
        /// <summary>
        /// Disable all user policies. Policy device exceptions will stil apply.
        /// </summary>
        /// <param name="interfaceToDisable">interface to disable.</param>
        void DisableUserPolicy(NetworkInterface interfaceToDisable);
        
        /// <summary>
        /// Enable default policy we gave on the network interface.
        /// </summary>
        /// <param name="policyName">Policy name.</param>
        /// <param name="interfaceToEnable">Internface to enable.</param>
        void EnableDefaultPolicy(string policyName, NetworkInterface interfaceToEnable);

        /// <summary>
        /// Disable default policy on a specific interface
        /// </summary>
        /// <param name="interfaceToDisable">Interface to disable</param>
        void DisableDefaultPolicy(NetworkInterface interfaceToDisable);
        
        /// <summary>
        /// Get a policy that is enabled on this interface.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <returns>The user policy that is enabled on the network interface.</returns>
        /// <exception cref="InvalidOperationException">If there is not a user defined policy enabled on this interface.</exception>
        Policy GetEnabledPolicy(NetworkInterface networkInterface, EnablingSource source);

        /// <summary>
        /// Gets the active policy. An active policy means that the host agent has committed to the store and the FW<br/>
        /// is in the midst of enforcing the policy.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <param name="source">The source that enabled this policy.</param>
        /// <returns>Policy that enforces the host</returns>
        Policy GetActivePolicy(NetworkInterface networkInterface, out EnablingSource source);

        #endregion

        #region Statistics

        /// <summary>
        /// Gets the statistics.
        /// </summary>
        /// <param name="networkInterface">The network interface to return the statistics of.</param>
        /// <returns>A dictionary of policies and statistics for current session.</returns>
        /// <remarks>The filters that do not have statistics are not returned in the list at all.</remarks>
        Dictionary<Filter, PolicyStatistics> GetStatistics(NetworkInterface networkInterface);

        /// <summary>
        /// Resets the statistics of this network interface.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        void ResetStatistics(NetworkInterface networkInterface);

        #endregion
    }
}
