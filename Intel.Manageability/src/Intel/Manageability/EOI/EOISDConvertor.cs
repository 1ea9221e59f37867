/*
 * Converts System Defense filters and policies between the user-side classes (UserFilter
 * subclasses, Policy, PolicyFilter, AntiSpoofingSupport) and the CircuitBreakerInterface types.
 * Going to the AMT types, FromUserFilterToAMTFilter picks a packet type from the filter's runtime
 * subclass and fills it through InitializeAMTFilter_IPPacket, InitializeAMTFilter_TransportLayer
 * and FromTCPFlagToAMTTCPFlag. Going back, FromAMTFilterToUserFilter picks the user subclass from
 * the runtime type of the packet item, creates it, and then lets the InitializeUserFilter_*
 * helpers and FromAMTTCPFlagToTCPFlag fill it; FromAMTPolicyToPolicy runs that conversion once per
 * filter of a policy. The class keeps no state, all its methods are static and the private
 * constructor stops instances being made. The helpers cast their argument with "as", so the caller
 * must create the right subclass before calling them.
 */
using System;
using System.Linq;
using Intel.Manageability.Exceptions;
using Intel.Manageability.SystemDefense;
using System.Collections.ObjectModel;
using System.Net;


namespace Intel.Manageability.EOI
{
    /// <summary>
    /// Use this static class to convert from AMT filters & Policies into User defined filters & Policies...
    /// </summary>
    class EOISDConvertor
    {
        // Constatans
        private const uint ANTI_SPOFFING_FILTER = 0xfffffffa;
        /// <summary>
        /// Handle values that FromAMTSystemFilterToFilter compares its filterHandle argument with
        /// to recognise the built-in filters of a policy; any other handle makes that method throw.
        /// </summary>
        private const uint TX_ELSE_FILTER = 0xfffffffd;
        private const uint RX_ELSE_FILTER = 0xfffffffc;
        /// <summary>
        /// Display names given to the objects that FromAMTSystemFilterToFilter builds for the three
        /// built-in handles.
        /// </summary>
        private const string StringAntiSpoffingFilter = "Anti Spoofing Filter";
        private const string StringTXElseFilter = "TX Else Filter";
        private const string StringRXElseFilter = "RX Else Filter";

        // Constructor
        private EOISDConvertor() { }

        // Methods
        #region Public methods

        /// <summary>
        /// Convert from EOI User defined filter into AMT filter...
        /// </summary>
        /// <param name="filter">User filter to cast into AMT filter</param>
        /// <returns>Converted filter</returns>
        public static CircuitBreakerInterface.CircuitBreakerFilterType FromUserFilterToAMTFilter(UserFilter filter)
        {
            // Builds a fresh AMT filter whose packet item type follows the user filter's subclass:
            // ProtocolFilter and plain IPFilter both become an IP packet, TCPFilter and UDPFilter
            // get their own packet types, and EthernetFilter becomes an Ethernet packet. The type
            // checks run in order and the first match wins, so moving them changes which packet a
            // filter that is several of these types gets. A filter that is neither an IPFilter nor
            // an EthernetFilter gets a packet object with no Item set.
            CircuitBreakerInterface.CircuitBreakerFilterType AMTFilter = new CircuitBreakerInterface.CircuitBreakerFilterType();

            AMTFilter.FilterName = filter.Name;
            // The enum values are cast straight to ushort, so the numeric values of FilterType and
            // FilterDirection are what the AMT side receives; InitializeUserFilter_BasicMember
            // casts them back the same way.
            AMTFilter.FilterProfile = (ushort)filter.Profile;
            // FilterProfileData is only written for RateLimit; for any other profile it keeps the
            // default of the new object, and EventsPerSecond is not sent.
            if (filter.Profile == FilterType.RateLimit)
                AMTFilter.FilterProfileData = filter.EventsPerSecond;
            AMTFilter.FilterDirection = (ushort)filter.Direction;
            AMTFilter.ActionEventOnMatch = filter.CreateEvent;

            // FilterEtherType
            AMTFilter.FilterPacket = new CircuitBreakerInterface.CircuitBreakerPacketType();

            // Inside this branch the filter is known to be an IPFilter, so every subtype below can
            // share InitializeAMTFilter_IPPacket for the address part.
            if (filter is IPFilter)
            {
                IPFilter ipFilter = filter as IPFilter;

                if (ipFilter is ProtocolFilter)
                {
                    // A protocol filter uses the same IP packet type as a plain IP filter; what
                    // tells them apart is NextProtocolSpecified being true here and false in the
                    // last branch, and FromAMTFilterToUserFilter reads the flag back to choose the
                    // class.
                    CircuitBreakerInterface.CircuitBreakerPacketIPType AMTIpFilter = new CircuitBreakerInterface.CircuitBreakerPacketIPType();
                    AMTIpFilter.IPPacket = InitializeAMTFilter_IPPacket(ipFilter);
                    AMTIpFilter.NextProtocolSpecified = true;
                    AMTIpFilter.NextProtocol = (filter as ProtocolFilter).ProtocolID;

                    AMTFilter.FilterPacket.Item = AMTIpFilter;
                }
                else if (ipFilter is TCPFilter)
                {
                    CircuitBreakerInterface.CircuitBreakerPacketTCPType AMTTcpFilter = new CircuitBreakerInterface.CircuitBreakerPacketTCPType();
                    AMTTcpFilter.IPPacket = InitializeAMTFilter_IPPacket(ipFilter);
                    // InitializeAMTFilter_TransportLayer returns null when the filter has no port
                    // filter, so IPLayeredPort stays empty in that case; on the way back a null
                    // port means PortFilterExists false.
                    AMTTcpFilter.IPLayeredPort = InitializeAMTFilter_TransportLayer(ipFilter);
                    // The on and off flag sets are merged into one AMT flags object in which each
                    // TCP flag is either required set, required clear or not specified.
                    AMTTcpFilter.TCPFlags = FromTCPFlagToAMTTCPFlag((filter as TCPFilter).FlagsOn, (filter as TCPFilter).FlagsOff);

                    AMTFilter.FilterPacket.Item = AMTTcpFilter;
                }
                else if (ipFilter is UDPFilter)
                {
                    CircuitBreakerInterface.CircuitBreakerPacketUDPType AMTUdpFilter = new CircuitBreakerInterface.CircuitBreakerPacketUDPType();
                    AMTUdpFilter.IPPacket = InitializeAMTFilter_IPPacket(ipFilter);
                    AMTUdpFilter.IPLayeredPort = InitializeAMTFilter_TransportLayer(ipFilter);

                    AMTFilter.FilterPacket.Item = AMTUdpFilter;
                }
                else
                {
                    // IP only
                    CircuitBreakerInterface.CircuitBreakerPacketIPType AMTIpFilter = new CircuitBreakerInterface.CircuitBreakerPacketIPType();
                    AMTIpFilter.IPPacket = InitializeAMTFilter_IPPacket(ipFilter);
                    // False marks the packet as address-only, so no protocol number is sent and
                    // the reverse conversion creates a plain IPFilter.
                    AMTIpFilter.NextProtocolSpecified = false;

                    AMTFilter.FilterPacket.Item = AMTIpFilter;
                }
            }
            else if (filter is EthernetFilter)
            {
                CircuitBreakerInterface.CircuitBreakerPacketETHType AMTEthFilter = new CircuitBreakerInterface.CircuitBreakerPacketETHType();

                // The Ethernet frame type is taken from the user filter's ProtocolID, and
                // FromAMTFilterToUserFilter copies it back into the same property.
                AMTEthFilter.EthernetFrameType = (filter as EthernetFilter).ProtocolID;

                AMTFilter.FilterPacket.Item = AMTEthFilter;
            }

            return AMTFilter;
        }

        /// <summary>
        /// Convert from AMT Filter into User filter...
        /// </summary>
        /// <param name="AMTFilter">AMT filter to cast into user filter</param>
        /// <returns>Casted User Filter</returns>
        public static UserFilter FromAMTFilterToUserFilter(CircuitBreakerInterface.CircuitBreakerFilterInfoType AMTFilter)
        {
            // Chooses the user filter class from the runtime type of the packet item, creates it,
            // and then fills it. InitializeUserFilter_BasicMember copies the shared fields for
            // every kind, and the IP, port and TCP flag helpers are called only for the kinds that
            // carry those parts. An item that matches none of the four packet types, a null item
            // included, ends in a NotSupported exception.
            UserFilter filter;

            // One AMT packet type covers both ProtocolFilter and IPFilter, so the class is decided
            // by NextProtocolSpecified inside this branch rather than by the item type.
            if (AMTFilter.Filter.FilterPacket.Item is CircuitBreakerInterface.CircuitBreakerPacketIPType)
            {
                CircuitBreakerInterface.CircuitBreakerPacketIPType AMTIPFilter = AMTFilter.Filter.FilterPacket.Item as CircuitBreakerInterface.CircuitBreakerPacketIPType;

                if (AMTIPFilter.NextProtocolSpecified)
                {
                    // Protocol filter
                    filter = new ProtocolFilter();

                    (filter as ProtocolFilter).ProtocolID = AMTIPFilter.NextProtocol;
                }
                else
                {
                    // IP filter
                    filter = new IPFilter();
                }

                // The filter is passed by ref, but the shown helpers only set properties on it and
                // never replace the object, so the instance created above is the one returned.
                InitializeUserFilter_BasicMember(AMTFilter, ref filter);

                // This must come after the object is created as an IPFilter subclass, because the
                // helper casts the argument to IPFilter to store the address, mask and version.
                InitializeUserFilter_IPPacket(AMTIPFilter.IPPacket, ref filter);
            }
            else if (AMTFilter.Filter.FilterPacket.Item is CircuitBreakerInterface.CircuitBreakerPacketTCPType)
            {
                CircuitBreakerInterface.CircuitBreakerPacketTCPType AMTTCPFilter = AMTFilter.Filter.FilterPacket.Item as CircuitBreakerInterface.CircuitBreakerPacketTCPType;

                // TCP filter
                filter = new TCPFilter();

                InitializeUserFilter_BasicMember(AMTFilter, ref filter);

                InitializeUserFilter_IPPacket(AMTTCPFilter.IPPacket, ref filter);

                // Reads the port range or the simple port pair into the TransportLayerFilter
                // fields; a missing IPLayeredPort leaves PortFilterExists false.
                InitializeUserFilter_TransportLayer(AMTTCPFilter.IPLayeredPort, ref filter);

                TCPFlag flagon, flagoff;
                // Splits the three-state AMT flags into two sets: flags required set go to flagon,
                // flags required clear go to flagoff, and unspecified flags appear in neither.
                FromAMTTCPFlagToTCPFlag(AMTTCPFilter.TCPFlags, out flagon, out flagoff);
                (filter as TCPFilter).FlagsOn = flagon;
                (filter as TCPFilter).FlagsOff = flagoff;
            }
            else if (AMTFilter.Filter.FilterPacket.Item is CircuitBreakerInterface.CircuitBreakerPacketUDPType)
            {
                // UDP filter
                CircuitBreakerInterface.CircuitBreakerPacketUDPType AMTUDPFilter = AMTFilter.Filter.FilterPacket.Item as CircuitBreakerInterface.CircuitBreakerPacketUDPType;

                // The UDP path is the same as the TCP path without the flag step, since the UDP
                // packet type carries no TCP flags.
                filter = new UDPFilter();

                InitializeUserFilter_BasicMember(AMTFilter, ref filter);

                InitializeUserFilter_IPPacket(AMTUDPFilter.IPPacket, ref filter);
                InitializeUserFilter_TransportLayer(AMTUDPFilter.IPLayeredPort, ref filter);
            }
            else if(AMTFilter.Filter.FilterPacket.Item is CircuitBreakerInterface.CircuitBreakerPacketETHType)
            {
                // Ethernet filters carry no IP or port data, so only the shared fields and the
                // frame type are copied.
                CircuitBreakerInterface.CircuitBreakerPacketETHType AMTEthernetFilter = AMTFilter.Filter.FilterPacket.Item as CircuitBreakerInterface.CircuitBreakerPacketETHType;

                filter = new EthernetFilter();

                InitializeUserFilter_BasicMember(AMTFilter, ref filter);

                (filter as EthernetFilter).ProtocolID = AMTEthernetFilter.EthernetFrameType;
            }
            else
            {
                // The message is built from the type name of the filter info object passed in and
                // is raised with SDFailures.NotSupported so callers can tell it apart from other
                // failures.
                throw new ManageabilitySystemDefenseException(AMTFilter.GetType().Name + " does not supported", SDFailures.NotSupported);
            }

            return filter;
        }

        /// <summary>
        /// Build & Convert AMT system filter into user filter class...
        /// </summary>
        /// <param name="AMTPolicy"></param>
        /// <param name="filterHandle"></param>
        /// <returns></returns>
        public static SystemFilter FromAMTSystemFilterToFilter(CircuitBreakerInterface.CircuitBreakerPolicyType AMTPolicy, uint filterHandle)
        {
            // Anti-Spoffing filter
            if (ANTI_SPOFFING_FILTER == filterHandle)
            {
                // Only three handles are recognised. For the anti-spoofing handle the support
                // level comes from the policy's anti-spoofing settings, and a null setting gives
                // Off.
                return new AntiSpoofingFilter(StringAntiSpoffingFilter) { AntiSpoofSupport = GetAntiSoofingSupport(AMTPolicy.AntiSpoofingFilter) };

            }

            // TX else filter
            if (TX_ELSE_FILTER == filterHandle)
            {
                // The TX else filter copies the policy's default outgoing actions (count, drop,
                // event on match) into a PolicyFilter and is marked Outgoing.
                return new DefaultPolicyFilter(StringTXElseFilter) { Filter = new PolicyFilter(AMTPolicy.DefaultTXFilter.ActionCount,AMTPolicy.DefaultTXFilter.ActionDrop,AMTPolicy.DefaultTXFilter.ActionEventOnMatch), Direction = FilterDirection.Outgoing };
            }

            // RX else filter
            if (RX_ELSE_FILTER == filterHandle)
            {
                // The RX else filter does the same with the default incoming actions and is marked
                // Incoming.
                return new DefaultPolicyFilter(StringRXElseFilter) { Filter = new PolicyFilter(AMTPolicy.DefaultRXFilter.ActionCount,AMTPolicy.DefaultRXFilter.ActionDrop,AMTPolicy.DefaultRXFilter.ActionEventOnMatch), Direction = FilterDirection.Incoming };
            }
            // Any handle other than the three constants above ends here, so a caller that passes
            // an ordinary filter handle gets this exception.
            throw new ManageabilitySystemDefenseException("Not supported filter", SDFailures.NotSupported);
        }

        /// <summary>
        /// Convert TCP flags from user format into AMT format...
        /// </summary>
        /// <param name="flagOn">Flags to TCP On</param>
        /// <param name="flagOff">Flags to TCP Off</param>
        /// <returns></returns>
        public static CircuitBreakerInterface.CircuitBreakerIPLayeredTCPFlagsType FromTCPFlagToAMTTCPFlag(TCPFlag flagOn, TCPFlag flagOff)
        {
            // Each TCP flag becomes three-state in the AMT format. It stays unspecified when it is
            // in neither set, is required set when it is in flagOn, and is required clear when it
            // is only in flagOff. A flag in both sets comes out required set, because the value
            // tests only flagOn. For example, flagOn = SYN and flagOff = ACK gives SYN specified
            // and true, ACK specified and false, and every other flag left unspecified.
            CircuitBreakerInterface.CircuitBreakerIPLayeredTCPFlagsType AMTTCPFlags = new CircuitBreakerInterface.CircuitBreakerIPLayeredTCPFlagsType();

            // FIN bit mark to as finished the session...
            if (((flagOn & TCPFlag.FIN) != 0) || ((flagOff & TCPFlag.FIN) != 0))
            {
                // Setting the Specified companion is what makes the flag count at all; without it
                // the value below is ignored as "don't care".
                AMTTCPFlags.TCP_FLAG_FINSpecified = true;
                AMTTCPFlags.TCP_FLAG_FIN = ((flagOn & TCPFlag.FIN) == 0) ? false : true;
            }

            // The same pattern repeats for every flag: the flag is specified when either set names
            // it, and its value is true only when flagOn names it.
            if (((flagOn & TCPFlag.SYN) != 0) || ((flagOff & TCPFlag.SYN) != 0))
            {
                AMTTCPFlags.TCP_FLAG_SYNSpecified = true;
                AMTTCPFlags.TCP_FLAG_SYN = ((flagOn & TCPFlag.SYN) == 0) ? false : true;
            }

            if (((flagOn & TCPFlag.RST) != 0) || ((flagOff & TCPFlag.RST) != 0))
            {
                AMTTCPFlags.TCP_FLAG_RSTSpecified = true;
                AMTTCPFlags.TCP_FLAG_RST = ((flagOn & TCPFlag.RST) == 0) ? false : true;
            }

            if (((flagOn & TCPFlag.PUSH) != 0) || ((flagOff & TCPFlag.PUSH) != 0))
            {
                AMTTCPFlags.TCP_FLAG_PUSHSpecified = true;
                AMTTCPFlags.TCP_FLAG_PUSH = ((flagOn & TCPFlag.PUSH) == 0) ? false : true;
            }

            if (((flagOn & TCPFlag.ACK) != 0) || ((flagOff & TCPFlag.ACK) != 0))
            {
                AMTTCPFlags.TCP_FLAG_ACKSpecified = true;
                AMTTCPFlags.TCP_FLAG_ACK = ((flagOn & TCPFlag.ACK) == 0) ? false : true;
            }

            if (((flagOn & TCPFlag.URG) != 0) || ((flagOff & TCPFlag.URG) != 0))
            {
                AMTTCPFlags.TCP_FLAG_URGSpecified = true;
                AMTTCPFlags.TCP_FLAG_URG = ((flagOn & TCPFlag.URG) == 0) ? false : true;
            }
            // ECNE, CWR and NS follow the same rule as the classic flags above.
            if (((flagOn & TCPFlag.ECNE) != 0) || ((flagOff & TCPFlag.ECNE) != 0))
            {
                AMTTCPFlags.TCP_FLAG_ECNESpecified = true;
                AMTTCPFlags.TCP_FLAG_ECNE = ((flagOn & TCPFlag.ECNE) == 0) ? false : true;
            }
            if (((flagOn & TCPFlag.CWR) != 0) || ((flagOff & TCPFlag.CWR) != 0))
            {
                AMTTCPFlags.TCP_FLAG_CWRSpecified = true;
                AMTTCPFlags.TCP_FLAG_CWR = ((flagOn & TCPFlag.CWR) == 0) ? false : true;
            }

            if (((flagOn & TCPFlag.NS) != 0) || ((flagOff & TCPFlag.NS) != 0))
            {
                AMTTCPFlags.TCP_FLAG_NSSpecified = true;
                AMTTCPFlags.TCP_FLAG_NS = ((flagOn & TCPFlag.NS) == 0) ? false : true;
            }

            // When both sets are None, no Specified field is set, so the result matches packets
            // with any flags.
            return AMTTCPFlags;
        }

        /// <summary>
        /// Convert TCP flags from AMT format into User format...
        /// </summary>
        /// <param name="AMTITCPFlag">AMT TCP flags</param>
        /// <param name="flagOn">User TCP flags to turn on</param>
        /// <param name="flagOff">User TCP flags to turn off</param>
        public static void FromAMTTCPFlagToTCPFlag(CircuitBreakerInterface.CircuitBreakerIPLayeredTCPFlagsType AMTITCPFlag, out TCPFlag flagOn, out TCPFlag flagOff)
        {
            // Both sets start at None so that flags left unspecified in the AMT object appear in
            // neither output set. Round trip example: SYN in both flagOn and flagOff is written as
            // required set, so it comes back only in flagOn.
            flagOn = TCPFlag.None;
            flagOff = TCPFlag.None;

            // FIN bit mark to as finished the session...
            if (AMTITCPFlag.TCP_FLAG_FINSpecified == true)
            {
                // A specified flag goes to exactly one set, on when its value is true and off when
                // false, so the two output sets never share a bit.
                if (AMTITCPFlag.TCP_FLAG_FIN == true)
                    flagOn |= TCPFlag.FIN;
                else
                    flagOff |= TCPFlag.FIN;
            }

            // SYN bit to to set TCP Sequence Numbers
            if (AMTITCPFlag.TCP_FLAG_SYNSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_SYN == true)
                    flagOn |= TCPFlag.SYN;
                else
                    flagOff |= TCPFlag.SYN;
            }

            // RST Reset the connection. Usually the result of infeasible transmissions
            if (AMTITCPFlag.TCP_FLAG_RSTSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_RST == true)
                    flagOn |= TCPFlag.RST;
                else
                    flagOff |= TCPFlag.RST;
            }

            // PDH Used with buffered I/O operations - push the data to sent
            if (AMTITCPFlag.TCP_FLAG_PUSHSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_PUSH == true)
                    flagOn |= TCPFlag.PUSH;
                else
                    flagOff |= TCPFlag.PUSH;
            }

            // ACK indicate that the Acknowledgement field should be read
            if (AMTITCPFlag.TCP_FLAG_ACKSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_ACK == true)
                    flagOn |= TCPFlag.ACK;
                else
                    flagOff |= TCPFlag.ACK;
            }

            // URG - the packet include urgent data
            if (AMTITCPFlag.TCP_FLAG_URGSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_URG == true)
                    flagOn |= TCPFlag.URG;
                else
                    flagOff |= TCPFlag.URG;
            }

            // ECNE - ECN-Echo - WWhen set in SYN mode indicate ECN - Echo capable
            // ECNE when set in non-SYN mode indicates congestion experienced
            if (AMTITCPFlag.TCP_FLAG_ECNESpecified == true)
            {
                // ECNE, CWR and NS are split the same way as the other flags.
                if (AMTITCPFlag.TCP_FLAG_ECNE == true)
                    flagOn |= TCPFlag.ECNE;
                else
                    flagOff |= TCPFlag.ECNE;
            }

            // CWR - CWR - Congestion window reduced - indicates that sender receive a congenstion notification
            if (AMTITCPFlag.TCP_FLAG_CWRSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_CWR == true)
                    flagOn |= TCPFlag.CWR;
                else
                    flagOff |= TCPFlag.CWR;
            }

            // NS bit is the ECN nonce sum bit
            if (AMTITCPFlag.TCP_FLAG_NSSpecified == true)
            {
                if (AMTITCPFlag.TCP_FLAG_NS == true)
                    flagOn |= TCPFlag.NS;
                else
                    flagOff |= TCPFlag.NS;
            }
        }

        /// <summary>
        /// Convert Policy from AMT format into User format...
        /// </summary>
        /// <param name="AMTPolicy">Input AMT Policy</param>
        /// <param name="filtersCollection">Collection of filters that exist for this policy</param>
        /// <returns>User Policy</returns>
        public static Policy FromAMTPolicyToPolicy(CircuitBreakerInterface.CircuitBreakerPolicyInfoType AMTPolicy, Collection<CircuitBreakerInterface.CircuitBreakerFilterInfoType> filtersCollection)
        {
            // Builds a user Policy from the AMT policy info and the separately supplied filters.
            // The scalar fields are copied first, then every filter in filtersCollection is
            // converted in order, so the policy's filter list has the same order and count as the
            // input collection. If one filter has an unsupported packet type, its exception leaves
            // this method and no policy is returned.
            Policy policy = new Policy();
            // The policy creation handle becomes the InstanceID, the same way filters take their
            // FilterCreationHandle in InitializeUserFilter_BasicMember.
            policy.InstanceID = AMTPolicy.PolicyCreationHandle;
            // A null AMT name leaves whatever name the new Policy already holds instead of writing
            // null over it.
            if (AMTPolicy.Policy.PolicyName != null)
            {
                policy.Name = AMTPolicy.Policy.PolicyName;
            }
            policy.Precedence = AMTPolicy.Policy.PolicyPrecedence;

            // Each default filter is turned into a PolicyFilter from its three action flags, in
            // the order count, drop, event on match, which is the same order
            // FromAMTSystemFilterToFilter uses for the else filters.
            policy.TxFilter = new PolicyFilter(AMTPolicy.Policy.DefaultTXFilter.ActionCount, AMTPolicy.Policy.DefaultTXFilter.ActionDrop, AMTPolicy.Policy.DefaultTXFilter.ActionEventOnMatch);
            policy.RxFilter = new PolicyFilter(AMTPolicy.Policy.DefaultRXFilter.ActionCount, AMTPolicy.Policy.DefaultRXFilter.ActionDrop, AMTPolicy.Policy.DefaultRXFilter.ActionEventOnMatch);

            // A null anti-spoofing setting maps to Off, as GetAntiSoofingSupport shows.
            policy.antiSpoofingSupport = GetAntiSoofingSupport(AMTPolicy.Policy.AntiSpoofingFilter);

            // Timeout is copied only when the AMT side marks it as specified; otherwise the Policy
            // keeps its own default timeout.
            if (AMTPolicy.Policy.TimeoutSpecified == true)
            {
                policy.Timeout = AMTPolicy.Policy.Timeout;
            }
            // A new collection is created here, so the result holds only the converted filters and
            // nothing from an earlier value.
            policy.Filters = new Collection<UserFilter>();
            foreach (CircuitBreakerInterface.CircuitBreakerFilterInfoType AMTFilter in filtersCollection)
            {
                UserFilter filter = EOISDConvertor.FromAMTFilterToUserFilter(AMTFilter);
                policy.Filters.Add(filter);
            }

            return policy;
        }

        /// <summary>
        /// Get Antispoffing support status
        /// </summary>
        /// <param name="antiSppfingFilter">Input filter</param>
        /// <returns>Intel.Manageability.SystemDefense.AntiSpoofingSupport</returns>
        public static AntiSpoofingSupport GetAntiSoofingSupport(CircuitBreakerInterface.CircuitBreakerAntiSpoofingFilterType antiSppfingFilter)
        {
            // Counting or event on match or both
            if (antiSppfingFilter != null)
            {

                // Maps the two action flags to one value, with both set checked first: count and
                // event gives CountingAndEventOnMatch, count alone gives Count, event alone gives
                // EventOnMatch, and neither set gives Off, the same as a null setting.
                if ((antiSppfingFilter.ActionCount == true) && (antiSppfingFilter.ActionEventOnMatch == true))
                {
                    return AntiSpoofingSupport.CountingAndEventOnMatch;
                }
                else if (antiSppfingFilter.ActionCount == true)
                {
                    return AntiSpoofingSupport.Count;
                }
                else if (antiSppfingFilter.ActionEventOnMatch == true)
                {
                    return AntiSpoofingSupport.EventOnMatch;
                }
            }
            return AntiSpoofingSupport.Off;
        }

        /// <summary>
        /// Convert from user format to AMT format
        /// </summary>
        /// <param name="antiSppfingFilter">Input filter</param>
        /// <returns>Converted filter</returns>
        public static CircuitBreakerInterface.CircuitBreakerAntiSpoofingFilterType GetAntiSpoofingFilter(AntiSpoofingSupport antiSppfingFilter)
        {
            // Off becomes a null AMT setting, which GetAntiSoofingSupport turns back into Off, so
            // Off survives a round trip.
            if (AntiSpoofingSupport.Off == antiSppfingFilter)
                return null;

            // A value that matches none of the three cases below leaves both actions at the
            // defaults of the new object.
            CircuitBreakerInterface.CircuitBreakerAntiSpoofingFilterType AMTAntiSpoofingFilter = new CircuitBreakerInterface.CircuitBreakerAntiSpoofingFilterType();

            // Counting or event on match or both
            if (AntiSpoofingSupport.CountingAndEventOnMatch == antiSppfingFilter)
            {
                // The chained assignment sets both flags to true, the inverse of the first test in
                // GetAntiSoofingSupport.
                AMTAntiSpoofingFilter.ActionCount = AMTAntiSpoofingFilter.ActionEventOnMatch = true;
            }
            else if (AntiSpoofingSupport.Count == antiSppfingFilter)
            {
                AMTAntiSpoofingFilter.ActionCount = true;
                AMTAntiSpoofingFilter.ActionEventOnMatch = false;
            }
            else if (AntiSpoofingSupport.EventOnMatch == antiSppfingFilter)
            {
                AMTAntiSpoofingFilter.ActionCount = false;
                AMTAntiSpoofingFilter.ActionEventOnMatch = true;
            }

            return AMTAntiSpoofingFilter;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Convert IP packet from AMT format to User format...
        /// </summary>
        /// <param name="AMTIPPacket">Input AMT format</param>
        /// <param name="ipFilter">User format output,reference filter...</param>
        public static void InitializeUserFilter_IPPacket(CircuitBreakerInterface.CircuitBreakerIPPacketType AMTIPPacket, ref UserFilter ipFilter)
        {
            // IPv4 
            if (AMTIPPacket.Item is CircuitBreakerInterface.CircuitBreakerIPv4Type)
            {
                // A new IPv4 object is used only to hold a reference to the incoming address
                // description, and everything is then read through that description. The user
                // filter must be an IPFilter, since every write below goes through an "as
                // IPFilter" cast.
                CircuitBreakerInterface.CircuitBreakerIPv4Type AMTIPv4Filter = new CircuitBreakerInterface.CircuitBreakerIPv4Type();
                AMTIPv4Filter.IPv4Desc = (AMTIPPacket.Item as CircuitBreakerInterface.CircuitBreakerIPv4Type).IPv4Desc;

                // IPv4 address,netmask,source/destination
                (ipFilter as IPFilter).IpVersion = IPVersion.IPv4;

                // A null description means no address match; the version is still set, but
                // address, mask and direction keep their previous values, and a null address makes
                // InitializeAMTFilter_IPPacket send a null description again.
                if (AMTIPv4Filter.IPv4Desc != null)
                {
                    (ipFilter as IPFilter).IPAddress = IPAddress.Parse(AMTIPv4Filter.IPv4Desc.Address);
                    (ipFilter as IPFilter).IPMask = IPAddress.Parse(AMTIPv4Filter.IPv4Desc.AddressMask);
                    (ipFilter as IPFilter).IPHeaderAddress = (HeaderIPAddress)AMTIPv4Filter.IPv4Desc.IPAddressDirection;
                }
            }
            else
            {
                // Any item that is not an IPv4 description is read as IPv6.
                CircuitBreakerInterface.CircuitBreakerIPv6Type AMTIPv6Filter = new CircuitBreakerInterface.CircuitBreakerIPv6Type();
                AMTIPv6Filter.IPv6Desc = (AMTIPPacket.Item as CircuitBreakerInterface.CircuitBreakerIPv6Type).IPv6Desc;

                // IPv6 address,netmask,source/destination
                (ipFilter as IPFilter).IpVersion = IPVersion.IPv6;

                // IPAddress.Parse throws FormatException if the address or mask text is not a
                // valid address, so one bad filter stops the whole conversion. The raw direction
                // number is cast straight to HeaderIPAddress.
                if (AMTIPv6Filter.IPv6Desc != null)
                {
                    (ipFilter as IPFilter).IPAddress = IPAddress.Parse(AMTIPv6Filter.IPv6Desc.Address);
                    (ipFilter as IPFilter).IPMask = IPAddress.Parse(AMTIPv6Filter.IPv6Desc.AddressMask);
                    (ipFilter as IPFilter).IPHeaderAddress = (HeaderIPAddress)AMTIPv6Filter.IPv6Desc.IPAddressDirection;
                }
            }
        }

        /// <summary>
        /// Convert fillter's basic member...
        /// </summary>
        /// <param name="AMTFilter">AMT basic filter</param>
        /// <param name="filter">Converted filter</param>
        public static void InitializeUserFilter_BasicMember(CircuitBreakerInterface.CircuitBreakerFilterInfoType AMTFilter, ref UserFilter filter)
        {
            // Copies the fields that every filter kind shares. The creation handle becomes the
            // InstanceID, and a null name keeps the name already on the new object.
            filter.InstanceID = AMTFilter.FilterCreationHandle;
            if (AMTFilter.Filter.FilterName != null)
                filter.Name = AMTFilter.Filter.FilterName;
            // Profile and Direction are raw numeric casts from the AMT values, the reverse of the
            // ushort casts in FromUserFilterToAMTFilter.
            filter.Profile = (FilterType)AMTFilter.Filter.FilterProfile;
            // EventsPerSecond is filled only when the raw profile value equals 2; for every other
            // profile it keeps whatever the new user object holds.
            if (AMTFilter.Filter.FilterProfile == 2)
                filter.EventsPerSecond = AMTFilter.Filter.FilterProfileData;
            filter.Direction = (FilterDirection)AMTFilter.Filter.FilterDirection;
            filter.CreateEvent = AMTFilter.Filter.ActionEventOnMatch;
        }

        /// <summary>
        /// Convert from AMT format into user's Transport layer 
        /// </summary>
        /// <param name="layeredPort">Input filter</param>
        /// <param name="transportLayerFilter">Output reference filter</param>
        public static void InitializeUserFilter_TransportLayer(CircuitBreakerInterface.CircuitBreakerIPLayeredPortType layeredPort, ref UserFilter transportLayerFilter)
        {
            // Not filter layer port
            if (layeredPort == null)
            {
                (transportLayerFilter as TransportLayerFilter).PortFilterExists = false;
            }
            // layered port - source...
            else if (CircuitBreakerInterface.ItemChoiceType.IPLayeredPortRangeSource == layeredPort.ItemElementName)
            {
                (transportLayerFilter as TransportLayerFilter).PortFilterExists = true;
                (transportLayerFilter as TransportLayerFilter).HeaderPortAddress = HeaderPortAddresses.Source;
                (transportLayerFilter as TransportLayerFilter).Port1 = (layeredPort.Item as CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType).PortMin;
                (transportLayerFilter as TransportLayerFilter).Port2 = (layeredPort.Item as CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType).PortMax;
            }
            // layered port - destination...
            else if (CircuitBreakerInterface.ItemChoiceType.IPLayeredPortRangeDestination == layeredPort.ItemElementName)
            {
                (transportLayerFilter as TransportLayerFilter).PortFilterExists = true;
                (transportLayerFilter as TransportLayerFilter).HeaderPortAddress = HeaderPortAddresses.Destination;
                (transportLayerFilter as TransportLayerFilter).Port1 = (layeredPort.Item as CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType).PortMin;
                (transportLayerFilter as TransportLayerFilter).Port2 = (layeredPort.Item as CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType).PortMax;
            }
            // layered port - simple...
            else if (CircuitBreakerInterface.ItemChoiceType.IPLayeredPortSimple == layeredPort.ItemElementName)
            {
                (transportLayerFilter as TransportLayerFilter).PortFilterExists = true;
                (transportLayerFilter as TransportLayerFilter).HeaderPortAddress = HeaderPortAddresses.Both;
                (transportLayerFilter as TransportLayerFilter).Port1 = (layeredPort.Item as CircuitBreakerInterface.CircuitBreakerIPLayeredPortSimpleType).SourcePort;
                (transportLayerFilter as TransportLayerFilter).Port2 = (layeredPort.Item as CircuitBreakerInterface.CircuitBreakerIPLayeredPortSimpleType).DestinationPort;
            }
        }

        /// <summary>
        /// Convert IP address based filter into AMT transportation format...
        /// </summary>
        /// <param name="ipFilter">Input filter</param>
        /// <returns>Output converted format</returns>
        public static CircuitBreakerInterface.CircuitBreakerIPPacketType InitializeAMTFilter_IPPacket(IPFilter ipFilter)
        {
            // Builds the AMT IP part from the user filter. IPv4 is chosen only when IpVersion is
            // IPv4, and every other version value produces an IPv6 description.
            CircuitBreakerInterface.CircuitBreakerIPPacketType AMTIpFilter = new CircuitBreakerInterface.CircuitBreakerIPPacketType();

            // IPv4 
            if (IPVersion.IPv4 == ipFilter.IpVersion)
            {
                CircuitBreakerInterface.CircuitBreakerIPv4Type IPv4 = new CircuitBreakerInterface.CircuitBreakerIPv4Type();

                // Address & mask...
                if (ipFilter.IPAddress != null)
                {
                    IPv4.IPv4Desc = new CircuitBreakerInterface.CircuitBreakerIPv4AddressAndMaskType();
                    IPv4.IPv4Desc.Address = ipFilter.IPAddress.ToString();
                    IPv4.IPv4Desc.AddressMask = ipFilter.IPMask.ToString();
                    // The direction is written as 0 for Source and 1 for any other HeaderIPAddress
                    // value, while the reverse path casts the stored number straight back to the
                    // enum.
                    IPv4.IPv4Desc.IPAddressDirection = (ushort)(ipFilter.IPHeaderAddress == HeaderIPAddress.Source ? 0 : 1);
                }
                else
                {
                    IPv4.IPv4Desc = null;
                }

                AMTIpFilter.Item = IPv4;
            }
            else
            {
                CircuitBreakerInterface.CircuitBreakerIPv6Type IPv6 = new CircuitBreakerInterface.CircuitBreakerIPv6Type();

                // Address & mask...
                if (ipFilter.IPAddress != null)
                {
                    // The IPv6 branch mirrors the IPv4 one; the address and mask are sent as text
                    // produced by IPAddress.ToString.
                    IPv6.IPv6Desc = new CircuitBreakerInterface.CircuitBreakerIPv6AddressAndMaskType();
                    IPv6.IPv6Desc.Address = ipFilter.IPAddress.ToString();
                    IPv6.IPv6Desc.AddressMask = ipFilter.IPMask.ToString();
                    IPv6.IPv6Desc.IPAddressDirection = (ushort)(ipFilter.IPHeaderAddress == HeaderIPAddress.Source ? 0 : 1);
                }
                else
                {
                    IPv6.IPv6Desc = null;
                }

                AMTIpFilter.Item = IPv6;
            }

            return AMTIpFilter;
        }

        /// <summary>
        /// Convert IP based filter into AMT transportation format...
        /// </summary>
        /// <param name="ipFilter">User input filter</param>
        /// <returns>Output converted format </returns>
        public static CircuitBreakerInterface.CircuitBreakerIPLayeredPortType InitializeAMTFilter_TransportLayer(IPFilter ipFilter)
        {
            // Builds the AMT port part. The filter must be a TransportLayerFilter, because every
            // field is read through that cast. ItemElementName tells the AMT side which kind of
            // object Item holds, so the two must be set together.
            CircuitBreakerInterface.CircuitBreakerIPLayeredPortType AMTIPLayeredPort = new CircuitBreakerInterface.CircuitBreakerIPLayeredPortType();

            if ((ipFilter as TransportLayerFilter).PortFilterExists)
            {
                // Source and Destination both send a range with Port1 as the minimum and Port2 as
                // the maximum, and differ only in the element name;
                // InitializeUserFilter_TransportLayer reads the element name to choose the
                // HeaderPortAddress again.
                if ((ipFilter as TransportLayerFilter).HeaderPortAddress == HeaderPortAddresses.Source)
                {
                    CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType layeredPortFilter = new CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType();

                    layeredPortFilter.PortMin = (ushort)(ipFilter as TransportLayerFilter).Port1;
                    layeredPortFilter.PortMax = (ushort)(ipFilter as TransportLayerFilter).Port2;

                    AMTIPLayeredPort.ItemElementName = CircuitBreakerInterface.ItemChoiceType.IPLayeredPortRangeSource;
                    AMTIPLayeredPort.Item = layeredPortFilter;
                }
                else if ((ipFilter as TransportLayerFilter).HeaderPortAddress == HeaderPortAddresses.Destination)
                {
                    CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType layeredPortFilter = new CircuitBreakerInterface.CircuitBreakerIPLayeredPortRangeType();

                    layeredPortFilter.PortMin = (ushort)(ipFilter as TransportLayerFilter).Port1;
                    layeredPortFilter.PortMax = (ushort)(ipFilter as TransportLayerFilter).Port2;

                    AMTIPLayeredPort.ItemElementName = CircuitBreakerInterface.ItemChoiceType.IPLayeredPortRangeDestination;
                    AMTIPLayeredPort.Item = layeredPortFilter;
                }
                else
                {
                    // Any other HeaderPortAddress value, such as Both, is sent as a simple pair
                    // with Port1 as the source port and Port2 as the destination port instead of a
                    // range.
                    CircuitBreakerInterface.CircuitBreakerIPLayeredPortSimpleType simpleLayeredPortFilter = new CircuitBreakerInterface.CircuitBreakerIPLayeredPortSimpleType();
                    simpleLayeredPortFilter.SourcePort = (ushort)(ipFilter as TransportLayerFilter).Port1;
                    simpleLayeredPortFilter.DestinationPort = (ushort)(ipFilter as TransportLayerFilter).Port2;

                    AMTIPLayeredPort.ItemElementName = CircuitBreakerInterface.ItemChoiceType.IPLayeredPortSimple;
                    AMTIPLayeredPort.Item = simpleLayeredPortFilter;
                }
            }
            // When PortFilterExists is false the empty object is dropped and null is returned, so
            // the TCP or UDP packet carries no port part.
            return (ipFilter as TransportLayerFilter).PortFilterExists ? AMTIPLayeredPort : null;
        }
        #endregion
    }
}
