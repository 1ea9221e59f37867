/*
 * Decides whether a System Defense policy fits the filter and counter limits of network
 * interfaces, and answers simple feature checks by AMT major version. CanBeEnabledPolicy counts
 * the policy's filters and counters per direction and IP version, adds reserved slots, then
 * compares the totals with the capabilities the realm reports for each interface produced by
 * SDConvertor.SplitNetworkInterface.
 */
namespace HLAPI.Implementation.CommonImpl
{
    using System.Collections.Generic;
    using Intel.Manageability.CimFrameworkSPIImpl;
    using Intel.Manageability.SystemDefense;
    using HLAPI.Implementation.InternalSPI.Realms;

    class SystemDefenseCommonImpl
    {
        private const uint AMT_VERSION_4 = 4;
        private const uint AMT_VERSION_6 = 6;

        public static bool CanBeEnabledPolicy(ISystemDefenseRealm systemDefenseRealm, Policy policy, NetworkInterface networkInterface, bool oneInterface)
        {
            // split policy filters into tx/rx filters and counters:
            List<UserFilter> hostFilters = new List<UserFilter>(policy.Filters);

            // first get all host TX filters and counters
            List<UserFilter> hostTxFilters = hostFilters.FindAll(e => e.Direction == FilterDirection.Incoming || e.Direction == FilterDirection.Both);
            // Counters are the subset of filters whose profile collects statistics; a Both filter
            // appears in both direction lists and so is counted twice.
            List<UserFilter> hostTxCounters = hostTxFilters.FindAll(e => e.Profile == FilterType.StatisticsAndDrop || e.Profile == FilterType.StatisticsAndPass);

            // second get all host RX filters and counters
            List<UserFilter> hostRxFilters = hostFilters.FindAll(e => e.Direction == FilterDirection.Outgoing || e.Direction == FilterDirection.Both);
            List<UserFilter> hostRxCounters = hostRxFilters.FindAll(e => e.Profile == FilterType.StatisticsAndDrop || e.Profile == FilterType.StatisticsAndPass);

            // get IP6 TX filters & counters
            int txV6FiltersCount = hostRxFilters.FindAll(e => e is IPFilter && ((IPFilter)e).IpVersion == IPVersion.IPv6).Count;
            int txV6CountersCount = hostRxCounters.FindAll(e => e is IPFilter && ((IPFilter)e).IpVersion == IPVersion.IPv6).Count;

            // get IP6 RX filters & counters
            int rxV6FiltersCount = hostTxFilters.FindAll(e => e is IPFilter && ((IPFilter)e).IpVersion == IPVersion.IPv6).Count;
            int rxV6CountersCount = hostTxCounters.FindAll(e => e is IPFilter && ((IPFilter)e).IpVersion == IPVersion.IPv6).Count;

            // get IP4 TX filters & counters
            int txV4FiltersCount = hostRxFilters.Count - txV6FiltersCount;
            int txV4CountersCount = hostRxCounters.Count - txV6CountersCount;

            // get IP4 RX filters & counters
            int rxV4FiltersCount = hostTxFilters.Count - rxV6FiltersCount;
            int rxV4CountersCount = hostTxCounters.Count - rxV6CountersCount;

            // Anti-spoofing costs one more TX IPv4 filter and also requires
            // IPv4AntiSpoofingCapable on the interface.
            bool v4AntiSpoofing = false;
            if (policy.antiSpoofingSupport != AntiSpoofingSupport.Off)
            {
                v4AntiSpoofing = true;
                txV4FiltersCount += 1;
            }

            // One TX and one RX IPv4 filter are always added, plus a counter when DefaultCount is
            // set; e.g. 3 TX IPv4 filters with anti-spoofing on becomes 5.
            txV4FiltersCount += 1;
            if (policy.TxFilter.DefaultCount)
            {
                txV4CountersCount += 1;
            }

            rxV4FiltersCount += 1;
            if (policy.RxFilter.DefaultCount)
            {
                rxV4CountersCount += 1;
            }

            // supports enabling of selected interface
            // in case of one interface, just pass it to verification function, and we have done
            foreach (NetworkInterface tempNetworkInterface in SDConvertor.SplitNetworkInterface(networkInterface))
            {
                // All eight limits must hold. With oneInterface the first interface decides;
                // otherwise every interface must fit, and any failure returns false at once. An
                // empty split returns true.
                NetworkInterfaceSystemDefenseCapabilities capabilities = systemDefenseRealm.GetNetworkInterfaceCapabilities(tempNetworkInterface);
                // check if filters fit
                if (txV4FiltersCount <= capabilities.IPv4MaxTxFilters &&
                    txV4CountersCount <= capabilities.IPv4MaxTxCounters &&
                    rxV4FiltersCount <= capabilities.IPv4MaxRxFilters &&
                    rxV4CountersCount <= capabilities.IPv4MaxRxCounters &&                    
                    txV6FiltersCount <= capabilities.IPv6MaxTxFilters &&
                    txV6CountersCount <= capabilities.IPv6MaxTxCounters &&
                    rxV6FiltersCount <= capabilities.IPv6MaxRxFilters &&
                    rxV6CountersCount <= capabilities.IPv6MaxRxCounters)
                {
                    // check if antispoofing is supported by the interface
                    if (!v4AntiSpoofing || capabilities.IPv4AntiSpoofingCapable)
                    {
                        // if we requested all interfaces, check that every interface can apply filters
                        if (!oneInterface)
                        {
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }                    
                }
                // if incompatible, return false
                return false;
            }

            return true;
        }

        /// <summary>
        /// True for major version 6 and above.
        /// </summary>
        public static bool SupportsAntiSpoffing4(int majorVersion)
        {
            return majorVersion >= AMT_VERSION_6;
        }

        /// <summary>
        /// Returns false for every version.
        /// </summary>
        public static bool SupportsNSFlag()
        {
            return false;
        }

        /// <summary>
        /// True for major version 4 and above.
        /// </summary>
        public static bool SupportsCWRandECNEFlag(int majorVersion)
        {
            return majorVersion >= AMT_VERSION_4;
        }
    }
}
