/*
 * Builds System Defense packet filters of five kinds (IP, UDP, TCP, protocol and Ethernet) by
 * forwarding its arguments unchanged, in declaration order, to the matching filter constructor and
 * returning the new object. Overloads come in pairs: one takes a FilterType and the other takes a
 * uint eventsPerSecond in the same position, with the remaining arguments the same. Wider
 * overloads add an IP header address with an address and mask, a port pair, or TCP flag sets. No
 * method validates, stores or caches anything, so each call yields a separate new filter.
 */
using System.Net;

namespace Intel.Manageability.SystemDefense
{
    public class FilterFactory
    {
        /// <summary>
        /// Private, so no FilterFactory object can be created; every member is static and is called
        /// through the class name.
        /// </summary>
        private FilterFactory()
        { }

        #region WS-Man-based Factory
        /// <summary>
        /// Simplest IP filter: no address or mask, only type, direction, event flag and IP version.
        /// </summary>
        public static IPFilter CreateIPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion)
        {
            return new IPFilter(name, filterType, filterDirection, createEvent, ipVersion);

        }

        /// <summary>
        /// Same as the overload above except that eventsPerSecond stands where filterType was; C#
        /// picks the constructor overload by this argument's type.
        /// </summary>
        public static IPFilter CreateIPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion)
        {
            return new IPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion);
        }

        /// <summary>
        /// Adds headerAddress with an address and a mask. The IPAddress references go straight to
        /// the constructor, and this method neither copies them nor checks them for null.
        /// </summary>
        public static IPFilter CreateIPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask)
        {
            return new IPFilter(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask);
        }

        /// <summary>
        /// eventsPerSecond counterpart of the address-and-mask overload above.
        /// </summary>
        public static IPFilter CreateIPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask)
        {
            return new IPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask);
        }

        /// <summary>
        /// Port filter without an address. port1 and port2 travel as int, so this method applies no
        /// 0 to 65535 range check.
        /// </summary>
        public static UDPFilter CreateUDPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2)
        {
            return new UDPFilter(name, filterType, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2);
        }

        /// <summary>
        /// eventsPerSecond counterpart of the UDP port overload above.
        /// </summary>
        public static UDPFilter CreateUDPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2)
        {
            return new UDPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2);
        }

        /// <summary>
        /// Combines the address-and-mask arguments with the port arguments. The constructor call
        /// repeats the parameter order exactly, so reordering parameters here has to be mirrored in
        /// that call.
        /// </summary>
        public static UDPFilter CreateUDPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2)
        {
            return new UDPFilter(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2);
        }

        /// <summary>
        /// eventsPerSecond counterpart of the combined address and port UDP overload.
        /// </summary>
        public static UDPFilter CreateUDPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2)
        {
            return new UDPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2);
        }

        /// <summary>
        /// TCP filter with ports and both flag sets; flagsOn and flagsOff pass through as given,
        /// and any overlap between them is not checked here.
        /// </summary>
        public static TCPFilter CreateTCPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            return new TCPFilter(name, filterType, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // Rate variant: eventsPerSecond replaces filterType, and all other arguments are as in
            // the overload above.
            return new TCPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // Widest TCP overload, with address, mask, ports and flags together; all thirteen
            // arguments are forwarded in declaration order.
            return new TCPFilter(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            HeaderPortAddresses headerPortAddresses,
            int port1,
            int port2,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // Same thirteen arguments, with eventsPerSecond in second place instead of filterType.
            return new TCPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // Flags only, with no address or port arguments.
            return new TCPFilter(name, filterType, filterDirection, createEvent, ipVersion, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // eventsPerSecond version of the flags-only TCP filter.
            return new TCPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // Address and mask plus flags, with no port arguments.
            return new TCPFilter(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask, flagsOn, flagsOff);
        }

        // CreateTCPFilter Overload
        public static TCPFilter CreateTCPFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            TCPFlag flagsOn,
            TCPFlag flagsOff)
        {
            // eventsPerSecond version of the address-and-flags TCP filter.
            return new TCPFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask, flagsOn, flagsOff);
        }

        /// <summary>
        /// protocolID is a byte, so its type limits it to 0 through 255 before the constructor sees
        /// it. ProtocolFilter's non-copy constructors are internal, which makes these methods the
        /// public way to create one apart from copying.
        /// </summary>
        public static ProtocolFilter CreateProtocolFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            byte protocolID)
        {
            return new ProtocolFilter(name, filterType, filterDirection, createEvent, ipVersion, protocolID);
        }

        /// <summary>
        /// eventsPerSecond counterpart of the protocol filter above.
        /// </summary>
        public static ProtocolFilter CreateProtocolFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            byte protocolID)
        {
            return new ProtocolFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, protocolID);
        }

        /// <summary>
        /// Protocol filter narrowed by headerAddress, address and mask in addition to protocolID.
        /// </summary>
        public static ProtocolFilter CreateProtocolFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            byte protocolID)
        {
            return new ProtocolFilter(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask, protocolID);
        }

        /// <summary>
        /// eventsPerSecond counterpart of the address-restricted protocol filter.
        /// </summary>
        public static ProtocolFilter CreateProtocolFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            IPVersion ipVersion,
            HeaderIPAddress headerAddress,
            IPAddress address,
            IPAddress mask,
            byte protocolID)
        {
            return new ProtocolFilter(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask, protocolID);
        }

        /// <summary>
        /// Ethernet filter takes no IP version, address or ports, only a ushort protocol value,
        /// which caps it at 65535.
        /// </summary>
        public static EthernetFilter CreateEthernetFilter(
            string name,
            FilterType filterType,
            FilterDirection filterDirection,
            bool createEvent,
            ushort protocol)
        {
            return new EthernetFilter(name, filterType, filterDirection, createEvent, protocol);
        }

        /// <summary>
        /// eventsPerSecond counterpart of the Ethernet filter above.
        /// </summary>
        public static EthernetFilter CreateEthernetFilter(
            string name,
            uint eventsPerSecond,
            FilterDirection filterDirection,
            bool createEvent,
            ushort protocol)
        {
            return new EthernetFilter(name, eventsPerSecond, filterDirection, createEvent, protocol);
        }
        #endregion
    }
}
