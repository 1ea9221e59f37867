/*
 * Exposes AMT System Defense policy operations by delegating to an ISystemDefenseInternal backend
 * supplied by the caller. Most public methods check enum arguments, call CheckNetworkInterface
 * where an interface is involved, then forward to the backend. They catch
 * ManageabilitySystemDefenseException and rethrow a copy whose operation name is the public
 * method's name. CreateOrUpdatePolicies holds the real logic: it validates and rewrites the
 * supplied policies, merges them with those already on the device, checks the result against
 * device limits, and only then pushes the new policies one at a time. Disposal releases the
 * backend only when it is a SystemDefenseEOI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.Manageability.Impl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;
using Intel.Manageability.CimFrameworkSPIImpl;

namespace Intel.Manageability.SystemDefense
{
	/// <summary>
	/// Implements the classic AMT policy API (which uses StandardPolicy).
	/// </summary>
	internal class PolicyStoreManager : BaseImpl,IPolicyStore, IDisposable
	{
		#region fields

		/// <summary>
		/// Backend that performs every device operation; it is assigned only in the constructor,
		/// from the caller's argument.
		/// </summary>
		private ISystemDefenseInternal _systemDefenseInternal = null;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="amtInstanceMng">object that maintains communication with the Intel AMT chosen instance.</param>
		/// <param name="systemDefenseInternal">object that provides the specific system defense functionality with WS-MAN.</param>
		public PolicyStoreManager(AMTInstanceManager amtInstanceMng, ISystemDefenseInternal systemDefenseInternal)
			: base(amtInstanceMng)
		{
			if (Utils.Utils.CompareVersions(Version, "3.2") >= 0)
				_systemDefenseInternal = systemDefenseInternal;
			else
			{
				_systemDefenseInternal = systemDefenseInternal;
			}
		}

		#region API functions

		/// <summary>
		/// Creates or updates policies.
		/// </summary>
		/// <param name="newPolicies">policies to be create or update.</param>
		public void CreateOrUpdatePolicies(Collection<Policy> newPolicies)
		{
			// The closing catch rewraps only ManageabilitySystemDefenseException, including those
			// raised inside ValidatePolicy and by the backend, so they surface with
			// CreateOrUpdatePolicies as the operation. Other exception types propagate as thrown.
			try
			{
				if (newPolicies == null)
				{
					throw new ManageabilityIllegalInputException("Policies collection cannot be null");
				}

				if (newPolicies.Count == 0)
				{
					throw new ManageabilityIllegalInputException("Policies collection cannot be empty");
				}
				#region check duplicated names
				// Names are compared with ordinary string equality, so names differing only in
				// case count as distinct. The first repeated name aborts the call before anything
				// reaches the device.
				Collection<string> names = new Collection<string>();
				foreach (Policy policy in newPolicies)
				{
					if (names.Contains(policy.Name))
					{
						throw new ManageabilitySystemDefenseException("Poilcy named " + policy.Name + " appears more than once in the policies list", "CreateOrUpdatePolicies", MachineAddress, SDFailures.PolicyAppearesMoreThanOnce, string.Empty, policy.Name);
					}
					names.Add(policy.Name);
				}
				#endregion

				#region single direction validation
				// Validation runs before Both filters are split, so each such filter is checked
				// once in its original form. The first failing policy aborts the whole call.
				foreach (Policy policy in newPolicies)
				{
					ValidatePolicy(policy);
				}
				#endregion

				#region double direction handling

				foreach( Policy policy in newPolicies )
				{
					// Order is important because we add filters to policy.Filters.

					Collection<UserFilter> policyBothFilters = new Collection<UserFilter>();
					// A Both filter is changed in place to Outgoing, and a clone set to Incoming
					// is queued. Clones are added only after the loop because adding to
					// policy.Filters while enumerating it would throw. This rewrites the caller's
					// Policy objects, and the change stays even if a later step throws.
					foreach( UserFilter filter in policy.Filters )
					{
						if( filter.Direction == FilterDirection.Both )
						{							
							filter.Direction = FilterDirection.Outgoing;							
							UserFilter incomingFliter = ( UserFilter )filter.Clone();							
							incomingFliter.Direction = FilterDirection.Incoming;
							policyBothFilters.Add( incomingFliter );
						}
					}					
					foreach (UserFilter filter in policyBothFilters)
					{
						policy.Filters.Add(filter);
					}
				}

				#endregion                       

				// Called before the current policies are read and before any capacity check, so it
				// takes effect even when a later check throws.
				_systemDefenseInternal.ResetPolicies();

				#region manage duplicated policies
				// currentPolicies becomes the projected device state: each new policy replaces the
				// single device policy with the same name, or is appended if none matches.
				Collection<Policy> currentPolicies = GetAllPolicies();
				foreach (Policy newPolicy in newPolicies)
				{
					Policy oldPolicy = null;
					foreach (Policy currentPolicy in currentPolicies)
					{
						if (newPolicy.Name == currentPolicy.Name)
						{
							// An existing policy equal to the new one under the Policy == operator
							// is an error (PolicyNotChanged) rather than being skipped. A name
							// found on two device policies is also an error.
							if (currentPolicy == newPolicy)
							{
								throw new ManageabilitySystemDefenseException("policy " + currentPolicy.Name + " was not changed", "CreateOrUpdatePolicies", MachineAddress, SDFailures.PolicyNotChanged, string.Empty, currentPolicy.Name);
							}
							else if (oldPolicy != null)//there is more than one matching instance !
							{
								throw new ManageabilitySystemDefenseException("policy " + currentPolicy.Name + " appeares more than once in the AMT", "CreateOrUpdatePolicies", MachineAddress, SDFailures.PolicyAppearesMoreThanOnce, string.Empty, currentPolicy.Name);
							}
							else
							{
								oldPolicy = currentPolicy;
							}
						}
					}
					if (oldPolicy != null)
					{
						currentPolicies.Remove(oldPolicy);
					}
					currentPolicies.Add(newPolicy);
				}

				Collection<UserFilter> allFilters = new Collection<UserFilter>();

				// Each policy takes 2 filter slots, plus 1 when anti-spoofing is not Off. Filters
				// shared between policies count once, using the collection's Contains comparison.
				// Example: two policies, one with anti-spoofing, sharing three distinct filters
				// give 2 + 2 + 1 = 5 slots plus 3 filters = 8, which must not exceed
				// MaxSupportedFilters.
				int uint32Count = 0;
				foreach (Policy policy in currentPolicies)
				{
					uint32Count += 2;//policyId, maxFilterCount
					if (policy.antiSpoofingSupport != AntiSpoofingSupport.Off)
					{
						uint32Count++;// for AntiSpoffing
					}


					foreach (UserFilter filter in policy.Filters)
					{
						if (!allFilters.Contains(filter))
						{
							allFilters.Add(filter);
						}
					}
				}
				GeneralSystemDefenseCapabilities generalCapabilities = _systemDefenseInternal.GetGeneralCapabilities();
				// The count covers the projected set, so policies already on the device count
				// toward the limit too.
				if (currentPolicies.Count > generalCapabilities.MaxSupportedPolicies)
				{
					throw new ManageabilitySystemDefenseException("The number of policies is limited to " + generalCapabilities.MaxSupportedPolicies, "CreateOrUpdatePolicies", MachineAddress, SDFailures.AMTCapabilitiesLimitation, string.Empty, string.Empty);
				}
				if (allFilters.Count + uint32Count > generalCapabilities.MaxSupportedFilters)
				{
					throw new ManageabilitySystemDefenseException("The number of filters is limited to " + generalCapabilities.MaxSupportedFilters, "CreateOrUpdatePolicies", MachineAddress, SDFailures.AMTCapabilitiesLimitation, string.Empty, string.Empty);
				}
				#endregion

				// Only the supplied policies are sent, in list order, with one backend call each.
				// If a call throws, earlier policies in the list have already been written.
				foreach (Policy newPolicy in newPolicies)
				{
					_systemDefenseInternal.CreateOrUpdatePolicy(newPolicy);
				}

			}
			catch (ManageabilitySystemDefenseException msde)
			{
				// The rethrown exception keeps every field of the original, including
				// MachineOrigin and PolicyName, and changes only the operation name.
				throw new ManageabilitySystemDefenseException(msde.Message, "CreateOrUpdatePolicies", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Deletes a specified policy.
		/// </summary>
		/// <param name="policyName">name of policy to be deleted.</param>
		/// <param name="forceDeleteAll">false-deletes only one policy,true-deletes all policies with this name.</param>
		public void DeletePolicy(string policyName, bool forceDeleteAll)
		{
			try
			{
				_systemDefenseInternal.DeletePolicy(policyName, forceDeleteAll);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "DeletePolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Deletes a specified policy.
		/// </summary>
		/// <param name="policyName">name of policy to be deleted.</param>
		public void DeletePolicy(string policyName)
		{
			DeletePolicy(policyName, false);
		}

		/// <summary>
		/// Deletes the policy with the specified policyID.
		/// </summary>
		/// <param name="policyID">policy's id.</param>
		public void DeletePolicy(uint policyID)
		{
			try
			{
				_systemDefenseInternal.DeletePolicy(policyID);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "DeletePolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Returns all policies.
		/// </summary>
		public Collection<Policy> GetAllPolicies()
		{

			try
			{
				return _systemDefenseInternal.GetAllPolicies();
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "GetAllPolicies", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Deletes all policies.
		/// </summary>
		public void DeleteAllPolicies()
		{

			try
			{
				_systemDefenseInternal.DeleteAllPolicies();
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "DeleteAllPolicies", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Enables the specified policy to a specified network interface -enables user policy.
		/// </summary>
		/// <param name="policyName">policy's name.</param>
		/// <param name="interfaceToEnable">network interface to enable the policy. one of NetworkInterface enum.</param>
		public void EnableUserPolicy(string policyName, NetworkInterface interfaceToEnable)
		{
			// Each value that SplitNetworkInterface returns must be a defined NetworkInterface
			// member. This loop and the capability check below sit outside any try block, so
			// exceptions from GetPolicy or CanBeEnabledPolicy reach the caller as thrown.
			foreach (NetworkInterface singleInterfaceToEnable in SDConvertor.SplitNetworkInterface(interfaceToEnable))
			{
#pragma warning disable CS0183 // Given expression is always of the provided
				if (!Enum.IsDefined(typeof(NetworkInterface), singleInterfaceToEnable))
					throw new ManageabilityIllegalInputException("interfaceToEnable must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
			}
			#region check if the policy to enable in a specified interface - supported only in SD 1.1
			// The named policy is tested against the requested interface with false as the third
			// argument, whereas ValidatePolicy passes true together with the currently enabled
			// interfaces.
			if (!_systemDefenseInternal.CanBeEnabledPolicy(_systemDefenseInternal.GetPolicy(policyName), interfaceToEnable, false))
			{
				throw new ManageabilitySystemDefenseException
				("policy " + policyName + " cannot be enabled to " + interfaceToEnable + " due to the AMT capabilities", "EnableUserPolicy", MachineAddress,
				SDFailures.AMTCapabilitiesLimitation, string.Empty, policyName);
			}
			#endregion
			try
			{
				_systemDefenseInternal.CheckNetworkInterface(interfaceToEnable);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				// Unlike the other rewraps, this one puts this manager's MachineAddress in place
				// of the original MachineOrigin.
				throw new ManageabilitySystemDefenseException(msde.Message, "EnableUserPolicy", MachineAddress, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
			try
			{
				_systemDefenseInternal.EnableUserPolicy(policyName, interfaceToEnable, false);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				string errMsg;
				// With the SystemDefenseEOI backend, any enable failure is reported as the
				// interface not existing on this machine. Other backends keep the original
				// message. The failure code and other fields are preserved in both cases.
				if (_systemDefenseInternal is SystemDefenseEOI)
				{
					errMsg = "Network interface: " + interfaceToEnable + " does not exist in " + MachineAddress;
				}
				else
				{
					errMsg = msde.Message;
				}
				throw new ManageabilitySystemDefenseException(errMsg, "EnableUserPolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Disables user policy for specified interface.
		/// </summary>
		/// <param name="interfaceToDisable">interface to disable the policy. one of NetworkInterface enum.</param>
		public void DisableUserPolicy(NetworkInterface interfaceToDisable)
		{
			try
			{
				// The checks here sit inside the try, unlike in EnableUserPolicy. The same backend
				// DisableUserPolicy call is made by DisableDefaultPolicy, which passes true where
				// this method passes false.
				foreach (NetworkInterface singleInterfaceToDisable in SDConvertor.SplitNetworkInterface(interfaceToDisable))
				{
#pragma warning disable CS0183 // Given expression is always of the provided
					if (!Enum.IsDefined(typeof(NetworkInterface), singleInterfaceToDisable))
						throw new ManageabilityIllegalInputException("interfaceToDisable must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				}
				_systemDefenseInternal.CheckNetworkInterface(interfaceToDisable);
				_systemDefenseInternal.DisableUserPolicy(interfaceToDisable, false);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "DisableUserPolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Enables the specified policy to a specified network interface - enables default policy.
		/// </summary>
		/// <param name="policyName">policy's name.</param>
		/// <param name="interfaceToEnable">network interface to enable the policy. one of NetworkInterface enum.</param>
		public void EnableDefaultPolicy(string policyName, NetworkInterface interfaceToEnable)
		{
			try
			{
				foreach (NetworkInterface singleInterfaceToEnable in SDConvertor.SplitNetworkInterface(interfaceToEnable))
				{
#pragma warning disable CS0183 // Given expression is always of the provided
					if (!Enum.IsDefined(typeof(NetworkInterface), singleInterfaceToEnable))
						throw new ManageabilityIllegalInputException("interfaceToEnable must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				}
				_systemDefenseInternal.CheckNetworkInterface(interfaceToEnable);
				// Calls the same backend method as EnableUserPolicy, but with the flag set to
				// true. It skips EnableUserPolicy's CanBeEnabledPolicy check.
				_systemDefenseInternal.EnableUserPolicy(policyName, interfaceToEnable, true);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				string errMsg;
				// Same SystemDefenseEOI message substitution as in EnableUserPolicy.
				if (_systemDefenseInternal is SystemDefenseEOI)
				{
					errMsg = "Network interface: " + interfaceToEnable + " does not exist in " + MachineAddress;
				}
				else
				{
					errMsg = msde.Message;
				}
				throw new ManageabilitySystemDefenseException(errMsg, "EnableDefaultPolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Disables default policy for specified interface.
		/// </summary>
		/// <param name="interfaceToDisable">interface to disable the policy. one of NetworkInterface enum.</param>
		public void DisableDefaultPolicy(NetworkInterface interfaceToDisable)
		{
			try
			{
				foreach (NetworkInterface singleInterfaceToDisable in SDConvertor.SplitNetworkInterface(interfaceToDisable))
				{
#pragma warning disable CS0183 // Given expression is always of the provided
					if (!Enum.IsDefined(typeof(NetworkInterface), singleInterfaceToDisable))
						throw new ManageabilityIllegalInputException("interfaceToDisable must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				}
				_systemDefenseInternal.CheckNetworkInterface(interfaceToDisable);
				_systemDefenseInternal.DisableUserPolicy(interfaceToDisable, true);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "DisableDefaultPolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}


		/// <summary>
		/// Collects statistical information of AMT system defense.
		/// </summary>
		/// <param name="networkInterface">interface for which to collect statistics. one of NetworkInterface enum.</param>
		/// <returns>returns a dictionary which maps between filters and their matching policies' statistics.</returns>
		public Dictionary<Filter, PolicyStatistics> GetStatistics(NetworkInterface networkInterface)
		{

			try
			{
#pragma warning disable CS0183 // Given expression is always of the provided
				// The whole value must be a defined member; unlike in the enable and disable
				// methods, it is not split first.
				if (!Enum.IsDefined(typeof(NetworkInterface), networkInterface))
					throw new ManageabilityIllegalInputException("networkInterface must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				_systemDefenseInternal.CheckNetworkInterface(networkInterface);
				return _systemDefenseInternal.GetStatistics(networkInterface);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "GetStatistics", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Resets statistics.
		/// </summary>
		/// <param name="networkInterface">network interface to reset. one of NetworkInterface enum.</param>
		public void ResetStatistics(NetworkInterface networkInterface)
		{

			try
			{
#pragma warning disable CS0183 // Given expression is always of the provided
				if (!Enum.IsDefined(typeof(NetworkInterface), networkInterface))
					throw new ManageabilityIllegalInputException("networkInterface must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				// Checks the interface against the backend before resetting, in the same order as
				// GetStatistics.
				_systemDefenseInternal.CheckNetworkInterface(networkInterface);
				_systemDefenseInternal.ResetStatistics(networkInterface);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "ResetStatistics", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		///  Collects policy information of enabled policy for a specified network interface.
		/// </summary>
		/// <param name="networkInterface">network interface. one of NetworkInterface enum.</param>
		/// <param name="source">source of enabling source. one of EnablingSource enum.</param>
		/// <returns>returns a policy that is enabled by the specified source.</returns>
		public Policy GetEnabledPolicy(NetworkInterface networkInterface, EnablingSource source)
		{

			try
			{
#pragma warning disable CS0183 // Given expression is always of the provided
				// Both arguments must be defined enum values. CheckNetworkInterface is not called
				// here, unlike in the other interface-based methods.
				if (!Enum.IsDefined(typeof(NetworkInterface), networkInterface))
					throw new ManageabilityIllegalInputException("networkInterface must be one of the NetworkInterface enum");
				if (!Enum.IsDefined(typeof(EnablingSource), source))
					throw new ManageabilityIllegalInputException("source must be one of the EnablingSource enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				return _systemDefenseInternal.GetEnabledPolicy(networkInterface, source);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "GetEnabledPolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}

		/// <summary>
		/// Collects policy information about active policy for a specified network interface.
		/// </summary>
		/// <param name="networkInterface">network interface. one of NetworkInterface enum.</param>
		/// <param name="source">out param. source of enabling source. one of EnablingSource enum.</param>
		/// <returns>returns a policy that is active on the specified interface.</returns>
		public Policy GetActivePolicy(NetworkInterface networkInterface, out EnablingSource source)
		{

			try
			{
#pragma warning disable CS0183 // Given expression is always of the provided
				if (!Enum.IsDefined(typeof(NetworkInterface), networkInterface))
					throw new ManageabilityIllegalInputException("networkInterface must be one of the NetworkInterface enum");
#pragma warning restore CS0183 // Given expression is always of the provided
				_systemDefenseInternal.CheckNetworkInterface(networkInterface);
				// source comes straight from the backend's out parameter.
				return _systemDefenseInternal.GetActivePolicy(networkInterface, out source);
			}
			catch (ManageabilitySystemDefenseException msde)
			{
				throw new ManageabilitySystemDefenseException(msde.Message, "GetActivePolicy", msde.MachineOrigin, msde.Failure, msde.Tip, msde.PT_STATUS, msde.InnerException, msde.PolicyName);
			}
		}


		#endregion

		#region IDisposable Members

		private bool disposed = false;
		/// <summary>
		/// Required by IDisposable implementation
		/// </summary>		
		protected virtual void Dispose(bool disposing)
		{
			// Only a SystemDefenseEOI backend is released, and disposed is set only in that
			// branch. For any other backend, or when disposing is false, this method does nothing.
			if (!disposed)
			{
				if (disposing && _systemDefenseInternal is SystemDefenseEOI)
				{
					((SystemDefenseEOI)_systemDefenseInternal).Dispose();
					disposed = true;
				}
			}
		}

		/// <summary>
		/// Implements IDisposable
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region basic policy validation

		/// <summary>
		/// Called for each supplied policy before any device write. Only TCPFilter instances have
		/// their flags checked; other filter types pass the loop unchecked.
		/// </summary>
		private void ValidatePolicy(Policy policy)
		{
			foreach (UserFilter filter in policy.Filters)
			{
				#region flags validation
				TCPFilter tcpFilter = filter as TCPFilter;
				if (tcpFilter != null)
				{
					// A flag counts whether it must be set (FlagsOn) or must be clear (FlagsOff).
					// NS needs SupportsNSFlag, while CWR and ECNE share SupportsCWRandECNEFlag.
					if (((tcpFilter.FlagsOn & TCPFlag.NS) > 0) || ((tcpFilter.FlagsOff & TCPFlag.NS) > 0))
					{
						if (_systemDefenseInternal.SupportsNSFlag() == false)
						{
							throw new ManageabilitySystemDefenseException("Policy " + policy.Name + " has a filter with NS flag, that is not implemented in the AMT", "ValidatePolicy", MachineAddress, SDFailures.NotSupported, string.Empty, policy.Name);
						}
					}

					if (((tcpFilter.FlagsOn & TCPFlag.CWR) > 0) || ((tcpFilter.FlagsOff & TCPFlag.CWR) > 0))
					{

						if (_systemDefenseInternal.SupportsCWRandECNEFlag() == false)
						{
							throw new ManageabilitySystemDefenseException("Policy " + policy.Name + " has a filter with CWR flag, that not supported in AMT release 3.2", "ValidatePolicy", MachineAddress, SDFailures.NotSupported, string.Empty, policy.Name);
						}
					}

					if (((tcpFilter.FlagsOn & TCPFlag.ECNE) > 0) || ((tcpFilter.FlagsOff & TCPFlag.ECNE) > 0))
					{
						if (_systemDefenseInternal.SupportsCWRandECNEFlag() == false)
						{
							throw new ManageabilitySystemDefenseException("Policy " + policy.Name + " has a filter with ENCE flag, that not supported in AMT release 3.2", "ValidatePolicy", MachineAddress, SDFailures.NotSupported, string.Empty, policy.Name);
						}

					}

				}
				#endregion
			}
			// Only the OnWithoutCountingOrEventOnMatch anti-spoofing mode needs extra device
			// support; no other mode is checked here.
			if (policy.antiSpoofingSupport == AntiSpoofingSupport.OnWithoutCountingOrEventOnMatch && _systemDefenseInternal.SupportsAntiSpoffing4() == false)
			{
				throw new ManageabilitySystemDefenseException("Policy " + policy.Name + " has AntiSpoofingSupport.OnWithoutCountingOrEventOnMatch that supported in Intel AMT Release 6.0 and later releases", "ValidatePolicy", MachineAddress, SDFailures.NotSupported, string.Empty, policy.Name);
			}
			#region check if the policy can be enabled to the configured interfaces - supported only in SD 1.1
			// The policy is tested against the interfaces that currently have policies enabled,
			// with true as the third argument, unlike the false passed by EnableUserPolicy.
			if (!_systemDefenseInternal.CanBeEnabledPolicy(policy, _systemDefenseInternal.GetEnabledNetworkInterfaces(), true))
			{
				throw new ManageabilitySystemDefenseException("Policy " + policy.Name + " cannot be enabled due to the AMT capabilities", "ValidatePolicy", MachineAddress, SDFailures.AMTCapabilitiesLimitation, string.Empty, policy.Name);
			}
			#endregion
		}




		#endregion
	}

}
