/*
 * Declares boot control over one firmware interface: reading capabilities and current settings,
 * setting the next boot's options and verbosity, choosing its source, or clearing the options.
 */
namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// Boot control over one firmware interface.
    /// </summary>
    internal interface IBootControlInternal
    {
        BootCapabilities GetBootCapabilities();

        void GetCurrentSettings(out BootSource bootSource, out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity);

        /// <summary>
        /// Unlike the overload above, this one returns the options and verbosity without the boot
        /// source.
        /// </summary>
        void GetCurrentSettings(out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity);

        void SetNextBoot(BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity);

        void ClearBootOptions();

        void ConfigBootSource(BootSource bootSource);
    }
}
