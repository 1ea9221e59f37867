/*
 * IP filter that also matches on a one-byte protocol identifier. Each constructor lets the
 * IPFilter base set the shared state first and then records ProtocolID. Equality and hashing
 * combine ProtocolID with the base comparison, and the == and != operators go through Equals, so
 * all three give the same answer.
 */
using System.Net;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// An filter that describes the protocol id in the IP header of the packet.
    /// </summary>
    public class ProtocolFilter : IPFilter
    {
        #region Instance Members and Properties

        private byte _protocolID;
        public byte ProtocolID
        {
            get { return _protocolID; }
            // Anyone can read the ID, but the internal setter means only this assembly can change
            // it after construction.
            internal set { _protocolID = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves ProtocolID at its default of 0.
        /// </summary>
        internal ProtocolFilter()
            : base()
        {
        }

        internal ProtocolFilter(string name, FilterType filterType, FilterDirection filterDirection, bool createEvent, IPVersion ipVersion, byte protocolID)
            : base(name, filterType, filterDirection, createEvent, ipVersion)
        {
            ProtocolID = protocolID;
        }

        internal ProtocolFilter(string name, uint eventsPerSecond, FilterDirection filterDirection, bool createEvent, IPVersion ipVersion, byte protocolID)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion)
        {
            ProtocolID = protocolID;
        }

        internal ProtocolFilter(string name, FilterType filterType, FilterDirection filterDirection, bool createEvent, IPVersion ipVersion, HeaderIPAddress headerAddress, IPAddress address, IPAddress mask, byte protocolID)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            ProtocolID = protocolID;
        }

        internal ProtocolFilter(string name, uint eventsPerSecond, FilterDirection filterDirection, bool createEvent, IPVersion ipVersion, HeaderIPAddress headerAddress, IPAddress address, IPAddress mask, byte protocolID)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            ProtocolID = protocolID;
        }

        #endregion

        #region Copy Constructor

        /// <summary>
        /// Copy constructor of ProtocolFilter
        /// </summary>
        /// <param name="filter">The filter to be cloned</param>
        public ProtocolFilter(ProtocolFilter filter)
            : base(filter)
        {
            // base(filter) runs first; only the field this class adds is copied here.
            ProtocolID = filter.ProtocolID;
        }
        #endregion

        #region Operator definitions

        public static bool operator == (ProtocolFilter filter1, ProtocolFilter filter2)
        {
            // Casting to object keeps this null test from calling this operator again and
            // recursing.
            if ((object)filter1 == null)
            {
                if ((object)filter2 == null)
                    return true;

                return false;
            }
            // filter1 is non-null here, so Equals decides, and a null filter2 makes Equals return
            // false.
            return filter1.Equals(filter2);
        }

        public static bool operator != (ProtocolFilter filter1, ProtocolFilter filter2)
        {
            // Defined as the negation of ==, so the two operators can never disagree.
            return !(filter1 == filter2);
        }

        public override bool Equals(object obj)
        {
            ProtocolFilter comparer = obj as ProtocolFilter;
            // Null, and any object that is not a ProtocolFilter or a subclass of it, compares
            // unequal.
            if (comparer == null) return false;
            // Both the protocol ID and the base comparison must match; the byte check runs first
            // and skips the base call when it fails.
            if (this.ProtocolID == comparer.ProtocolID && base.Equals(obj)) return true;

            return false;
        }

        public override int GetHashCode()
        {
            // A byte's hash is its value, so ID 6 with a base hash of 100 gives 106; in the
            // default unchecked context the int sum wraps on overflow instead of throwing.
            return ProtocolID.GetHashCode() + base.GetHashCode();
        }

        #endregion
    }
}
