/*
 * Declares a realm's boot-control operations: setting and clearing boot options with firmware
 * verbosity, choosing a boot source, reading capabilities and current settings, and a user-consent
 * event. One GetCurrentSettings overload also returns the boot source.
 */
using System;

using Intel.Manageability.BootControl;

namespace Intel.Manageability.InternalSPI.Realms
{
    internal interface IBootControlRealm : IRealm
    {
        void SetBootOptions(BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity);
        void ConfigBootSource(BootSource bootSource);
        BootCapabilities GetBootCapabilities();
        void GetCurrentSettings(out BootSource bootSource, out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity);
        void GetCurrentSettings(out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity);

        void ClearBootOptions();
        event EventHandler OnUserConsentRequired;
    }
}
