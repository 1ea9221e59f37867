using System;

namespace Intel.Manageability.SystemDefense
{
	/// <summary>
	/// Defense policy filter 
	/// </summary>
	public class PolicyFilter
	{
        /// <summary>
        /// Default policy filter count.
        /// </summary>
		public bool DefaultCount { get; set; }
        /// <summary>
        /// Default policy filter drop.
        /// </summary>
		public bool DefaultDrop { get; set; }
        /// <summary>
        /// Default policy filter match event.
        /// </summary>
		public bool DefaultMatchEvent { get; set; }
        /// <summary>
        /// Constructor of PolicyFilter.
        /// </summary>
        /// <param name="defaultCount">Default policy filter count.</param>
        /// <param name="defaultDrop">Default policy filter drop.</param>
        /// <param name="defaultMatchEvent">Default policy filter match event.</param>
		public PolicyFilter(bool defaultCount, bool defaultDrop, bool defaultMatchEvent)
		{
			// Each flag is stored as given; no combination is rejected.
			DefaultCount = defaultCount;
			DefaultDrop = defaultDrop;
			DefaultMatchEvent = defaultMatchEvent;
		}

		/// <summary>
		/// Defines defaults for policy filter
		/// </summary>
		public static PolicyFilter DefaultPolicyFilter { get { return new PolicyFilter(false, false, false); } }

		/// <summary>
		/// Userdefined equality operator for PolicyFilter.
		/// </summary>
		/// <param name="filter1">A PolicyFilter object.</param>
		/// <param name="filter2">A PolicyFilter object.</param>
		/// <returns>True if they are equal false otherwise.</returns>
		public static bool operator ==(PolicyFilter filter1, PolicyFilter filter2)
		{
			// Null is tested with ReferenceEquals because using == here would call this same
			// operator again and never return.
			if (ReferenceEquals(filter1, null))
				return ReferenceEquals(filter2, null);
			else
				return filter1.Equals(filter2);
		}

		/// <summary>
		/// Userdefined inequality operator for PolicyFilter.
		/// </summary>
		/// <param name="filter1">A PolicyFilter object.</param>
		/// <param name="filter2">A PolicyFilter object.</param>
		/// <returns>True if they are not equal false otherwise.</returns>
		public static bool operator !=(PolicyFilter filter1, PolicyFilter filter2)
		{
			// Defined through == so the two operators cannot disagree, including on null.
			return !(filter1 == filter2);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">A PolicyFilter object.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Any non-PolicyFilter object, or null, gives false.
			PolicyFilter filter = obj as PolicyFilter;
			return ((filter != null) && (DefaultCount == filter.DefaultCount)
					&& (DefaultDrop == filter.DefaultDrop) && (DefaultMatchEvent == filter.DefaultMatchEvent));
		}

		/// <summary>
		/// Returns a hash code for the PolicyFilter.
		/// </summary>
		/// <returns>Hash code for the PolicyFilter.</returns>
		public override int GetHashCode()
		{
			// Sum of the three flag hashes, so filters with the same number of set flags share a
			// hash, e.g. (true,false,false) and (false,true,false); this only affects hash spread,
			// not equality.
			return DefaultCount.GetHashCode() + DefaultDrop.GetHashCode() + DefaultMatchEvent.GetHashCode();
		}
    }
}
