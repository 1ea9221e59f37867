using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// System Defense Policy
    /// </summary>
    [ComVisible(false)]
    public class Policy
    {
        /// <summary>
        /// Instance ID
        /// </summary>
        public uint InstanceID
        {
            get;
            internal set;
        }

        /// <summary>
        /// Only assigned through the Name setter, whose checks make it non-empty, at most 16
        /// characters and free of the listed characters.
        /// </summary>
        private string _name;

        /// <summary>
        /// A system defense policy name compsist of words over [^\s<>&amp;,{}\[\]]
        /// The maximum size of a policy name is constrained at 16 characters.
        /// No two policies may share the same name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ManageabilityIllegalInputException("policy name cannot be null or empty");
                }
                // Any one of these characters anywhere in the name is rejected, e.g. "web,in"
                // throws.
                if (value.IndexOfAny(new[] { ' ', '\n', '\t', '<', '>', '&', ',', '{', '}', '[', ']', '”', ':', ';' }) != -1)
                {
                    throw new ManageabilityIllegalInputException("policy name cannot include spaces or the special characters: <>&,{}[]/”:;");
                }
                // The length is checked after the character checks, so a long name holding a
                // forbidden character gets the character error.
                if (value.Length > 16)
                {
                    throw new ManageabilityIllegalInputException("the length of the policy name is limited to 16");
                }
                _name = value;
            }
        }

        /// <summary>
        /// A system defense policy with higher precedence (lower numeric value) 
        /// is  activated before another policy with lower precedence (higher numeric value).
        /// </summary>
        public uint Precedence
        {
            get;
            internal set;
        }

        private uint _timeout;

        /// <summary> 
        /// TimeOut specifies the number of minutes after which a policy
        /// with an activation delay expires.
        /// A value of 0 specifies that the policy does not expire.
        /// The action to be taken in the time window between activation and expiration is defined by Action field
        /// TimeOut is not checked for a policy with no delay.
        /// </summary>
        public uint Timeout
        {
            get { return _timeout; }
            internal set
            {
                // Accepts 0 to 65535; anything above fits a uint but throws.
                if (value > 0xFFFF)
                {
                    throw new ManageabilityIllegalInputException("timeout is limitted to 65535");
                }
                _timeout = value;
            }
        }

        private Collection<UserFilter> _filters;
        
        /// <summary>
        /// List of filters attached to the policy.
        /// Same filter name can appear multiple times in the list.
        /// Each entry should define a unique filter action.
        /// If two filters of the same type match the submitted packet, 
        /// then the packet is counted if any of the matched filters requires a count.
        /// If the packet has to be dropped due to device policy and one or more filters were matched, 
        /// match event is sent only once.
        /// </summary>
        public Collection<UserFilter> Filters
        {
            get { return _filters; }
            internal set
            {
                // Always replaces the collection with a new one, so later changes to the caller's
                // collection do not reach the policy, and a null argument leaves an empty list.
                _filters = new Collection<UserFilter>();
                if (value != null)
                {
                    foreach (UserFilter filter in value)
                    {
                        // Contains uses UserFilter equality, so a repeated filter throws and the
                        // list assigned before it stays partly filled.
                        if (_filters.Contains(filter))
                        {
                            throw new ManageabilityIllegalInputException("filter " + filter.Name 
                                + "appearers more then once in the filters collection");
                        }
                        _filters.Add(filter);
                    }
                }
            }
        }

        /// <summary>
        /// defense tx policy filters
        /// </summary>
        public PolicyFilter TxFilter { get;  internal set; }
        
        /// <summary>
        /// defense rx policy filters
        /// </summary>
        public PolicyFilter RxFilter { get;  internal set; }
        
        /// <summary>
        /// antiSpoofingSupport enable an filter in transmit and/or receive direction to check packet are authentic
        /// </summary>
        public AntiSpoofingSupport antiSpoofingSupport { get; internal set; }
        
        
        /// <summary>
        /// Lets the library build a policy without running the setter checks; such a policy has
        /// null filters until they are assigned.
        /// </summary>
        internal Policy()
        {
        }
        
        /// <summary>
        /// Constructor for Policy class.
        /// </summary>
        /// <param name="policyName">Policy name.</param>
        /// <param name="policyPrecedence">Policy precedence.</param>
        /// <param name="timeout">Time Out.</param>
        /// <param name="filters">List of filters.</param>
        public Policy(string policyName, uint policyPrecedence, uint timeout, Collection<UserFilter> filters)
        {
            // Name is set first, so an invalid name throws before any other argument is checked.
            Name = policyName;
            Precedence = policyPrecedence;
            Timeout = timeout;
            Filters = filters;
            // The short constructor defaults to no anti-spoofing and all-false tx and rx filters.
            antiSpoofingSupport = AntiSpoofingSupport.Off;
            TxFilter = PolicyFilter.DefaultPolicyFilter;
            RxFilter = PolicyFilter.DefaultPolicyFilter;
        }

        /// <summary>
        /// Constructor for Policy class.
        /// </summary>
        /// <param name="policyName">Policy name.</param>
        /// <param name="policyPrecedence">Policy precedence.</param>
        /// <param name="timeout">Time Out.</param>
        /// <param name="filters">List of filters.</param>
        /// <param name="TxFilter">Tx policy filter.</param>
        /// <param name="RxFilter">Rx policy filter.</param>
        /// <param name="antiSpoofingSupport">anti-spoofing support.</param>
        public Policy(string policyName, uint policyPrecedence, uint timeout, 
				 Collection<UserFilter> filters, PolicyFilter TxFilter, PolicyFilter RxFilter, 
				 AntiSpoofingSupport antiSpoofingSupport)
        {
            Name = policyName;
            Precedence = policyPrecedence;
            Timeout = timeout;
            Filters = filters;
            // The given filters are stored as is and may be null; Equals compares them with the
            // null-aware == of PolicyFilter.
            this.TxFilter = TxFilter;
            this.RxFilter = RxFilter;
			this.antiSpoofingSupport = antiSpoofingSupport;
        }

        /// <summary>
        /// Userdefined equality operator for Policy.
        /// </summary>
        /// <param name="policy1">A Policy object.</param>
        /// <param name="policy2">A Policy object.</param>
        /// <returns>True if they are equal false otherwise.</returns>
        public static bool operator ==(Policy policy1, Policy policy2)
        {
            if (ReferenceEquals(policy1, null))
                return ReferenceEquals(policy2, null);
            else
                return policy1.Equals(policy2);
        }

        /// <summary>
        /// Userdefined inequality operator for Policy.
        /// </summary>
        /// <param name="policy1">A Policy object.</param>
        /// <param name="policy2">A Policy object.</param>
        /// <returns>True if they are not equal false otherwise.</returns>
        public static bool operator !=(Policy policy1, Policy policy2)
        {
            return !(policy1 == policy2);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">A Policy object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            Policy policy = obj as Policy;
			
			// Uses the Policy == operator, which handles null without recursing.
			if (policy == null)
				return false;
			
			if ((Name != policy.Name) || (Precedence != policy.Precedence)  ||
					(TxFilter != policy.TxFilter) || (RxFilter != policy.RxFilter) ||
					(antiSpoofingSupport != policy.antiSpoofingSupport) ||
					(Filters.Count != policy.Filters.Count))
					{ return false; }
			
			// Timeouts are compared in both directions, so a policy with timeout 0 equals only
			// another policy with timeout 0.
			if (Timeout != policy.Timeout)
			{ return false; }
			
			foreach (UserFilter filter in Filters)
			{
				if (!policy.Filters.Contains(filter))
				{ return false; }
			}
			
			return true;
        }

        /// <summary>
        /// Returns a hash code for the Policy.
        /// </summary>
        /// <returns>Hash code for the Policy.</returns>
        public override int GetHashCode()
        {
            // Only the filter count is hashed, as Equals ignores the order of the filters.
            return (Name.GetHashCode()) + (Precedence.GetHashCode()) + (ReferenceEquals(TxFilter, null) ? 0 : TxFilter.GetHashCode()) +
				   (ReferenceEquals(RxFilter, null) ? 0 : RxFilter.GetHashCode()) + antiSpoofingSupport.GetHashCode() + Timeout.GetHashCode() + Filters.Count;
        }
    }
}
