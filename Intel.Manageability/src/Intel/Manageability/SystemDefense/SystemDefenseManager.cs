/*
 * Picks a System Defense backend from the firmware version and hands capability queries to it, so
 * callers see one interface whichever backend is in use. The policy store is created on first
 * access and shares that backend. The three query methods catch
 * ManageabilitySystemDefenseException and rethrow it with their own method name, keeping the
 * message, origin, failure, tip, PT status and the original's inner exception. CanBeEnabledPolicy
 * tallies a policy's filters into per-direction, per-counter and per-IP-version totals, then
 * compares them with the limits of each interface that SplitNetworkInterface extracts from the
 * flags.
 */
namespace Intel.Manageability.SystemDefense
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    using Impl;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.Utils;

    /// <summary>
    /// Represents the system defense object model, which contains:
    /// 1) Summary of the system’s capabilities as a container to enumerate each network interface’s System Defense capabilities
    /// 2) Policy store
    /// 3) Operations on the policy store and interfaces capabilities
    /// </summary>
    internal class SystemDefenseManager : BaseImpl, ISystemDefense, IDisposable
    {
        /// <summary>
        /// Thresholds compared against a major version: 4 gates the CWR/ECE flag check and 6 gates
        /// IPv4 anti-spoofing.
        /// </summary>
        private const UInt32 AMT_VERSION_4 = 4;
        private const UInt32 AMT_VERSION_6 = 6;
        /// <summary>
        /// Set once in the constructor and never replaced; every capability query and the policy
        /// store go through it.
        /// </summary>
        ISystemDefenseInternal _systemDefenseInternal;
        /// <summary>
        /// Stays null until PolicyStore is first read.
        /// </summary>
        IPolicyStore _policyStore;

        #region Constructor
        public SystemDefenseManager(AMTInstanceManager amtInstanceMng)
            : base(amtInstanceMng)
        {          
            // Versions comparing at or above "3.2" get the WS-Management backend; anything older
            // gets the EOI backend.
            if (Utils.CompareVersions(Version, "3.2") >= 0)
                _systemDefenseInternal = new SystemDefenseWSMAN(amtInstanceMng);
            else
                _systemDefenseInternal = new SystemDefenseEOI(amtInstanceMng);

         }
        #endregion
 
        #region COM Properties
        public IPolicyStore PolicyStore
        {
            get
            {
                // Built on first use with the same backend, so later reads return the same store
                // instance.
                if (_policyStore == null)
                    _policyStore = new PolicyStoreManager(AMTInstance, _systemDefenseInternal);
                return _policyStore;
            }
        }
        #endregion
        #region COM Methods

        /// <summary>
        /// Retrieves a collection of supported interfaces.
        /// Returns a an enumaration of supported PHY for System Defense
        /// AMT v2.0 only works with Wired implememnetation.
        /// </summary>
        public NetworkInterface GetSupportedInterface()
        {
            try
            {
                return this._systemDefenseInternal.GetEnabledNetworkInterfaces();
            }
            catch (ManageabilitySystemDefenseException e)
            {
                // Only this exception type is caught and rewrapped so the method name points here;
                // any other exception passes through unchanged.
                throw new ManageabilitySystemDefenseException(e.Message, "GetSupportedInterface" , e.MachineOrigin, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }

        /// <summary>
        /// Retrieves a general capabilities.
        /// Composition: IIpsGeneralCapabilities
        /// </summary>
        public GeneralSystemDefenseCapabilities GetGeneralCapabilities()
        {
            try
            {
                return this._systemDefenseInternal.GetGeneralCapabilities();
            }
            catch (ManageabilitySystemDefenseException e)
            {
                throw new ManageabilitySystemDefenseException(e.Message, "GetGeneralCapabilities", e.MachineOrigin, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }

        /// <summary>
        /// Gets the capabilities for a given interface
        /// </summary>
        public NetworkInterfaceSystemDefenseCapabilities GetNetworkInterfaceCapabilities(NetworkInterface networkInterface)
        {
            try
            {
                // The interface is validated before its capabilities are requested, so an
                // unsupported interface fails here rather than inside the capability query.
                _systemDefenseInternal.CheckNetworkInterface(networkInterface);
                return _systemDefenseInternal.GetNetworkInterfaceCapabilities(networkInterface);             
            }
            catch (ManageabilitySystemDefenseException e)
            {
                throw new ManageabilitySystemDefenseException(e.Message, "GetNetworkInterfaceCapabilities", e.MachineOrigin, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }
        #endregion

        #region Disposable
        /// <summary>
        /// Dispose unmanaged resources used by SystemDefense
        /// </summary>
        bool _disposed = false;
        /// <summary>
        /// With disposing false nothing is released, since only the managed backend object is ever
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only the EOI backend is disposed; a WS-Management backend is left as is.
                    if (_systemDefenseInternal is SystemDefenseEOI)
                    {
                        ((SystemDefenseEOI)_systemDefenseInternal).Dispose();
                        _disposed = true;
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Member Functions
        /// <summary>
        /// Returns whether the policy's filters fit within the limits of the interfaces named by
        /// the networkInterface flags; with oneInterface true, only the first extracted interface
        /// decides the result.
        /// </summary>
        public bool CanBeEnabledPolicy(Policy policy, NetworkInterface networkInterface, bool oneInterface)
        {
            #region local variables
            // list of Filters
            List<UserFilter> listOfFilters = new List<UserFilter>(policy.Filters);
            // A filter with direction Both lands in both the incoming and the outgoing list, so it
            // uses a slot on each side.
            List<UserFilter> listOfFiltersIncoming = listOfFilters.FindAll(e => e.Direction == FilterDirection.Incoming 
                                                                || e.Direction == FilterDirection.Both);
            // Only the two statistics profiles count toward the counter limits; other profiles use
            // a filter slot but no counter.
            List<UserFilter> listOfFiltersIncomingWithCounters = listOfFiltersIncoming.FindAll(e => e.Profile == FilterType.StatisticsAndDrop
                                                                         || e.Profile == FilterType.StatisticsAndPass);
            List<UserFilter> listOfFiltersOutcoming = listOfFilters.FindAll(e => e.Direction == FilterDirection.Outgoing
                                                                         || e.Direction == FilterDirection.Both);
            List<UserFilter> listOfFiltersOutcomingWithCounters = listOfFiltersOutcoming.FindAll(e => e.Profile == FilterType.StatisticsAndDrop
                                                                         || e.Profile == FilterType.StatisticsAndPass);
            // list with IPv6 filters
            int numberOfFiltersOutcomingIPv6 = listOfFiltersOutcoming.FindAll(
                (Predicate<UserFilter>)delegate(UserFilter e)
                {
                    // Only IP filters marked IPv6 are counted as IPv6; every other filter,
                    // including non-IP ones, ends up in the IPv4 totals through the subtraction
                    // below.
                    return (e is IPFilter) && (((IPFilter)e).IpVersion == IPVersion.IPv6);
                }).Count;
            int numberOfFiltersOutcomingWithCountersIPv6 = listOfFiltersOutcomingWithCounters.FindAll(
                (Predicate<UserFilter>)delegate(UserFilter e)
                {
                    return (e is IPFilter) && (((IPFilter)e).IpVersion == IPVersion.IPv6);
                }).Count;
            int numberOfFiltersIncomingIPv6 = listOfFiltersIncoming.FindAll(
                (Predicate<UserFilter>)delegate(UserFilter e)
                {
                    return (e is IPFilter) && (((IPFilter)e).IpVersion == IPVersion.IPv6);
                }).Count;
            int numberOfFiltersIncomingWithCountersIPv6 = listOfFiltersIncomingWithCounters.FindAll(
                (Predicate<UserFilter>)delegate(UserFilter e)
                {
                    return (e is IPFilter) && (((IPFilter)e).IpVersion == IPVersion.IPv6);
                }).Count;

            // list with IPv4  filters
            int numberOfFiltersOutcomingIPv4 = listOfFiltersOutcoming.Count - numberOfFiltersOutcomingIPv6;
            // Example: an incoming IPv4 StatisticsAndPass filter, a Both IPv6 non-statistics
            // filter and an outgoing non-IP filter give outgoing IPv4 1, outgoing IPv6 1, incoming
            // IPv4 1 with 1 counter, incoming IPv6 1.
            int numberOfFiltersOutcomingWithCountersIPv4 = listOfFiltersOutcomingWithCounters.Count - numberOfFiltersOutcomingWithCountersIPv6;
            int numberOfFiltersIncomingIPv4 = listOfFiltersIncoming.Count - numberOfFiltersIncomingIPv6;
            int numberOfFiltersIncomingWithCountersIPv4 = listOfFiltersIncomingWithCounters.Count - numberOfFiltersIncomingWithCountersIPv6;

            bool antiSpoofingEnabled = false;
            #endregion
            if (policy.antiSpoofingSupport != AntiSpoofingSupport.Off)
            {
                antiSpoofingEnabled = true;
                // Anti-spoofing takes one outgoing IPv4 filter slot and, below, also requires the
                // interface to report IPv4 anti-spoofing capability.
                numberOfFiltersOutcomingIPv4++;
            }
            // for default filter we add 1.
            numberOfFiltersOutcomingIPv4++;
            if (policy.TxFilter.DefaultCount)
                numberOfFiltersOutcomingWithCountersIPv4++;
            numberOfFiltersIncomingIPv4++;
            if (policy.RxFilter.DefaultCount)
                numberOfFiltersIncomingWithCountersIPv4++;

            // Interfaces are visited in the fixed order Wired, Wireless, Reserved; if no flag is
            // set the loop is skipped and the method returns true.
            foreach (NetworkInterface networkInterfaceToProcess in SystemDefenseManager.SplitNetworkInterface(networkInterface))
            {

                // This checks only the interface being processed on each pass.
                _systemDefenseInternal.CheckNetworkInterface(networkInterfaceToProcess);
                NetworkInterfaceSystemDefenseCapabilities networkInterfaceSystemDefenseCapabilities = _systemDefenseInternal.GetNetworkInterfaceCapabilities(networkInterfaceToProcess);

                // All eight totals must be within the interface's limits; a total equal to its
                // limit still passes.
                if ((numberOfFiltersOutcomingIPv4 <= networkInterfaceSystemDefenseCapabilities.IPv4MaxTxFilters) 
                    && (numberOfFiltersOutcomingWithCountersIPv4 <= networkInterfaceSystemDefenseCapabilities.IPv4MaxTxCounters)
                    && (numberOfFiltersIncomingIPv4 <= networkInterfaceSystemDefenseCapabilities.IPv4MaxRxFilters)
                    && (numberOfFiltersIncomingWithCountersIPv4 <= networkInterfaceSystemDefenseCapabilities.IPv4MaxRxCounters)
                    && (numberOfFiltersOutcomingIPv6 <= networkInterfaceSystemDefenseCapabilities.IPv6MaxTxFilters)
                    && (numberOfFiltersOutcomingWithCountersIPv6 <= networkInterfaceSystemDefenseCapabilities.IPv6MaxTxCounters)
                    && (numberOfFiltersIncomingIPv6 <= networkInterfaceSystemDefenseCapabilities.IPv6MaxRxFilters)
                    && (numberOfFiltersIncomingWithCountersIPv6 <= networkInterfaceSystemDefenseCapabilities.IPv6MaxRxCounters)
                    && (!antiSpoofingEnabled || networkInterfaceSystemDefenseCapabilities.IPv4AntiSpoofingCapable))
                {
                    // Without oneInterface a fitting interface moves the loop to the next one, so
                    // every interface must fit; with it, the first interface alone decides.
                    if (!oneInterface)
                        continue;
                    return true;
                }
                // The first interface that does not fit ends the check with false in either mode.
                return false;
            }
            return true;

        }

        public bool SupportsAntiSpoffing4(int majorVersion)
        {
            // Major version 6 and above report IPv4 anti-spoofing support; for example, 5 gives
            // false.
            return (majorVersion >= AMT_VERSION_6);
        }

        /// <summary>
        /// Returns false for every version.
        /// </summary>
        public bool SupportsNSFlag()
        {
            // NS flag is not supported
            return false;
        }

        public bool SupportsCWRandECNEFlag(int majorVersion)
        {
            // Major version 4 and above pass; for example, 3 gives false.
            return (majorVersion >= AMT_VERSION_4);
        }


        /// <summary>
        /// Turns a flag combination into single-flag entries in a fixed order, e.g. Wired|Wireless
        /// gives [Wired, Wireless]; that order decides which interface counts as first in
        /// CanBeEnabledPolicy.
        /// </summary>
        public static Collection<NetworkInterface> SplitNetworkInterface(NetworkInterface networkInterface)
        {
            Collection<NetworkInterface> collection = new Collection<NetworkInterface>();
            // Each flag is tested separately, so flags other than these three are ignored and a
            // value with none of them gives an empty collection.
            if ((networkInterface & NetworkInterface.Wired) != 0)
                collection.Add(NetworkInterface.Wired);
            if ((networkInterface & NetworkInterface.Wireless) != 0)
                collection.Add(NetworkInterface.Wireless);
            if ((networkInterface & NetworkInterface.Reserved) != 0)
                collection.Add(NetworkInterface.Reserved);
            return collection;
        }
        #endregion    
    }
}
