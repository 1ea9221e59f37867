using System;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// Defines both filter and listerner for PET alert.
    /// Includes:
    /// ListenerAddress - the listener location to which the AMT send the PET alert
    /// Filter - A Filter object, includes the Is configuring the filter to monitor for an "assertion event"
    /// </summary>
    public class PETSubscription : IEquatable<PETSubscription>
    {
        /// <summary>
        /// Holds a valid IPv4 or IPv6 string once it has been set through ListenerAddress.
        /// </summary>
        private string _listenerAddress;
        private Filter _filter;
        private string _freeText;

        /// <summary>
        /// Constructs a new <see cref="PETSubscription"/> containing listener location and a filter object.
        /// </summary>
        /// <param name="listenerAddress">
        /// A <see cref="String"/> representing the IP address of the PET subscribers.<br />
        /// </param>
        /// <param name="filter">
        /// A <see cref="Filter" />object.
        /// </param>
        public PETSubscription(string listenerAddress, Filter filter)
        {
            // Filter-based constructors set FilterID to 0, and Equals reads that as no explicit
            // ID.
            Filter = filter;
            // Without free text the sender ID type defaults to FQDN. The free-text constructors
            // use None instead.
            SenderIDType = SenderIDType.FQDN;
            ListenerAddress = listenerAddress;
            FilterID = 0;
        }

        /// <summary>
        /// Constructs a new <see cref="PETSubscription"/> containing listener location and a filter object.
        /// </summary>
        /// <param name="listenerAddress">
        /// A <see cref="String"/> representing the IP address of the PET subscribers.<br/>
        /// </param>
        /// <param name="filter">
        /// A <see cref="Filter" />object.
        /// </param>
        /// <param name="freeText">
        /// A <see cref="String"/> representing the Free Text of the FQDN. The maximum size of the string is 16 bytes.
        /// </param>
        public PETSubscription(string listenerAddress, Filter filter, string freeText)
        {
            ListenerAddress = listenerAddress;
            Filter = filter;
            FreeText = freeText;
            SenderIDType = SenderIDType.None;
            FilterID = 0;
        }

         /// <summary>
        /// Constructs a new <see cref="PETSubscription"/> containing listener location and a filter object.
        /// </summary>
        /// <param name="listenerAddress">
        /// A <see cref="String"/> representing the IP address of the PET listener.<br/>
        /// </param>
        /// <param name="filter">
        /// A <see cref="Filter" />object.
        /// </param>
        /// <param name="idType">
        /// A <see cref="SenderIDType"/> representing the retrieved sender ID.
        /// </param>
        public PETSubscription(string listenerAddress, Filter filter, SenderIDType idType)
        {
            ListenerAddress = listenerAddress;
            Filter = filter;
            SenderIDType = idType;
            FilterID = 0;
        }

        /// <summary>
        /// Constructs a new <see cref="PETSubscription"/> containing listener location and a filter ID.
        /// </summary>
        /// <param name="listenerAddress">
        /// A <see cref="String"/> representing the IP address of the PET listener.<br/>
        /// </param>
        /// <param name="filterID">
        /// A <see cref="byte"/> representing the filter policyID.
        /// </param>
        public PETSubscription(string listenerAddress, byte filterID)
        {
            // No Filter is set here, so Filter stays null and Equals compares Filter.PolicyID
            // against FilterID.
            FilterID = filterID;
            SenderIDType = SenderIDType.FQDN;
            ListenerAddress = listenerAddress;
        }

        /// <summary>
        /// Constructs a new <see cref="PETSubscription"/> containing listener location and a filter object.
        /// </summary>
        /// <param name="listenerAddress">
        /// A <see cref="String"/> representing the IP address of the PET subscribers.<br/>
        /// </param>
        /// <param name="filterID">
        /// A <see cref="byte"/> representing the filter policyID.
        /// </param>
        /// <param name="freeText">
        /// A <see cref="String"/> representing the Free Text of the FQDN. The maximum size of the string is 16 bytes.
        /// </param>
        public PETSubscription(string listenerAddress, byte filterID, string freeText)
        {
            ListenerAddress = listenerAddress;
            FilterID = filterID;
            FreeText = freeText;
            SenderIDType = SenderIDType.None;
        }

        /// <summary>
        /// Constructs a new <see cref="PETSubscription"/> containing listener location and a filter object.
        /// </summary>
        /// <param name="listenerAddress">
        /// A <see cref="String"/> representing the IP address of the PET subscribers.<br/>
        /// </param>
        /// <param name="filterID">
        /// A <see cref="byte"/> representing the filter policyID.
        /// </param>
        /// <param name="idType">
        /// A <see cref="SenderIDType"/> representing the retrieved sender ID.
        /// </param>
        public PETSubscription(string listenerAddress, byte filterID, SenderIDType idType)
        {
            ListenerAddress = listenerAddress;
            FilterID = filterID;
            SenderIDType = idType;
        }

        /// <summary>
        /// Gets or sets The location to which the AMT sends the PET alert.
        /// </summary>
        /// <remarks>This location is a block of 4 bytes to specify the IP address.
        /// <para>This location should be run only once.</para>
        /// </remarks>
        public string ListenerAddress
        {
            get { return _listenerAddress; }
            internal set
            {
                // Checked before format validation, so null or empty input gets its own message.
                if (string.IsNullOrEmpty(value))
                    throw new ManageabilityIllegalInputException("Listener address can not be null");
                if (!(Utils.Utils.ValidateIPv4(value) || (Utils.Utils.ValidateIPv6(value))))
                    throw new ManageabilityIllegalInputException("Listener address is not a valid IP address");
                _listenerAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets a filter object.
        /// </summary>
        public Filter Filter
        {
            get
            {
                return _filter;
            }
            internal set
            {
                // Null is rejected, but the filter-ID constructors never call this setter, so
                // Filter can still be null.
                if (null == value)
                {
                    throw new ManageabilityIllegalInputException("Filter can not be null");
                }
                _filter = value;
            }
        }

        /// <summary>
        /// Gets the IP address of the PET listener.
        /// </summary>
        public string Sender { get; internal set; }

        /// <summary>
        /// Gets or sets a byte sent as the filter ID.
        /// </summary>
        public byte FilterID { get; internal set; }
        
        /// <summary>
        /// Gets type of the sender ID.
        /// </summary>
        internal SenderIDType SenderIDType { get; private set; }

        /// <summary>
        /// Gets or sets FreeText of the string sent to the PET subscribers
        /// </summary>
        internal string FreeText 
        {
            get
            {
                return _freeText;
            }
            private set
            {
                if (value == null)
                {
                    throw new ManageabilityIllegalInputException("Free text value could not be null");
                }

                // Length counts UTF-16 characters, not encoded bytes.
                if (value.Length > 16)
                {
                    throw new ManageabilityIllegalInputException("The string is too large, enter in the maximum 16 chars");
                }
                _freeText = value;
            }
        }

        /// <summary>
        /// Implements the "==" operator.
        /// </summary>
        /// <param name="other">
        /// A <see cref="PETSubscription"/> object.
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/> containing true, if the objects are equal, otherwise false.
        /// </returns>
        public bool Equals(PETSubscription other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // When only one side has a Filter, that Filter's PolicyID is compared with the other
            // side's FilterID. For example, a FilterID of 20 equals a Filter with PolicyID 20 at
            // the same address.
            if (this.Filter == null && other.Filter != null)
            {
                return Equals(other.ListenerAddress, ListenerAddress) && Equals(other.Filter.PolicyID, FilterID);
            }
            else if (this.Filter!= null && other.Filter == null)
            {
                return Equals(other.ListenerAddress, ListenerAddress) && Equals(other.FilterID, Filter.PolicyID);
            }
            else if ( other.FilterID != 0 && FilterID != 0)
            {
                return Equals(other.ListenerAddress, ListenerAddress) && Equals(other.Filter, Filter) && Equals(other.FilterID, FilterID);
            }
            return Equals(other.ListenerAddress, ListenerAddress) && Equals(other.Filter, Filter);
        }

        /// <summary>
        /// Overrides the <see cref="Object.Equals()">Equals</see> method.
        /// </summary>
        /// <param name="obj">
        /// The object to compare to.
        /// </param>
        /// <returns>
        /// <span class="keyword">true</span> if <paramref name="obj" /> refers to the same value; otherwise, <span class="keyword">false</span>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so subclasses are never equal to a base instance.
            if (obj.GetType() != typeof(PETSubscription)) return false;
            return Equals(obj as PETSubscription);
        }

        /// <summary>
        /// Gets the hash-code of the object.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Int32" />.
        /// </returns>
        public override int GetHashCode()
        {
                // The hash uses only ListenerAddress, since Equals may match a Filter against a
                // FilterID and does not compare SenderIDType.
                return ListenerAddress != null ? ListenerAddress.GetHashCode() : 0;
        }

        /// <summary>
        /// Compares two <see cref="PETSubscription"/>s,
        /// </summary>
        /// <param name="left">
        /// A <see cref="PETSubscription"/> object to compare to.
        /// </param>
        /// <param name="right">
        /// A <see cref="PETSubscription"/> object to compare with.
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/> containing true, if the objects are equal, otherwise false.
        /// </returns>
        public static bool operator ==(PETSubscription left, PETSubscription right)
        {
            // Calls the static object.Equals, which handles nulls and then calls the override.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two <see cref="PETSubscription"/>s,
        /// </summary>
        /// <param name="left">
        /// A <see cref="PETSubscription"/> object to compare to.
        /// </param>
        /// <param name="right">
        /// A <see cref="PETSubscription"/> object to compare with.
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/> containing true, if the objects are not equal, otherwise false.
        /// </returns>
        public static bool operator !=(PETSubscription left, PETSubscription right)
        {
            return !Equals(left, right);
        }
    }
}
