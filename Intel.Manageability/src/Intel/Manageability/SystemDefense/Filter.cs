using System;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// Abstract class representing a filter
    /// </summary>
    public abstract class Filter
    {
        /// <summary>
        /// Name of the filter
        /// </summary>
        protected String _name;

        public virtual String Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        /// <summary>
        /// Creates a new filter with the specified properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        protected Filter(String name) { Name = name; }
        
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="filter">Filter from which properties will be copied</param>
        protected Filter(Filter filter)
        {
            // A null source leaves Name unset rather than throwing.
            if (filter != null) Name = filter.Name;
        }

        protected Filter() { }

        /// <summary>
        /// The cast to object makes the null check a reference test, so it does not call this
        /// operator again. Two nulls are equal; one null is never equal to a non-null filter.
        /// </summary>
        public static Boolean operator ==( Filter filter1, Filter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(Filter filter1, Filter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            Filter other = obj as Filter;
            // Filters match on name only, using a culture-sensitive comparison. Derived classes
            // add their own fields on top of this.
            return other != null && String.Compare(Name, other.Name) == 0;
        }

        public override int GetHashCode()
        {
            // Throws when Name is null, so a filter built through the parameterless constructor
            // must get a name before it is hashed or stored in a hash set.
            return Name.GetHashCode();
        }
    }
 
    /// <summary>
    /// Abstract class representing a system filter
    /// </summary>
    public abstract class SystemFilter : Filter
    {
        /// <summary>
        /// Creates a new system filter with the specified name
        /// </summary>
        /// <param name="Name">Name of the filter</param>
        internal SystemFilter(String Name) : base(Name) {}
        
        /// <summary>
        /// Each subclass declares its own operator pair because C# picks the operator from the
        /// static type. All of them use the same null rules and then call the virtual Equals.
        /// </summary>
        public static Boolean operator ==(SystemFilter filter1, SystemFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(SystemFilter filter1, SystemFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            // Keeps a system filter from matching a user filter that has the same name.
            return obj is SystemFilter && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Class representing an Anti-Spoofing filter
    /// </summary>
    public class AntiSpoofingFilter : SystemFilter
    {
        /// <summary>
        /// Gets anti-spoofing support level
        /// </summary>
        public AntiSpoofingSupport AntiSpoofSupport { get; internal set; }

        /// <summary>
        /// Create an new anti-spoofing filter with the specified name
        /// </summary>
        /// <param name="Name">Name of the filter</param>
        internal AntiSpoofingFilter(String Name) : base(Name) {}

        public static Boolean operator ==(AntiSpoofingFilter filter1, AntiSpoofingFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(AntiSpoofingFilter filter1, AntiSpoofingFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            AntiSpoofingFilter other = obj as AntiSpoofingFilter;
            // The support level is part of equality but not of the hash. Equal filters still share
            // a hash, because the name alone decides it.
            return other != null && (AntiSpoofSupport == other.AntiSpoofSupport && base.Equals(obj));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
                                        
    /// <summary>
    /// Class representing a Filter that is not managed by the Intel Management Engine.
    /// </summary>
    public class DefaultPolicyFilter : SystemFilter
    {
        FilterDirection _direction;
        PolicyFilter _filter;

        /// <summary>
        /// Get filter direction
        /// </summary>
        public FilterDirection Direction
        {
            get { return _direction; }
            // Rejects any integer cast to FilterDirection that is not a declared member.
            internal set { if (!Enum.IsDefined(typeof(FilterDirection), value)) throw new Exceptions.ManageabilityIllegalInputException("direction must be one of the FilterDirection enum"); _direction = value; }
        }

        /// <summary>
        /// Get a policy filter to use with this filter
        /// </summary>
        public PolicyFilter Filter
        {
            get { return _filter; }
            internal set { if (value == null) throw new Exceptions.ManageabilityIllegalInputException("policy filter cannot be null"); _filter = value; }
        }

        /// <summary>
        /// Create a new default policy filter with the specified name
        /// </summary>
        /// <param name="Name">Name of the filter</param>
        internal DefaultPolicyFilter(String Name) : base(Name) {}

        public static Boolean operator ==(DefaultPolicyFilter filter1, DefaultPolicyFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(DefaultPolicyFilter filter1, DefaultPolicyFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            DefaultPolicyFilter other = obj as DefaultPolicyFilter;
            // Two default policy filters match only when direction, inner policy filter and name
            // all match.
            return other != null && (Direction == other.Direction && Filter == other.Filter && base.Equals(obj));
        }

        public override int GetHashCode()
        {
            // Hashes are summed, so equal filters give equal sums. This reads Filter, which is
            // null until it has been set.
            return Direction.GetHashCode() + Filter.GetHashCode() + base.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a user-defined adaptive threat protection policy filter
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class UserFilter : Filter
    {
        uint _eventsPerSecond;
        FilterType _profile;
        uint _instanceID;
        FilterDirection _direction;
        bool _createEvent;

        /// <summary>
        /// Gets a text description of the filtering policy. The description shall be unique on the system.
        /// </summary>
        public override String Name
        {
            get { return _name; }
            // Checks run in this order: null, length over 16, forbidden characters, and only then
            // empty. An empty name passes the first three checks and is stored as "none", so it
            // then equals any filter actually named "none".
            internal set {
                if (value == null) throw new Exceptions.ManageabilityIllegalInputException("Name cannot be null");
                else if (value.Length > 16) throw new Exceptions.ManageabilityIllegalInputException("the length of the filter name is limited to 16");
                else if (value.IndexOfAny(new char[]{' ', '\n', '\t', '<', '>', '&', ',', '{', '}', '[', ']', '”', ':', ';'}) != -1)
                    throw new Exceptions.ManageabilityIllegalInputException("filter name cannot include spaces or the special characters: <>&,{}[]/”:;");
                else if (value.CompareTo(String.Empty) == 0) _name = "none";
                else _name = value;
            }
        }

        /// <summary>
        /// Gets an Instance ID of the filter
        /// </summary>
        public uint InstanceID
        {
            get { return _instanceID; }
            internal set { _instanceID = value; }
        }

        /// <summary>
        /// indicates the filtering strength of the filtering policy
        /// </summary>
        public FilterType Profile
        {
            get { return _profile; }
            // Picking any profile other than RateLimit clears the rate, so a stale rate never
            // stays on a non-rate filter. Setting RateLimit here leaves the current rate as it is.
            internal set
            {
                if (!Enum.IsDefined(typeof(FilterType), value)) throw new Exceptions.ManageabilityIllegalInputException("profile must be one of the FilterType enum"); _profile = value;
                if (value != FilterType.RateLimit) _eventsPerSecond = 0;
            }
        }

        /// <summary>
        /// Gets the minimum number of packets per second required to trigger the policy. RateLimit is the only defined FilterType that uses this property.
        /// </summary>
        public uint EventsPerSecond
        {
            get { return _eventsPerSecond; }
            // A rate must be at least 1. Setting it also switches the profile to RateLimit, so the
            // two stay consistent whichever one is set last.
            internal set { if (value == 0) throw new Exceptions.ManageabilityIllegalInputException("eventsPerSecond cannot be 0"); _eventsPerSecond = value; _profile = FilterType.RateLimit; }
        }

        /// <summary>
        /// Gets the network traffic direction to filter. Defaults to In. Changing the value of this property does not automatically modify the firewall.
        /// </summary>
        public FilterDirection Direction
        {
            get { return _direction; }
            internal set { if (!Enum.IsDefined(typeof(FilterDirection), value)) throw new Exceptions.ManageabilityIllegalInputException("direction must be one of the FilterDirection enum"); _direction = value; }
        }
        
        /// <summary>
        /// Indicates whether to generate an event alert upon triggering the policy's threshold
        /// </summary>
        public bool CreateEvent
        {
            get { return _createEvent; }
            internal set { _createEvent = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal UserFilter() : base() { }

        /// <summary>
        /// Creates a new UserFilter object with the specified name, filter type, direction and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="profile">The threshold at which the filter will be applied and an event will be created</param>
        /// <param name="direction">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        internal UserFilter(String name, FilterType profile, FilterDirection direction, Boolean createEvent) : base(name)
        {
            // RateLimit needs a rate, and this overload has none, so callers must use the
            // eventsPerSecond overload.
            if (profile == FilterType.RateLimit) throw new Exceptions.ManageabilityIllegalInputException("For FilterType.RateLimit use the other constructors for setting the eventsPerSecond value");
            Direction = direction;
            Profile = profile;
            CreateEvent = createEvent;
        }

        /// <summary>
        /// Creates a new UserFilter object with the specified name, threshold in events per second, direction and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="eventsPerSecond">Minimum threshold of events per second that will create an event</param>
        /// <param name="direction">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        internal UserFilter(String name, uint eventsPerSecond, FilterDirection direction, Boolean createEvent) : base(name)
        {
            Direction = direction;
            // Through EventsPerSecond, this also sets Profile to RateLimit and rejects a rate of
            // 0.
            EventsPerSecond = eventsPerSecond;
            CreateEvent = createEvent;
        }

        /// <summary>
        /// This copy constructor is for the ip filter and the ethernet filter - that's why it protected.
        /// </summary>
        protected UserFilter(UserFilter filter) : base(filter)
        {
            // Copies InstanceID as well, although Equals and GetHashCode ignore it.
            InstanceID = filter.InstanceID;
            Direction = filter.Direction;
            // The rate is copied only when it is non-zero, because the setter throws on 0. Profile
            // is then copied: RateLimit keeps the copied rate, any other profile resets it to 0,
            // which matches the source.
            if (filter.EventsPerSecond != 0) EventsPerSecond = filter.EventsPerSecond;
            Profile = filter.Profile;
            CreateEvent = filter.CreateEvent;
        }

        public static Boolean operator ==(UserFilter filter1, UserFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(UserFilter filter1, UserFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            UserFilter other = obj as UserFilter;
            // Equality covers name, profile, rate, direction and the event flag. InstanceID is not
            // part of it.
            return other != null && (String.Compare(Name, other.Name) == 0 && Profile == other.Profile && EventsPerSecond == other.EventsPerSecond && Direction == other.Direction && CreateEvent == other.CreateEvent);
        }

        public override int GetHashCode()
        {
            // Summed field hashes. Equal filters always give equal sums, but different filters can
            // collide.
            return Name.GetHashCode() + Profile.GetHashCode() + EventsPerSecond.GetHashCode() + Direction.GetHashCode() + CreateEvent.GetHashCode();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public UserFilter Clone()
        {
            // Calls the runtime type's constructor that takes the filter itself, that is, its copy
            // constructor. Activator only finds public constructors, so each concrete filter needs
            // a public copy constructor for Clone to work.
            return System.Activator.CreateInstance(GetType(), this) as UserFilter;
        }
    }

    /// <summary>
    /// Represents a user-defined adaptive threat protection policy filter for the ethernet layer
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EthernetFilter : UserFilter
    {
        ushort _protocolID;

        /// <summary>
        /// Gets or sets the type of protocol that will trigger the filtering policy.
        /// </summary>
        public ushort ProtocolID
        {
            get { return _protocolID; }
            // EtherType values start at 1536 (0x0600); smaller values in that header field give a
            // frame length, not a protocol. 1536 itself is accepted.
            internal set { if (value < 1536) throw new Exceptions.ManageabilityIllegalInputException("ProtocolID should be greater than 1536"); _protocolID = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal EthernetFilter() : base() { }

        /// <summary>
        /// Constructs an EthernetFilter object with the specified name, filter type, direction and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="filterType">The threshold at which the filter will be applied and an event will be created</param>
        /// <param name="filterDirection">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        /// <param name="protocol">Type of protocol that will trigger the filtering policy</param>
        internal EthernetFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent, ushort protocol)
            : base(name, filterType, filterDirection, createEvent)
        {
            ProtocolID = protocol;
        }

        /// <summary>
        /// Constructs an EthernetFilter object with the specified name, threshold in events per second, direction and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="eventsPerSecond">Minimum threshold of events per second that will create an event</param>
        /// <param name="direction">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        /// <param name="protocol">Type of protocol that will trigger the filtering policy</param>
        internal EthernetFilter(String name, uint eventsPerSecond, FilterDirection direction, Boolean createEvent, ushort protocol)
            : base(name, eventsPerSecond, direction, createEvent)
        {
            ProtocolID = protocol;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public EthernetFilter(EthernetFilter filter) : base(filter)
        {
            // A null source leaves ProtocolID at 0, which the setter would never accept.
            if (filter != null) ProtocolID = filter.ProtocolID;
        }

        public static Boolean operator ==(EthernetFilter filter1, EthernetFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(EthernetFilter filter1, EthernetFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            EthernetFilter other = obj as EthernetFilter;
            return other != null && (ProtocolID == other.ProtocolID && base.Equals(obj));
        }

        public override int GetHashCode()
        {
            return ProtocolID.GetHashCode() + base.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a user-defined adaptive threat protection policy filter for the IP layer
    /// </summary>
    public class IPFilter : UserFilter
    {
        IPVersion _IpVersion;
        HeaderIPAddress? _IPHeaderAddress = null;
        System.Net.IPAddress _IPMask;
        System.Net.IPAddress _IPAddress;

        /// <summary>
        /// Gets or sets the IP version that will trigger the filtering policy.
        /// </summary>
        public IPVersion IpVersion
        {
            get { return _IpVersion; }
            // Rejects any value cast to IPVersion that is not a declared member.
            internal set { if (!Enum.IsDefined(typeof(IPVersion), value)) throw new Exceptions.ManageabilityIllegalInputException("IpVersion must be IPv4 or IPv6"); _IpVersion = value; }
        }

        /// <summary>
        /// Gets or sets the type of IP header address that will trigger the filtering policy.
        /// </summary>
        public HeaderIPAddress? IPHeaderAddress
        {
            get { return _IPHeaderAddress; }
            // Null means no header-address filter and is accepted. A non-null value must be a
            // declared member.
            internal set { if (value != null &&  !Enum.IsDefined(typeof(HeaderIPAddress), value)) throw new Exceptions.ManageabilityIllegalInputException("HeaderIPAddress must be one of HeaderIPAddress enum"); _IPHeaderAddress = value; }
        }

        /// <summary>
        /// Gets or sets the address that the IPMask property applies to
        /// </summary>
        public System.Net.IPAddress IPAddress
        {
            get { return _IPAddress; }
            internal set
            {
                if (value == null) throw new Exceptions.ManageabilityIllegalInputException("IPAddress cannot be null");
                // The family check depends on IpVersion, so IpVersion must be set before the
                // address. Every constructor here does so. If IpVersion is neither IPv4 nor IPv6,
                // any family is accepted.
                if (IpVersion == IPVersion.IPv4)
                {
                    if(value.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                        throw new Exceptions.ManageabilityIllegalInputException(value.ToString() + " is not a valid IPv4 address");
                }
                else if (IpVersion == IPVersion.IPv6 && value.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    throw new Exceptions.ManageabilityIllegalInputException(value.ToString() + " is not a valid IPv6 address");
                }

                _IPAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the network mask used with the IP address.
        /// </summary>
        public System.Net.IPAddress IPMask
        {
            get { return _IPMask; }
            internal set
            {
                if (value == null) throw new Exceptions.ManageabilityIllegalInputException("IPMask cannot be null");
                // Same family rule as for IPAddress, so a mask always matches the filter's IP
                // version.
                if (IpVersion == IPVersion.IPv4)
                {
                    if (value.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                        throw new Exceptions.ManageabilityIllegalInputException(value.ToString() + " is not a valid IPv4 address");
                }
                else if (IpVersion == IPVersion.IPv6 && value.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    throw new Exceptions.ManageabilityIllegalInputException(value.ToString() + " is not a valid IPv6 address");
                }

                // Checks the mask bit by bit, from the first byte to the last. It must be a run of
                // ones followed only by zeros.
                byte[] bytes = value.GetAddressBytes();
                const char seenOne = '1';
                char underlyingOne = seenOne;

                for(int i=0; i < bytes.Length; i++)
                {
                    // Pads each byte to eight bits, so 15 reads as "00001111" and its leading
                    // zeros count.
                    String bitEncoding = Convert.ToString(bytes[i],2).PadLeft(8, '0');
                    for(int j=0; j < bitEncoding.Length; j++)
                    {
                        if(bitEncoding[j] != underlyingOne)
                        {
                            if ((underlyingOne == seenOne) && ((bitEncoding[j]) == '0'))
                            {
                                underlyingOne = '0';
                            }
                            else
                            {
                                throw new Exceptions.ManageabilityIllegalInputException("invalid ip mask: " + value.ToString());
                            }
                        }
                    }
                }
                _IPMask = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal IPFilter() : base() { }

        /// <summary>
        /// Constructs an IPFilter object with the specified name, filter type, direction, IP version and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="filterProfile">The threshold at which the filter will be applied and an event will be created</param>
        /// <param name="filterDirection">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        /// <param name="ipVersion">IP version that will trigger the filtering policy</param>
        internal IPFilter(String name, FilterType filterProfile, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion)
            : base(name, filterProfile, filterDirection, createEvent)
        {
            // Set after the base constructor, so name, direction and profile are already checked.
            IpVersion = ipVersion;
        }

        /// <summary>
        /// Constructs an IPFilter object with the specified name, threshold in events per second, direction, IP version and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="eventsPerSecond">Minimum threshold of events per second that will create an event</param>
        /// <param name="filterDirection">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        /// <param name="ipVersion">IP version that will trigger the filtering policy</param>
        internal IPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion)
            : base(name, eventsPerSecond, filterDirection, createEvent)
        {
            IpVersion = ipVersion;
        }

        /// <summary>
        /// Constructs an IPFilter object with the specified name, filter type, direction, IP version, header address, address, mask and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="filterProfile">The threshold at which the filter will be applied and an event will be created</param>
        /// <param name="filterDirection">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        /// <param name="ipVersion">IP version that will trigger the filtering policy</param>
        /// <param name="headerAddress">Type of IP header address that will trigger the filtering policy</param>
        /// <param name="address">Address that the IPMask property applies to</param>
        /// <param name="mask">Network mask used with the IP address</param>
        internal IPFilter(String name, FilterType filterProfile, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion, HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask)
            : base(name, filterProfile, filterDirection, createEvent)
        {
            // This order matters: the version first, because the address and mask setters check
            // against it. The address and mask are then validated for that version.
            IpVersion = ipVersion;
            IPHeaderAddress = headerAddress;
            IPAddress = address;
            IPMask = mask;
        }

        /// <summary>
        /// Constructs an IPFilter object with the specified name, threshold in events per second, direction, IP version, header address, address, mask and event creation properties
        /// </summary>
        /// <param name="name">Name of the filter</param>
        /// <param name="eventsPerSecond">Minimum threshold of events per second that will create an event</param>
        /// <param name="filterDirection">Direction of the network traffic</param>
        /// <param name="createEvent">Indicates whether to generate an event alert upon triggering the policy's threshold</param>
        /// <param name="ipVersion">IP version that will trigger the filtering policy</param>
        /// <param name="headerAddress">Type of IP header address that will trigger the filtering policy</param>
        /// <param name="address">Address that the IPMask property applies to</param>
        /// <param name="mask">Network mask used with the IP address</param>
        internal IPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion, HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask)
            : base(name, eventsPerSecond, filterDirection, createEvent)
        {
            IpVersion = ipVersion;
            IPHeaderAddress = headerAddress;
            IPAddress = address;
            IPMask = mask;
        }

        /// <summary>
        /// Copy constructor: for IP layer derived filters
        /// </summary>
        public IPFilter(IPFilter filter) : base(filter)
        {
            if (filter != null)
            {
                IpVersion = filter.IpVersion;
                // The header address may be null and is copied as is.
                IPHeaderAddress = filter.IPHeaderAddress;
                // Null address and mask are skipped, because their setters reject null. The copy
                // keeps them null, as in the source.
                if (filter.IPAddress != null) IPAddress = filter.IPAddress;
                if (filter.IPMask != null) IPMask = filter.IPMask;
            }
        }

        public static Boolean operator ==(IPFilter filter1, IPFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(IPFilter filter1, IPFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            IPFilter other = obj as IPFilter;
            return other != null && (this.IpVersion == other.IpVersion &&
                                        this.IPHeaderAddress == other.IPHeaderAddress &&
                                        (this.IPAddress != null ? this.IPAddress.Equals(other.IPAddress) : other.IPAddress == null) &&
                                        (this.IPMask != null ? this.IPMask.Equals(other.IPMask) : other.IPMask == null) &&
                                        base.Equals(obj));
        }

        public override int GetHashCode()
        {
            // IpVersion is not part of this hash, but it is in Equals, so equal filters still hash
            // the same.
            return this.IPHeaderAddress.GetHashCode() +
                    (this.IPAddress != null ? this.IPAddress.GetHashCode() : 0) +
                    (this.IPMask != null ? this.IPMask.GetHashCode() : 0) +
                    base.GetHashCode();
        }
    }

    /// <summary>
    /// Shared base for TCP and UDP filters. It adds an optional port match to the IP filter.
    /// </summary>
    public abstract class TransportLayerFilter : IPFilter
    {
        Boolean _portFilterExists;
        int _port1;
        int _port2;
        HeaderPortAddresses _headerPortAddress;

        public int Port1
        {
            get { return _port1; }
            internal set { _port1 = value; }
        }
        public int Port2
        {
            get { return _port2; }
            // Unless HeaderPortAddress is Both, Port2 must not be below Port1, so the two form a
            // range. With Both, there is no order between them. The check reads Port1 and
            // HeaderPortAddress, so those must be set first.
            internal set { if (this.HeaderPortAddress != HeaderPortAddresses.Both && value < this.Port1) throw new Exceptions.ManageabilityIllegalInputException("Port2 must be greater than Port1"); _port2 = value; }
        }
        public HeaderPortAddresses HeaderPortAddress
        {
            get { return _headerPortAddress; }
            internal set { if(!Enum.IsDefined(typeof(HeaderPortAddresses), value)) throw new Exceptions.ManageabilityIllegalInputException("HeaderPortAddress must be one of headerPortAddresses enum"); _headerPortAddress = value; }
        }

        public bool PortFilterExists
        {
            get { return _portFilterExists; }
            internal set { _portFilterExists = value; }
        }

        protected TransportLayerFilter() : base()
        {
            this.PortFilterExists = false;
        }

        internal TransportLayerFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                                IPVersion ipVersion, HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, filterType, filterDirection, createEvent, ipVersion)
        {
            // Only constructors that take ports set this flag. The others leave the ports at 0 and
            // set the flag to false.
            this.PortFilterExists = true;
            // HeaderPortAddress and Port1 are set before Port2 because the Port2 check depends on
            // both.
            this.HeaderPortAddress = headerPortAddresses;
            this.Port1 = port1;
            this.Port2 = port2;
        }

        internal TransportLayerFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent,
                                      IPVersion ipVersion, HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion)
        {
            this.PortFilterExists = true;
            this.HeaderPortAddress = headerPortAddresses;
            this.Port1 = port1;
            this.Port2 = port2;
        }

        internal TransportLayerFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                                      IPVersion ipVersion, HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                                      HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            this.PortFilterExists = true;
            this.HeaderPortAddress = headerPortAddresses;
            this.Port1 = port1;
            this.Port2 = port2;
        }

        internal TransportLayerFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                                      HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                                      HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            this.PortFilterExists = true;
            this.HeaderPortAddress = headerPortAddresses;
            this.Port1 = port1;
            this.Port2 = port2;
        }

        internal TransportLayerFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                                      IPVersion ipVersion)
            : base(name, filterType, filterDirection, createEvent, ipVersion)
        {
            // No ports are given, so the port fields keep their defaults of 0.
            this.PortFilterExists = false;
        }

        internal TransportLayerFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent,
                              IPVersion ipVersion)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion)
        {
            this.PortFilterExists = false;
        }

        internal TransportLayerFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                                      IPVersion ipVersion, HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            this.PortFilterExists = false;
        }

        internal TransportLayerFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                                      HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            this.PortFilterExists = false;
        }

        internal TransportLayerFilter(TransportLayerFilter filter)
            : base(filter)
        {
            // Copies in the same order as the constructors, so the Port2 check sees the copied
            // Port1 and header kind.
            this.PortFilterExists = filter.PortFilterExists;
            this.HeaderPortAddress = filter.HeaderPortAddress;
            this.Port1 = filter.Port1;
            this.Port2 = filter.Port2;
        }
    }

    /// <summary>
    /// Represents a user-defined adaptive threat protection policy filter for the TCP layer
    /// </summary>
    public class TCPFilter : TransportLayerFilter
    {
        TCPFlag _flagsOn;
        TCPFlag _flagsOff;

        /// <summary>
        /// Gets or sets the TCP flags that will trigger the filtering policy.
        /// </summary>
        public TCPFlag FlagsOn
        {
            get { return _flagsOn; }
            internal set {
                // Rejects any bit outside TCPFlag.All.
                if ((value & TCPFlag.All) != value) throw new Exceptions.ManageabilityIllegalInputException("FlagsOn must be one of the TCPFlag enum");
                // A flag cannot be required both set and clear. Each setter checks against the
                // other field's current value.
                if ((value & _flagsOff) != 0) throw new Exceptions.ManageabilityIllegalInputException("Cannot use the same flags for FlagsOn and FlagsOff");
                _flagsOn = value;
            }
        }

        public TCPFlag FlagsOff
        {
            get { return _flagsOff; }
            internal set {
                if ((value & TCPFlag.All) != value) throw new Exceptions.ManageabilityIllegalInputException("FlagsOff must be one of the TCPFlag enum");
                // Mirrors the FlagsOn check, so the two flag sets are always disjoint.
                if ((value & _flagsOn) != 0) throw new Exceptions.ManageabilityIllegalInputException("Cannot use the same flags for FlagsOn and FlagsOff");
                _flagsOff = value;
            }
        }

        internal TCPFilter() : base() { }

        internal TCPFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                          IPVersion ipVersion, HeaderPortAddresses headerPortAddresses, int port1, int port2,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2)
        {
            // FlagsOff is set first while FlagsOn is still empty, so it always passes the overlap
            // check. FlagsOn then catches any overlap between the two arguments.
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent,
                          IPVersion ipVersion, HeaderPortAddresses headerPortAddresses, int port1, int port2,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                          HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                          HeaderPortAddresses headerPortAddresses, int port1, int port2,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                          HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                          HeaderPortAddresses headerPortAddresses, int port1, int port2,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, filterType, filterDirection, createEvent, ipVersion)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                          HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        internal TCPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent, IPVersion ipVersion,
                          HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                          TCPFlag flagsOn, TCPFlag flagsOff)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask)
        {
            this.FlagsOff = flagsOff;
            this.FlagsOn = flagsOn;
        }

        public TCPFilter(TCPFilter filter)
            : base(filter)
        {
            // The same order as the constructors. A fresh copy starts with both sets empty, so
            // FlagsOff passes, and FlagsOn passes because the source was already disjoint.
            this.FlagsOff = filter.FlagsOff;
            this.FlagsOn = filter.FlagsOn;
        }

        public static Boolean operator ==(TCPFilter filter1, TCPFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(TCPFilter filter1, TCPFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            TCPFilter other = obj as TCPFilter;
            // Adds ports, port header kind and TCP flags to the IP and user-filter checks.
            // PortFilterExists is not compared.
            return other != null && (HeaderPortAddress == other.HeaderPortAddress &&
                                     Port1 == other.Port1 &&
                                     Port2 == other.Port2 &&
                                     FlagsOn == other.FlagsOn &&
                                     FlagsOff == other.FlagsOff &&
                                     base.Equals(obj));
        }

        public override int GetHashCode()
        {
            return HeaderPortAddress.GetHashCode() +
                    Port1.GetHashCode() +
                    Port2.GetHashCode() +
                    FlagsOn.GetHashCode() +
                    FlagsOff.GetHashCode() +
                    base.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a user-defined adaptive threat protection policy filter for the UDP layer
    /// </summary>
    public class UDPFilter : TransportLayerFilter
    {
        internal UDPFilter() : base() { }

        internal UDPFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                                 IPVersion ipVersion, HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2)
        {
        }

        internal UDPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent,
                                 IPVersion ipVersion, HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerPortAddresses, port1, port2)
        {
        }

        internal UDPFilter(String name, FilterType filterType, FilterDirection filterDirection, Boolean createEvent,
                              IPVersion ipVersion, HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                              HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, filterType, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2)
        {
        }

        internal UDPFilter(String name, uint eventsPerSecond, FilterDirection filterDirection, Boolean createEvent,
                              IPVersion ipVersion, HeaderIPAddress headerAddress, System.Net.IPAddress address, System.Net.IPAddress mask,
                              HeaderPortAddresses headerPortAddresses, int port1, int port2)
            : base(name, eventsPerSecond, filterDirection, createEvent, ipVersion, headerAddress, address, mask, headerPortAddresses, port1, port2)
        {}

        /// <summary>
        /// Adds no fields of its own, so copying the transport and IP parts copies everything.
        /// </summary>
        public UDPFilter(UDPFilter filter) : base (filter)
        {}

        public static Boolean operator ==(UDPFilter filter1, UDPFilter filter2)
        {
            if ((System.Object)filter1 == null)
            {
                if ((System.Object)filter2 == null)
                    return true;
                else
                    return false;
            }
            return filter1.Equals(filter2);
        }

        public static Boolean operator !=(UDPFilter filter1, UDPFilter filter2)
        {
            return !(filter1 == filter2);
        }

        public override Boolean Equals(object obj)
        {
            UDPFilter other = obj as UDPFilter;
            // Adds ports and port header kind to the IP and user-filter checks. PortFilterExists
            // is not compared.
            return other != null && (HeaderPortAddress == other.HeaderPortAddress && Port1 == other.Port1 && Port2 == other.Port2 && base.Equals(obj));
        }

        public override int GetHashCode()
        {
            // Adds the port fields to the IP hash, in line with Equals.
            return HeaderPortAddress.GetHashCode() + Port1.GetHashCode() + Port2.GetHashCode() + base.GetHashCode();
        }
}
}
