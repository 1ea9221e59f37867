/*
 * Routes boot-control requests for one AMT machine to one of two back ends, and checks requested
 * boot settings before anything is sent. The constructor compares the firmware Version with 3.2.
 * It keeps a BootControlWSMAN when the result is 0 or more and a BootControlEOI otherwise, and
 * every public call then goes through that bootControlInternal object. SetNextBoot checks argument
 * combinations first. It then checks the boot source, firmware verbosity and option flags against
 * BootCapabilities, which is read from the back end on each access. Only after that does it call
 * ConfigBootSource followed by SetNextBoot on the back end. Back-end exceptions are rethrown with
 * the public operation name and MachineAddress attached.
 */
using Intel.Manageability.Exceptions;
using System;
using System.Text;

namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// Implements IBootControl by delegating to bootControlInternal; IDisposable lets an EOI back
    /// end be released.
    /// </summary>
    internal class BootControlManager : global::Intel.Manageability.Impl.BaseImpl, IBootControl, IDisposable
    {
        /// <summary>
        /// Threshold passed to Utils.CompareVersions rather than compared as a plain string.
        /// </summary>
        private const string AMT_VERSION_3_2 = "3.2";
        /// <summary>
        /// Assigned only in the constructor, so the back end chosen there stays fixed for the
        /// object's life.
        /// </summary>
        private IBootControlInternal bootControlInternal;

        internal ushort oemParam;
        internal ushort bootOptions;
        internal byte specialCommand;
        internal ushort specialCommandParameters;

        internal BootControlManager(global::Intel.Manageability.Impl.AMTInstanceManager amtInstanceManager)
            : base(amtInstanceManager)
        {
            // A CompareVersions result of 0 or more selects the WS-Management back end; any
            // negative result selects EOI.
            if (global::Intel.Manageability.Utils.Utils.CompareVersions(Version, AMT_VERSION_3_2) >= 0)
            {
                bootControlInternal = new BootControlWSMAN(AMTInstance);
            }
            else
            {
                this.bootControlInternal = new BootControlEOI(this.AMTInstance);
            }
        }

        /// <summary>
        /// Nothing is cached: each read calls the back end's GetBootCapabilities again, so every
        /// capability test in the IsSupportedInAMT methods triggers its own back-end call.
        /// </summary>
        public BootCapabilities BootCapabilities
        {
            get
            {
                try
                {
                    return bootControlInternal.GetBootCapabilities();                    
                }
                catch (BootControlManagabilityException e)
                {
                    // The new exception keeps Failure, Tip and the inner exception of the caught
                    // one, but not the caught exception itself, and adds the public operation name
                    // and this machine's address.
                    throw new BootControlManagabilityException(e.Message, "GetBootCapabilities", MachineAddress, e.Failure, e.Tip, e.InnerException);
                }
            }
        }

        /// <summary>
        /// The overloads taking bootSource funnel into this three-output call; the single-options
        /// and single-verbosity overloads use the back end's two-output read instead.
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource,
            out BootOptionsFlags options,
            out FirmwareVerbosityEnum FWVerbosity)
        {
            try
            {
                bootControlInternal.GetCurrentSettings(out bootSource,
                                                            out options,
                                                            out FWVerbosity);
            }
            catch (BootControlManagabilityException e)
            {
                throw new BootControlManagabilityException(e.Message, "GetCurrentSettings", MachineAddress, e.Failure, e.Tip, e.InnerException);
            }
        }

        /// <summary>
        /// Performs the full three-value read and discards the verbosity.
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource, out BootOptionsFlags options)
        {
            FirmwareVerbosityEnum FWVerbosity;
            GetCurrentSettings(out bootSource, out options, out FWVerbosity);
        }

        /// <summary>
        /// Performs the full three-value read; options and verbosity are dropped.
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource)
        {
            FirmwareVerbosityEnum FWVerbosity;
            BootOptionsFlags opt;
            GetCurrentSettings(out bootSource, out opt, out FWVerbosity);
        }

        /// <summary>
        /// Uses the back end's two-output read, which skips the boot source, and drops the
        /// verbosity.
        /// </summary>
        public void GetCurrentSettings(out BootOptionsFlags options)
        {
            FirmwareVerbosityEnum FWVerbosity;
            try
            {
                bootControlInternal.GetCurrentSettings(out options,
                                                            out FWVerbosity);
            }
            catch (BootControlManagabilityException e)
            {
                throw new BootControlManagabilityException(e.Message, "GetCurrentSettings", MachineAddress, e.Failure, e.Tip, e.InnerException);
            }
        }

        /// <summary>
        /// Same two-output read as the options-only overload, keeping only the verbosity.
        /// </summary>
        public void GetCurrentSettings(out FirmwareVerbosityEnum FWVerbosity)
        {
            try
            {
                BootOptionsFlags opt;
                bootControlInternal.GetCurrentSettings(out opt, out FWVerbosity);
            }
            catch (BootControlManagabilityException e)
            {
                throw new BootControlManagabilityException(e.Message, "GetCurrentSettings", MachineAddress, e.Failure, e.Tip, e.InnerException);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: null source, then source/option conflicts, then capability
        /// checks. A request rejected at any step throws before ConfigBootSource, so this call
        /// changes nothing on the machine.
        /// </summary>
        public void SetNextBoot(BootSource bootSource, BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity)
        {
            if (bootSource == null)
            {
                throw new BootControlManagabilityException("Cannot set next boot with empty boot source", "SetNextBoot", MachineAddress, BootControlFailure.InvalidArguments, string.Empty);
            }

            // Only IDER CD, IDER floppy or a Source of 0 may be combined with BIOS pause, BIOS
            // setup, BIOS reflash or SOL. For example, PXEBoot with UseSOL is rejected here with
            // InvalidArguments before any capability is read.
            if (bootSource.Source != BootSourceEnum.IDERCD && bootSource.Source != BootSourceEnum.IDERFloppy && bootSource.Source != 0)
            {
                if ((options & BootOptionsFlags.BiosPause) != 0 || (options & BootOptionsFlags.BiosSetup) != 0 || (options & BootOptionsFlags.BiosReflash) != 0 || (options & BootOptionsFlags.UseSOL) != 0)
                {
                    throw new BootControlManagabilityException("Cannot use a boot source with bios settings or SOL", "SetNextBoot", MachineAddress, BootControlFailure.InvalidArguments, string.Empty);
                }
            }

            //check for unsupported settings
            StringBuilder sb = new StringBuilder();
            if (!this.IsSupportedInAMT(bootSource))
            {
                sb.Append(bootSource.Source + ",");
            }

            if (!this.IsSupportedInAMT(FWVerbosity))
            {
                sb.Append(FWVerbosity + ",");
            }

            // Receives only the requested flags that the machine lacks, so the message names just
            // those flags and not every requested option.
            BootOptionsFlags unsupported = BootOptionsFlags.NONE;
            if (!this.IsSupportedInAMT(options, ref unsupported))
            {
                sb.Append(unsupported + ",");
            }

            // Worked example: an unsupported PXEBoot source plus Verbose builds
            // "PXEBoot,Verbose,". The trailing comma is removed, the remaining comma selects "
            // are", and the message reads "PXEBoot,Verbose are not supported in <host>"; a single
            // item gets " is" instead.
            if (sb.Length != 0)
            {
                sb.Remove(sb.Length - 1, 1);
                if (sb.ToString().Contains(","))
                {
                    sb.Append(" are");
                }
                else
                {
                    sb.Append(" is");
                }
                // The host of the WS-Management connection names the machine inside the message
                // text, while MachineAddress is passed as a separate argument.
                throw new BootControlManagabilityException(sb + " not supported in " + AMTInstance.WsManClient.Connection.Host, "SetNextBoot", MachineAddress, BootControlFailure.NotSupported, string.Empty);
            }

            try
            {
                // The source is configured before the options and verbosity are set. If the second
                // call fails, the source set by the first one is not undone here.
                bootControlInternal.ConfigBootSource(bootSource);
                bootControlInternal.SetNextBoot(options, FWVerbosity);
            }
            catch (BootControlManagabilityException e)
            {
                throw new BootControlManagabilityException(e.Message, "SetNextBoot", MachineAddress, e.Failure, e.Tip, e.InnerException);
            }
        }

        public void SetNextBoot(BootSource bootSource, BootOptionsFlags options)
        {
            // A missing verbosity defaults to SystemDefault, which
            // IsSupportedInAMT(FirmwareVerbosityEnum) always accepts.
            this.SetNextBoot(bootSource, options, FirmwareVerbosityEnum.SystemDefault);
        }

        public void SetNextBoot(BootOptionsFlags options)
        {
            // A freshly constructed BootSource is passed, so the null check passes and the source
            // checks apply to whatever default Source it carries.
            this.SetNextBoot(new BootSource(), options, FirmwareVerbosityEnum.SystemDefault);
        }

        public void SetNextBoot(BootSource bootSource)
        {
            this.SetNextBoot(bootSource, BootOptionsFlags.NONE, FirmwareVerbosityEnum.SystemDefault);
        }

        /// <summary>
        /// Goes straight to the back end, with no capability or argument checks.
        /// </summary>
        public void ClearBootOptions()
        {
            try
            {
                bootControlInternal.ClearBootOptions();
            }
            catch (BootControlManagabilityException e)
            {
                throw new BootControlManagabilityException(e.Message, "ClearBootOptions", MachineAddress, e.Failure, e.Tip, e.InnerException);
            }
        }

        public event EventHandler OnUserConsentRequired;

        /// <summary>
        /// Returns false only when the requested source has a matching capability that is reported
        /// false. A Source with no test here, such as 0, is always accepted, and IDER CD and IDER
        /// floppy both depend on the single IDER capability.
        /// </summary>
        private bool IsSupportedInAMT(BootSource bootSource)
        {
            if (bootSource.Source == BootSourceEnum.CdOrDvdBoot && !this.BootCapabilities.CdOrDvdBoot)
            {
                return false;
            }
            if (bootSource.Source == BootSourceEnum.DiagnosticsBoot && !this.BootCapabilities.DiagnosticsBoot)
            {
                return false;
            }
            if (bootSource.Source == BootSourceEnum.HardDriveBoot && !this.BootCapabilities.HardDriveBoot)
            {
                return false;
            }
            if (bootSource.Source == BootSourceEnum.PXEBoot && !this.BootCapabilities.PXEBoot)
            {
                return false;
            }
            if (bootSource.Source == BootSourceEnum.IDERCD || bootSource.Source == BootSourceEnum.IDERFloppy)
            {
                if (!this.BootCapabilities.IDER)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only Quiet, ScreenBlank and Verbose are tested, so SystemDefault and any other value
        /// always pass.
        /// </summary>
        private bool IsSupportedInAMT(FirmwareVerbosityEnum FWVerbosity)
        {
            if (!this.BootCapabilities.FirmwareVerbosityQuiet && FWVerbosity == FirmwareVerbosityEnum.Quiet)
            {
                return false;
            }
            if (!this.BootCapabilities.FirmwareVerbosityScreenBlank && FWVerbosity == FirmwareVerbosityEnum.ScreenBlank)
            {
                return false;
            }
            if (!this.BootCapabilities.FirmwareVerbosityVerbose && FWVerbosity == FirmwareVerbosityEnum.Verbose)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets notSupportedOptions first, so any earlier value from the caller is ignored, then
        /// ORs in each wanted flag whose capability is false. For example, wanting BiosPause|UseSOL
        /// on a machine without SOL returns false with notSupportedOptions equal to UseSOL. The
        /// UseSafeMode flag is tested against SafeMode and EnforceSecureBoot against
        /// BiosSecureBoot.
        /// </summary>
        private bool IsSupportedInAMT(BootOptionsFlags wantedOptions, ref BootOptionsFlags notSupportedOptions)
        {
            notSupportedOptions = BootOptionsFlags.NONE;
            if (!this.BootCapabilities.BiosPause && ((wantedOptions & BootOptionsFlags.BiosPause) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.BiosPause;
            }
            if (!this.BootCapabilities.BiosSetup && ((wantedOptions & BootOptionsFlags.BiosSetup) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.BiosSetup;
            }
            if (!this.BootCapabilities.ConfigurationDataReset && ((wantedOptions & BootOptionsFlags.ConfigurationDataReset) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.ConfigurationDataReset;
            }
            if (!this.BootCapabilities.ForceProgressEvents && ((wantedOptions & BootOptionsFlags.ForceProgressEvents) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.ForceProgressEvents;
            }
            if (!this.BootCapabilities.LockKeyboard && ((wantedOptions & BootOptionsFlags.LockKeyboard) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.LockKeyboard;
            }
            if (!this.BootCapabilities.LockPowerButton && ((wantedOptions & BootOptionsFlags.LockPowerButton) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.LockPowerButton;
            }
            if (!this.BootCapabilities.LockResetButton && ((wantedOptions & BootOptionsFlags.LockResetButton) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.LockResetButton;
            }
            if (!this.BootCapabilities.LockSleepButton && ((wantedOptions & BootOptionsFlags.LockSleepButton) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.LockSleepButton;
            }
            if (!this.BootCapabilities.BiosReflash && ((wantedOptions & BootOptionsFlags.BiosReflash) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.BiosReflash;
            }
            if (!this.BootCapabilities.UserPasswordBypass && ((wantedOptions & BootOptionsFlags.UserPasswordBypass) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.UserPasswordBypass;
            }
            if (!this.BootCapabilities.SafeMode && ((wantedOptions & BootOptionsFlags.UseSafeMode) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.UseSafeMode;
            }
            if (!this.BootCapabilities.SOL && ((wantedOptions & BootOptionsFlags.UseSOL) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.UseSOL;
            }
            if (!this.BootCapabilities.LockSleepButton && ((wantedOptions & BootOptionsFlags.LockSleepButton) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.LockSleepButton;
            }
            if (!this.BootCapabilities.BiosSecureBoot && ((wantedOptions & BootOptionsFlags.EnforceSecureBoot) != 0))
            {
                notSupportedOptions |= BootOptionsFlags.EnforceSecureBoot;
            }
            if (notSupportedOptions == BootOptionsFlags.NONE)
            {
                return true;
            }
            return false;
        }

        private bool _disposed = false;

        /// <summary>
        /// Only an EOI back end is disposed, and _disposed is set only on that path. With a WSMAN
        /// back end, each call repeats the type test and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                BootControlEOI eoiObj = bootControlInternal as BootControlEOI;
                if (eoiObj != null)
                {
                    eoiObj.Dispose();
                    this._disposed = true;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
