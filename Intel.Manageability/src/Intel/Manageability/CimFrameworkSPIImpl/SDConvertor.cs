/*
 * Converts System Defense data between the high-level API types (policies, user filters, TCP flag
 * sets, network interfaces) and the typed CIM/AMT objects, in both directions. Reading goes from
 * an AMT_SystemDefensePolicy and its AMT_ComplexFilterEntryBase filters through
 * FromAMTPolicyToPolicy, which calls FromAMTUserFilterToFilter for each filter, and that in turn
 * uses the IP-string and TCP-flag helpers. Writing goes through FromFilterToAMTFilter, which uses
 * the reverse helpers. Callers must first split a filter whose direction is Both into separate
 * filters. Values the converters cannot represent raise ManageabilitySystemDefenseException with
 * an SDFailures code. The class holds no mutable state, only constants.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.SystemDefense;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    /// <summary>
    /// Class that contains static methods of Convertor in CimFrameworkSPIImpl layer to convert Cim<->HLAPI structures,
    /// <para/>Arguments of TCP flags specially need to adapt from [HLAPI](flags enumeration) -> [SPI](ushort array) -> [CIM](ushort array), vice versa.
    /// </summary>

    internal class SDConvertor
    {
        /// <summary>
        /// Prefix of policy InstanceID strings: FromPolicyInstanceIDUintToString prepends it and
        /// FromPolicyInstanceIDStringToUint strips it by its length.
        /// </summary>
        private const string StringHandle = "Intel(r) AMT:Handle:";
        /// <summary>
        /// These two link-technology values are the only ones
        /// FromEthernetLinkTechnologyToNetworkInterface accepts; any other value throws.
        /// </summary>
        private const int InterfaceWired = 2;	        //DSP0215 Table 29-"Ethernet LinkTechnology" CIM_NetworkPort: ValueMap {1, 2, 3, ...}, Values{"Unknown", "Ethernet 802.3", "Ethernet 802.5", "Wireless", ...
        private const int InterfaceWireless = 11;	    //DSP0215 Table 29-"Ethernet LinkTechnology" CIM_NetworkPort: ValueMap {1, 2, 3, ...}, Values{"Unknown", "Ethernet 802.3", "Ethernet 802.5", "Wireless", ...
        /// <summary>
        /// FromAMTSystemFilterToFilter compares a filter's name against these three exact names to
        /// choose which system filter to build.
        /// </summary>
        private const string StringAntiSpoffingFilter = "Anti Spoofing Filter";
        private const string StringTXElseFilter = "TX Else Filter";
        private const string StringRXElseFilter = "RX Else Filter";
        /// <summary>
        /// Written into the naming and key properties of every AMT filter that
        /// FromFilterToAMTFilter builds.
        /// </summary>
        private const string StringNotApplicable = "n/a";

        #region Constructor
        /// <summary>
        /// Private and empty so the class cannot be instantiated; every member is static.
        /// </summary>
        private SDConvertor()
        {
        }
        #endregion

        #region Methods

        #region NetworkInterface

        /// <summary>
        /// Maps exactly one link-technology value to one NetworkInterface flag, so a value holding
        /// several technologies cannot be passed here.
        /// </summary>
        public static NetworkInterface FromEthernetLinkTechnologyToNetworkInterface(int linkTechnology)
        {
            if (linkTechnology == InterfaceWired)
            {
                return NetworkInterface.Wired;
            }
            else if (linkTechnology == InterfaceWireless)
            {
                return NetworkInterface.Wireless;
            }
            else
            {
                throw new ManageabilitySystemDefenseException("Internal Error: Illegal linkTechnology " + linkTechnology
                    , SDFailures.InternalError);
            }
        }

        /// <summary>
        /// Each set flag adds its own link-technology value, in the order Wired then Wireless, so
        /// Wired|Wireless gives {2, 11} and no flag gives an empty collection. Any other bit in the
        /// enum is ignored here, unlike in SplitNetworkInterface.
        /// </summary>
        public static System.Collections.ObjectModel.Collection<int> FromNetworkInterfaceToEthernetLinkTechnology(NetworkInterface networkInterface)
        {
            System.Collections.ObjectModel.Collection<int> result = new System.Collections.ObjectModel.Collection<int>();
            if ((networkInterface & NetworkInterface.Wired) != 0)
            {
                result.Add(InterfaceWired);
            }
            if ((networkInterface & NetworkInterface.Wireless) != 0)
            {
                result.Add(InterfaceWireless);
            }

            return result;
        }

        #endregion

        #region TCPFlag<->ushort array

        /// <summary>
        /// Each bit set in the HLAPI flags enum becomes one AMTTCPFlag value in the array, always
        /// in the order FIN, SYN, RST, PUSH, ACK, URG, ECNE, CWR, NS. TCPFlag.None gives an empty
        /// array, and a bit outside these nine is dropped.
        /// </summary>
        public static ushort[] FromTCPFlagToUshortArrray(TCPFlag flags)
        {
            List<ushort> tcpFlagList = new List<ushort>();
            
            if ((flags & TCPFlag.FIN) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.FIN);
            }
            if ((flags & TCPFlag.SYN) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.SYN);
            }
            if ((flags & TCPFlag.RST) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.RST);
            }
            if ((flags & TCPFlag.PUSH) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.PUSH);
            }
            if ((flags & TCPFlag.ACK) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.ACK);
            }
            if ((flags & TCPFlag.URG) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.URG);
            }
            if ((flags & TCPFlag.ECNE) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.ECNE);
            }
            if ((flags & TCPFlag.CWR) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.CWR);
            }
            if ((flags & TCPFlag.NS) != 0)
            {
                tcpFlagList.Add((ushort)AMTTCPFlag.NS);
            }

            return tcpFlagList.ToArray();
        }

        /// <summary>
        /// ORs together the HLAPI flag for each array element. Values that match no case are
        /// skipped, since the switch has no default, and a repeated value has no further effect. An
        /// empty array gives TCPFlag.None; a null array throws on the foreach.
        /// </summary>
        public static TCPFlag FromUshortArrraytoTCPFlag(ushort[] AMTTCPFlags)
        {
            TCPFlag flags = TCPFlag.None;
            
            foreach (ushort amtTCPFlag in AMTTCPFlags)
            {
                switch ((AMTTCPFlag)amtTCPFlag)
                {
                    case AMTTCPFlag.FIN:
                        flags |= TCPFlag.FIN;
                        break;
                    case AMTTCPFlag.SYN:
                        flags |= TCPFlag.SYN;
                        break;
                    case AMTTCPFlag.RST:
                        flags |= TCPFlag.RST;
                        break;
                    case AMTTCPFlag.PUSH:
                        flags |= TCPFlag.PUSH;
                        break;
                    case AMTTCPFlag.ACK:
                        flags |= TCPFlag.ACK;
                        break;
                    case AMTTCPFlag.URG:
                        flags |= TCPFlag.URG;
                        break;
                    case AMTTCPFlag.ECNE:
                        flags |= TCPFlag.ECNE;
                        break;
                    case AMTTCPFlag.CWR:
                        flags |= TCPFlag.CWR;
                        break;
                    case AMTTCPFlag.NS:
                        flags |= TCPFlag.NS;
                        break;
                }
            }

            return flags;
        }

        #endregion

        #region Policy <-> PolicyID

        /// <summary>
        /// Removes as many leading characters as StringHandle has, whatever those characters are,
        /// then parses the rest. For example, StringHandle followed by "42" gives 42. A non-numeric
        /// or negative remainder makes uint.Parse throw, and a string shorter than the prefix makes
        /// Remove throw.
        /// </summary>
        public static uint FromPolicyInstanceIDStringToUint(string policyID)
        {
            return uint.Parse(policyID.Remove(0, StringHandle.Length));
        }

        /// <summary>
        /// Inverse of FromPolicyInstanceIDStringToUint: 42 becomes StringHandle followed by "42".
        /// </summary>
        public static string FromPolicyInstanceIDUintToString(uint policyID)
        {
            return StringHandle + policyID.ToString();
        }

        #endregion

        #region IPAddress <-> IP String

        public static string FromIPAddressToIPString(IPAddress ipAddress)
        {
            string result = "";
            byte[] addressBytes = ipAddress.GetAddressBytes();
            for (int i = 0; i < addressBytes.Length; i++)
            {
                result += addressBytes[i].ToString("x2");
            }

            return result;
        }

        /// <summary>
        /// Reads the string two hex digits at a time, so "c0a80001" becomes the bytes {192, 168, 0,
        /// 1}. An odd trailing character is ignored because the length is halved. The IPAddress
        /// constructor treats 4 bytes as IPv4 and 16 bytes as IPv6, and throws for other lengths.
        /// </summary>
        public static IPAddress FromIPStringToIPAddress(string ipString)
        {
            byte[] addressBytes = new byte[ipString.Length / 2];
            for (int i = 0; i < ipString.Length /2; i++)
            {
                addressBytes[i] = Convert.ToByte(ipString.Substring(i * 2, 2), 16);
            }

            return new IPAddress(addressBytes);
        }

        #endregion

        #region AMT_SystemDefensePolicy <-> Policy

        /// <summary>
         /// Convert an AMT_SystemDefensePolicy to a policy
         /// </summary>
         /// <param name="AMTPolicy">An AMT_SystemDefensePolicy</param>
         /// <param name="filtersCollection">HLAPI:Filters included in the policy</param>
         /// <param name="supportTimeout">Whether current platform support timeout
         /// <para>If the platform doesn't support timeout, it would always return zero value.</para></param>
         /// <returns>A policy</returns>
        public static Policy FromAMTPolicyToPolicy(AMT_SystemDefensePolicy AMTPolicy, System.Collections.ObjectModel.Collection<AMT_ComplexFilterEntryBase> filtersCollection, bool supportTimeout)
        {
            // Copies the policy's identity and precedence, builds the transmit and receive default
            // filters, reads the timeout, then converts every user filter. An unsupported filter
            // type aborts the whole conversion with the exception thrown by
            // FromAMTUserFilterToFilter.
            Policy ret = new Policy();

            ret.InstanceID = SDConvertor.FromPolicyInstanceIDStringToUint(AMTPolicy.InstanceID);
            if (AMTPolicy.PolicyNameExist)
            {
                ret.Name = AMTPolicy.PolicyName;
            }
            // PolicyPrecedence is cast straight to uint, so its value is kept without any range
            // check.
            ret.Precedence = (uint)AMTPolicy.PolicyPrecedence;

            ret.TxFilter = new PolicyFilter(AMTPolicy.TxDefaultCount, AMTPolicy.TxDefaultDrop, AMTPolicy.TxDefaultMatchEvent);
            ret.RxFilter = new PolicyFilter(AMTPolicy.RxDefaultCount, AMTPolicy.RxDefaultDrop, AMTPolicy.RxDefaultMatchEvent);

            // A policy that lacks the anti-spoofing property is reported as Off rather than left
            // at the Policy default.
            if (AMTPolicy.AntiSpoofingSupportExist)
            {
                ret.antiSpoofingSupport = (AntiSpoofingSupport)AMTPolicy.AntiSpoofingSupport;
            }
            else
            {
                ret.antiSpoofingSupport = AntiSpoofingSupport.Off;
            }

            try
            {
                // Starts at zero so that platforms without timeout support report a timeout of 0
                // without calling GetTimeout.
                uint value = 0;

                if (supportTimeout)
                {
                    AMTPolicy.GetTimeout(ref value);
                }
                ret.Timeout = value;
            }
            catch (Exception e)
            {
                // Wraps any failure of GetTimeout as an AMTFailure that carries the policy name
                // and the inner exception. Name is empty or default here if the policy had no
                // name.
                throw new ManageabilitySystemDefenseException("Failed to get the timeout of policy " + ret.Name + " : " + e.Message
                    , SDFailures.AMTFailure, ret.Name, e);
            }

            ret.Filters = new System.Collections.ObjectModel.Collection<UserFilter>();
            foreach (AMT_ComplexFilterEntryBase filter in filtersCollection)
            {
                UserFilter userFilter = SDConvertor.FromAMTUserFilterToFilter(filter);
                ret.Filters.Add(userFilter);
            }
            return ret;
        }

        #endregion

        #region AMT_ComplexFilterEntryBase <-> Filter

        /// <summary>
        /// The concrete CIM type decides the HLAPI type. IP header filters become IPFilter or one
        /// of its protocol-specific subclasses, 802.1 header filters become EthernetFilter, and any
        /// other type throws NotSupported.
        /// </summary>
        public static UserFilter FromAMTUserFilterToFilter(AMT_ComplexFilterEntryBase AMTFilter)
        {
            if (AMTFilter is AMT_IPHeadersFilter)
            {
                AMT_IPHeadersFilter AMTIPHeadersFilter = (AMT_IPHeadersFilter)AMTFilter;
                IPFilter ipFilter;
                #region IPFilter

                // The protocol ID chooses the subclass: 6 gives TCPFilter, 17 gives UDPFilter, any
                // other value gives a ProtocolFilter that keeps the ID, and a filter without a
                // protocol ID stays a plain IPFilter.
                if (AMTIPHeadersFilter.HdrProtocolIDExist)
                {
                    if (AMTIPHeadersFilter.HdrProtocolID == 6)
                    {
                        ipFilter = new TCPFilter();

                    }
                    else if (AMTIPHeadersFilter.HdrProtocolID == 17)
                    {
                        ipFilter = new UDPFilter();
                    }
                    else
                    {
                        ipFilter = new ProtocolFilter();
                        ((ProtocolFilter)ipFilter).ProtocolID = AMTIPHeadersFilter.HdrProtocolID;
                    }
                }
                else
                {
                    ipFilter = new IPFilter();
                }

                if (AMTIPHeadersFilter.InstanceIDExist)
                {
                    // InstanceID is parsed as a bare decimal number, so a non-numeric string makes
                    // UInt32.Parse throw.
                    ipFilter.InstanceID = UInt32.Parse(AMTIPHeadersFilter.InstanceID);
                }
                if (AMTIPHeadersFilter.NameExist)
                {
                    ipFilter.Name = AMTIPHeadersFilter.Name;
                }

                // When profile data exists, it is stored as EventsPerSecond and FilterProfile is
                // not copied. The Profile property then keeps whatever value the new filter
                // started with.
                if (AMTIPHeadersFilter.FilterProfileDataExist)
                {
                    ipFilter.EventsPerSecond = AMTIPHeadersFilter.FilterProfileData;
                }
                else
                {
                    ipFilter.Profile = (FilterType)AMTIPHeadersFilter.FilterProfile;
                }

                ipFilter.Direction = (FilterDirection)AMTIPHeadersFilter.FilterDirection;
                ipFilter.CreateEvent = AMTIPHeadersFilter.ActionEventOnMatch;

                if (AMTIPHeadersFilter.HdrIPVersionExist)
                {
                    ipFilter.IpVersion = (IPVersion)AMTIPHeadersFilter.HdrIPVersion;
                }

                // A source address takes precedence: if both addresses exist, only the source one
                // is converted. The mask is set only when it exists, otherwise IPMask stays unset.
                if (AMTIPHeadersFilter.HdrSrcAddressExist)
                {
                    ipFilter.IPHeaderAddress = HeaderIPAddress.Source;
                    ipFilter.IPAddress = FromIPStringToIPAddress(AMTIPHeadersFilter.HdrSrcAddress);
                    if (AMTIPHeadersFilter.HdrSrcMaskExist)
                    {
                        ipFilter.IPMask = FromIPStringToIPAddress(AMTIPHeadersFilter.HdrSrcMask);
                    }
                }
                else if (AMTIPHeadersFilter.HdrDestAddressExist)
                {
                    ipFilter.IPHeaderAddress = HeaderIPAddress.Destination;
                    ipFilter.IPAddress = FromIPStringToIPAddress(AMTIPHeadersFilter.HdrDestAddress);
                    if (AMTIPHeadersFilter.HdrDestMaskExist)
                    {
                        ipFilter.IPMask = FromIPStringToIPAddress(AMTIPHeadersFilter.HdrDestMask);
                    }
                }
            
                #endregion

                #region Transport Layer Filters
                if (AMTIPHeadersFilter.HdrProtocolIDExist)
                {
                    // Checked before the single-side cases because a filter written with Both also
                    // carries destination and source start/end ports. FromFilterToAMTFilter writes
                    // Both as source start = end = Port1 and destination start = end = Port2, so
                    // the end values alone recover Port1 and Port2. For example, 80 and 443 come
                    // back as Port1 80 and Port2 443.
                    if (AMTIPHeadersFilter.HdrSrcPortEndExist && AMTIPHeadersFilter.HdrDestPortEndExist)
                    {
                        ((TransportLayerFilter)ipFilter).PortFilterExists = true;
                        ((TransportLayerFilter)ipFilter).HeaderPortAddress = HeaderPortAddresses.Both;
                        ((TransportLayerFilter)ipFilter).Port1 = AMTIPHeadersFilter.HdrSrcPortEnd;
                        ((TransportLayerFilter)ipFilter).Port2 = AMTIPHeadersFilter.HdrDestPortEnd;
                    }

                    else if (AMTIPHeadersFilter.HdrDestPortStartExist && AMTIPHeadersFilter.HdrDestPortEndExist)
                    {
                        ((TransportLayerFilter)ipFilter).PortFilterExists = true;
                        ((TransportLayerFilter)ipFilter).HeaderPortAddress = HeaderPortAddresses.Destination;
                        ((TransportLayerFilter)ipFilter).Port1 = AMTIPHeadersFilter.HdrDestPortStart;
                        ((TransportLayerFilter)ipFilter).Port2 = AMTIPHeadersFilter.HdrDestPortEnd;
                    }

                    else if (AMTIPHeadersFilter.HdrSrcPortStartExist && AMTIPHeadersFilter.HdrSrcPortEndExist)
                    {
                        ((TransportLayerFilter)ipFilter).PortFilterExists = true;
                        ((TransportLayerFilter)ipFilter).HeaderPortAddress = HeaderPortAddresses.Source;
                        ((TransportLayerFilter)ipFilter).Port1 = AMTIPHeadersFilter.HdrSrcPortStart;
                        ((TransportLayerFilter)ipFilter).Port2 = AMTIPHeadersFilter.HdrSrcPortEnd;
                    }
                    else if (ipFilter is TransportLayerFilter)
                    {
                        ((TransportLayerFilter)ipFilter).PortFilterExists = false;
                    }

                    // TCP flag arrays are converted back with FromUshortArrraytoTCPFlag. Only an
                    // array that is present is assigned; a missing one leaves the TCPFilter
                    // default.
                    if (AMTIPHeadersFilter.TCPFlagsOnExist)
                    {
                        ((TCPFilter)ipFilter).FlagsOn = FromUshortArrraytoTCPFlag(AMTIPHeadersFilter.TCPFlagsOn);
                    }
                    if (AMTIPHeadersFilter.TCPFlagsOffExist)
                    {
                        ((TCPFilter)ipFilter).FlagsOff = FromUshortArrraytoTCPFlag(AMTIPHeadersFilter.TCPFlagsOff);
                    }
                }
                #endregion

                return ipFilter;
            }
            else if (AMTFilter is AMT_Hdr8021Filter)
            {
                AMT_Hdr8021Filter AMTEthernetFilter = AMTFilter as AMT_Hdr8021Filter;
                EthernetFilter ethernetFilter = new EthernetFilter();

                #region Ethernet Filter
                // The same decimal parse as in the IP branch applies to the Ethernet InstanceID.
                if (AMTFilter.InstanceIDExist)
                {
                    ethernetFilter.InstanceID = UInt32.Parse(AMTFilter.InstanceID);
                }

                if (AMTEthernetFilter.NameExist)
                {
                    ethernetFilter.Name = AMTEthernetFilter.Name;
                }

                if (AMTEthernetFilter.FilterProfileDataExist)
                {
                    ethernetFilter.EventsPerSecond = AMTEthernetFilter.FilterProfileData;
                }
                else
                {
                    ethernetFilter.Profile = (FilterType)AMTEthernetFilter.FilterProfile;
                }

                ethernetFilter.Direction = (FilterDirection)AMTEthernetFilter.FilterDirection;
                ethernetFilter.CreateEvent = AMTEthernetFilter.ActionEventOnMatch;
            
                // The 802.1 protocol ID is copied as is; no subclass is chosen from it.
                ethernetFilter.ProtocolID = AMTEthernetFilter.HdrProtocolID8021;
                #endregion
                
                return ethernetFilter;
            }
            else
            {
                throw new ManageabilitySystemDefenseException(AMTFilter.GetType().Name + " does not supported"
                    , SDFailures.NotSupported);
            }
        }

        /// <summary>
        /// Builds a system filter purely from its name, with an exact, case-sensitive comparison.
        /// The anti-spoofing filter takes its setting from the policy, and the TX and RX else
        /// filters rebuild the policy's transmit or receive defaults with a fixed direction. An
        /// unknown or missing name throws NotSupported.
        /// </summary>
        public static SystemFilter FromAMTSystemFilterToFilter(AMT_NetworkFilter AMTFilter, AMT_SystemDefensePolicy AMTPolicy)
        {
            if (AMTFilter.NameExist)
            {
                if (String.Compare(AMTFilter.Name, StringAntiSpoffingFilter) == 0)
                {
                    // AntiSpoofingSupport is cast without the existence check that
                    // FromAMTPolicyToPolicy performs.
                    return new AntiSpoofingFilter(AMTFilter.Name)
                    { AntiSpoofSupport = (AntiSpoofingSupport)AMTPolicy.AntiSpoofingSupport };
                }
                else if (String.Compare(AMTFilter.Name, StringTXElseFilter) == 0)
                {
                    return new DefaultPolicyFilter(AMTFilter.Name)
                    {
                        Filter = new PolicyFilter(AMTPolicy.TxDefaultCount, AMTPolicy.TxDefaultDrop, AMTPolicy.TxDefaultMatchEvent),
                        Direction = FilterDirection.Outgoing
                    };
                }
                else if (String.Compare(AMTFilter.Name, StringRXElseFilter) == 0)
                {
                    return new DefaultPolicyFilter(AMTFilter.Name)
                    {
                        Filter = new PolicyFilter(AMTPolicy.RxDefaultCount, AMTPolicy.RxDefaultDrop, AMTPolicy.RxDefaultMatchEvent),
                        Direction = FilterDirection.Incoming
                    };
                }
                else
                {
                    throw new ManageabilitySystemDefenseException(AMTFilter.GetType().Name + " " + AMTFilter.Name + " does not supported"
                        , SDFailures.NotSupported);
                }
            }
            else
            {
                throw new ManageabilitySystemDefenseException(AMTFilter.GetType().Name + " does not supported"
                    , SDFailures.NotSupported);
            }
        }


        /// <summary>
        /// Builds a new AMT filter from an HLAPI user filter that has a single direction. Common
        /// fields are copied first, then type-specific header fields, then fixed naming and key
        /// values.
        /// </summary>
        public static AMT_ComplexFilterEntryBase FromFilterToAMTFilter(UserFilter filter)
        {
            // Both cannot be written as one AMT filter direction, so callers must split such a
            // filter into separate Incoming and Outgoing filters before calling.
            if (filter.Direction == FilterDirection.Both)
            {
                throw new ManageabilitySystemDefenseException("Internal error - Need to split FilterDirection.Both before calling me"
                    , SDFailures.InternalError);
            }
            if (filter is IPFilter)
            {
                AMT_IPHeadersFilter AMTFilter = new AMT_IPHeadersFilter();
                AMTFilter.Name = filter.Name;
                AMTFilter.FilterProfile = (ushort)filter.Profile;
                // Profile data is written only for rate-limited filters, so other profiles leave
                // FilterProfileData unset.
                if (filter.Profile == FilterType.RateLimit)
                {
                    AMTFilter.FilterProfileData = filter.EventsPerSecond;
                }
                AMTFilter.FilterDirection = (ushort)filter.Direction;
                AMTFilter.ActionEventOnMatch = filter.CreateEvent;

                IPFilter ipFilter = (IPFilter)filter;

                AMTFilter.HdrIPVersion = (byte)ipFilter.IpVersion;

                // The address is written to the source or destination fields depending on
                // IPHeaderAddress. Any value other than Source counts as destination, and the mask
                // goes to the same side as the address.
                if (ipFilter.IPAddress != null)
                {
                    if (ipFilter.IPHeaderAddress == HeaderIPAddress.Source)
                    {
                        AMTFilter.HdrSrcAddress = FromIPAddressToIPString(ipFilter.IPAddress);
                        AMTFilter.HdrSrcMask = FromIPAddressToIPString(ipFilter.IPMask);
                    }
                    else
                    {
                        AMTFilter.HdrDestAddress = FromIPAddressToIPString(ipFilter.IPAddress);
                        AMTFilter.HdrDestMask = FromIPAddressToIPString(ipFilter.IPMask);
                    }
                }

                // ProtocolFilter is tested before TransportLayerFilter, and only a ProtocolFilter
                // writes a caller-supplied protocol ID. TCP and UDP filters get the fixed IDs 6
                // and 17 further down.
                if (filter is ProtocolFilter)
                {
                    AMTFilter.HdrProtocolID = ((ProtocolFilter)filter).ProtocolID;
                }
                else if (filter is TransportLayerFilter)
                {
                    if (((TransportLayerFilter)filter).PortFilterExists)
                    {
                        if (((TransportLayerFilter)filter).HeaderPortAddress == HeaderPortAddresses.Source)
                        {
                            AMTFilter.HdrSrcPortStart = (ushort)((TransportLayerFilter)filter).Port1;
                            AMTFilter.HdrSrcPortEnd = (ushort)((TransportLayerFilter)filter).Port2;
                        }
                        else if (((TransportLayerFilter)filter).HeaderPortAddress == HeaderPortAddresses.Destination)
                        {
                            AMTFilter.HdrDestPortStart = (ushort)((TransportLayerFilter)filter).Port1;
                            AMTFilter.HdrDestPortEnd = (ushort)((TransportLayerFilter)filter).Port2;
                        }
                        else
                        {
                            // For Both, Port1 becomes a one-port source range and Port2 a one-port
                            // destination range. For example, Port1 80 and Port2 443 give source
                            // 80–80 and destination 443–443. FromAMTUserFilterToFilter relies on
                            // this layout when it reads the end ports back.
                            AMTFilter.HdrSrcPortStart = (ushort)((TransportLayerFilter)filter).Port1;
                            AMTFilter.HdrSrcPortEnd = (ushort)((TransportLayerFilter)filter).Port1;
                            AMTFilter.HdrDestPortStart = (ushort)((TransportLayerFilter)filter).Port2;
                            AMTFilter.HdrDestPortEnd = (ushort)((TransportLayerFilter)filter).Port2;
                        }
                    }

                    if (filter is TCPFilter)
                    {
                        AMTFilter.HdrProtocolID = 6;
                        // Both flag arrays are always written for a TCP filter, even when empty,
                        // because FromTCPFlagToUshortArrray returns an empty array for None.
                        AMTFilter.TCPFlagsOff = FromTCPFlagToUshortArrray(((TCPFilter)filter).FlagsOff);
                        AMTFilter.TCPFlagsOn = FromTCPFlagToUshortArrray(((TCPFilter)filter).FlagsOn);
                    }
                        
                    else if (filter is UDPFilter)
                    {
                        AMTFilter.HdrProtocolID = 17;
                    }
                }

                // The naming and key properties receive fixed values, with InstanceID "0", instead
                // of values taken from the HLAPI filter, whose own InstanceID is not copied.
                AMTFilter.ElementName = StringNotApplicable;
                AMTFilter.InstanceID = "0";
                AMTFilter.SystemCreationClassName = StringNotApplicable;
                AMTFilter.CreationClassName = StringNotApplicable;
                AMTFilter.SystemName = StringNotApplicable;
                return AMTFilter;
            }
            else if (filter is EthernetFilter)
            {
                // The Ethernet branch repeats the common field copy of the IP branch and adds only
                // the 802.1 protocol ID.
                AMT_Hdr8021Filter AMTFilter = new AMT_Hdr8021Filter();
                AMTFilter.Name = filter.Name;
                AMTFilter.FilterProfile = (ushort)filter.Profile;
                if (filter.Profile == FilterType.RateLimit)
                {
                    AMTFilter.FilterProfileData = filter.EventsPerSecond;
                }
                AMTFilter.FilterDirection = (ushort)filter.Direction;
                AMTFilter.ActionEventOnMatch = filter.CreateEvent;

                AMTFilter.HdrProtocolID8021 = ((EthernetFilter)filter).ProtocolID;


                AMTFilter.ElementName = StringNotApplicable;
                AMTFilter.InstanceID = "0";
                AMTFilter.SystemCreationClassName = StringNotApplicable;
                AMTFilter.CreationClassName = StringNotApplicable;
                AMTFilter.SystemName = StringNotApplicable;
                return AMTFilter;
            }
            else
            {
                throw new ManageabilitySystemDefenseException(filter.GetType().Name + " does not supported"
                    , SDFailures.NotSupported);
            }
        }
     
        /// <summary>
        /// Returns one single-flag value for each interface flag set, in the order Wired, Wireless,
        /// Reserved, so Wired|Wireless gives {Wired, Wireless} and no flags give an empty
        /// collection.
        /// </summary>
        public static System.Collections.ObjectModel.Collection<NetworkInterface> SplitNetworkInterface(NetworkInterface networkInterface)
        {
            System.Collections.ObjectModel.Collection<NetworkInterface> result = new System.Collections.ObjectModel.Collection<NetworkInterface>();
            if ((networkInterface & NetworkInterface.Wired) != 0)
            {
                result.Add(NetworkInterface.Wired);
            }
            if ((networkInterface & NetworkInterface.Wireless) != 0)
            {
                result.Add(NetworkInterface.Wireless);
            }
            if ((networkInterface & NetworkInterface.Reserved) != 0)
            {
                result.Add(NetworkInterface.Reserved);
            }
            return result;
        }
        #endregion

        #endregion
    }
}
