namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// untagged, general system defense capabilities
    /// </summary>
    public partial class GeneralSystemDefenseCapabilities
    {
        /// <summary>
        /// Internal constructor: instances are only produced inside the library, and callers read
        /// the limits through getters.
        /// </summary>
        internal GeneralSystemDefenseCapabilities()
        { }
        /// <summary>
        /// maximum supported policies
        /// </summary>
        public uint MaxSupportedPolicies { get; internal set; }
        /// <summary>
        /// maximum supported filters
        /// </summary>
        public uint MaxSupportedFilters { get; internal set; }
    }
}
