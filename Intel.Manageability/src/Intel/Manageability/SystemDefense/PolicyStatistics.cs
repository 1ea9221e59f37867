using System;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// System defense policy statistics
    /// </summary>
    public class PolicyStatistics
    {
        /// <summary>
        /// Internal constructor; statistics are only produced by the library and cannot be built by
        /// callers.
        /// </summary>
        internal PolicyStatistics()
        { }

        /// <summary>
        /// ReadCount of the system defense policy. 
        /// </summary>
        public uint ReadCount { get; internal set; }
        /// <summary>
        /// Indicates whether the system defense policy filter has hit or not
        /// </summary>
        public bool FilterMatched { get; internal set; }
        /// <summary>
        /// Defines the activation time for the system defense policy
        /// </summary>
        public DateTime ActivationTime { get; internal set; }
        /// <summary>
        /// to return last reset time for the system defense policy
        /// </summary>
        public DateTime LastResetTime { get; internal set; }
    }
}
