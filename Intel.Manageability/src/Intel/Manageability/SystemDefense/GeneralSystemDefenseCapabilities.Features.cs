using System;

namespace Intel.Manageability.SystemDefense
{
    /// <summary>
    /// Capabilities that are firmware specific but not related (with certainty) to a network interface.
    /// </summary>
    public partial class GeneralSystemDefenseCapabilities
    {
        /// <summary>
        /// Idicates wether we keep statistics for 2 filters (drop/pass)
        /// </summary>
        public bool KeeptSeparateStatisticsForDropAndPassFilters { get; internal set; }

        /// <summary>
        /// Gets the default timeout that we remember rate limited hosts when we discard them 
        /// </summary>
        public TimeSpan RateLimitedTrackedHostsTimeout { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether to only trap filtered packets once per second
        /// </summary>
        /// <value>
        /// 	<c>true</c> if filtered packets trap more then once in 1 second; otherwise, <c>false</c>.
        /// </value>
        public bool TrapPerSecond { get; internal set; }

        /// <summary>
        /// Enable Credential cleansing and hardening
        /// </summary>
        public bool CredentialHardening { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance is default system defense feature implemented by FW.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if FW implements default system defense; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultSystenDefenseImplementedInFirmware { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether we can add device to policy exceptions (or rules) that are defined by a policy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if CanHardenViaPolicyExceptions; otherwise, <c>false</c>.
        /// </value>
        public bool CanHardenViaPolicyExceptions { get; internal set; }
        /// <summary>
        /// Gets a value indicating supported anti spoofing.
        /// </summary>
        /// <value>The supported anti spoofing.</value>
        public AntiSpoofingSupport SupportedAntiSpoofing { get; internal set; }
    }
}
