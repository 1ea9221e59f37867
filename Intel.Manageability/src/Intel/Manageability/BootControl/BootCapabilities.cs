/*
 * Holds one flag for each boot feature the platform firmware reports it can handle at the next
 * boot. Every property is a plain settable bool that defaults to false, so a capability that a
 * reader never sets reads as unsupported.
 */
namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// What the platform firmware can do at the next boot.
    /// </summary>
    public class BootCapabilities
    {
        public bool HardDriveBoot { get; set; }
        public bool CdOrDvdBoot { get; set; }
        public bool PXEBoot { get; set; }
        public bool DiagnosticsBoot { get; set; }
        public bool IDER { get; set; }
        public bool SOL { get; set; }
        public bool SafeMode { get; set; }
        public bool BiosPause { get; set; }
        public bool BiosSetup { get; set; }
        public bool BiosReflash { get; set; }
        public bool BiosSecureBoot { get; set; }
        public bool ConfigurationDataReset { get; set; }
        public bool ForceProgressEvents { get; set; }
        public bool LockKeyboard { get; set; }
        public bool LockPowerButton { get; set; }
        public bool LockResetButton { get; set; }
        public bool LockSleepButton { get; set; }
        public bool UserPasswordBypass { get; set; }
        /// <summary>
        /// The three verbosity flags are separate properties, so they are not exclusive: any
        /// combination of them can be true at once.
        /// </summary>
        public bool FirmwareVerbosityQuiet { get; set; }
        public bool FirmwareVerbosityScreenBlank { get; set; }
        public bool FirmwareVerbosityVerbose { get; set; }
    }
}
