/*
 * Sets up and inspects the next boot of a managed AMT machine, handing each request to a
 * boot-control realm picked by firmware version. The realm is built lazily by the BootControl
 * property, and the constructor already touches it to subscribe to its user-consent event, so the
 * realm choice is made as soon as the object exists. SetNextBoot checks its input in order: null
 * source, then the rule tying BIOS and SOL options to IDER or no-boot sources, then each item
 * against the cached BootCapabilities. Only when every check passes does it write the boot source
 * and then the options to the realm.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Intel.Manageability.InternalSPI.Realms;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.EOI;
using Intel.Manageability.BootControl;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    /// <summary>
    /// Class for boot control operations using BIOS control interface (CIM)
    /// </summary>
    internal class BootControlImpl: Impl.BaseImpl, IBootControl 
    {
        /// <summary>
        /// Realm chosen once by the BootControl property and reused for the object's whole
        /// lifetime.
        /// </summary>
        private IBootControlRealm _BootControl;
        /// <summary>
        /// Filled on first read of BootCapabilities and never refreshed, so later calls check
        /// against the capabilities as first reported.
        /// </summary>
        private BootCapabilities _bootCapabilities = null;
        internal ushort oemParam;
        internal ushort bootOptions;
        internal byte specialCommand;
        internal ushort specialCommandParameters;

        #region constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        internal BootControlImpl(Impl.AMTInstanceManager context)
            : base(context)
        {
            // Reading BootControl here forces the version check and realm construction during the
            // constructor, so AMTInstance must already report its version.
            BootControl.OnUserConsentRequired += new EventHandler(BootControl_OnUserConsentRequired);
        }
     
        /// <summary>
        /// Indicates the access to the Boot Control object space (REALM) 
        /// </summary>
        protected IBootControlRealm BootControl
        {
            get
            {
                if (_BootControl == null)
                {
                    // Builds a "major.minor" string, for example "4.0", so it can go through the
                    // same version comparison as the "3.2" threshold.
                    string version = AMTInstance.MajorVersion + "." + AMTInstance.MinorVersion;
                    // A non-negative comparison result selects the CIM-based realm; lower versions
                    // fall through to the EOI realm.
                    if (Utils.Utils.CompareVersions(version, "3.2") >= 0) //CIMpl is used forR3.2 adn R4.0
                    {
                        _BootControl = new CimBootControlImpl(AMTInstance);
                    }
                    else
                    {
                        _BootControl = new EOIBootControlImpl(AMTInstance);
                    }
                }

                return _BootControl;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the boot capabilities
        /// </summary>
        public BootCapabilities BootCapabilities
        {
            get
            {
                // The first read asks the realm, and through it the device, for capabilities;
                // every validation in SetNextBoot reads this property, so that first call can
                // happen inside SetNextBoot.
                if (_bootCapabilities == null)
                {
                    _bootCapabilities = BootControl.GetBootCapabilities();
                }
                return _bootCapabilities;
            }
        }

        #endregion
        #region IBootControl
        /// <summary>
        /// Gets the currently configured boot settings
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource, 
            out BootOptionsFlags options,
            out FirmwareVerbosityEnum FWVerbosity)
        {
            // Passes straight through to the realm, which fills all three outputs.
            BootControl.GetCurrentSettings(out bootSource, out options, out FWVerbosity);
        }

        /// <summary>
        /// Uses the realm's three-output call and discards the verbosity.
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource,
            out BootOptionsFlags options)
        {
            FirmwareVerbosityEnum FWVerbosity;
            BootControl.GetCurrentSettings(out bootSource, out options, out FWVerbosity);
        }

        /// <summary>
        /// Reads options and verbosity along with the source only because the realm call supplies
        /// all three together.
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource)
        {
            BootOptionsFlags options;
            FirmwareVerbosityEnum FWVerbosity;
            BootControl.GetCurrentSettings(out bootSource, out options, out FWVerbosity);
        }

        /// <summary>
        /// Uses the realm's two-output overload, which does not return a boot source at all.
        /// </summary>
        public void GetCurrentSettings(out BootOptionsFlags options)
        {
            FirmwareVerbosityEnum FWVerbosity;
            BootControl.GetCurrentSettings(out options, out FWVerbosity);
        }

        /// <summary>
        /// Shares the two-output realm call with the options overload and throws away the options.
        /// </summary>
        public void GetCurrentSettings(out FirmwareVerbosityEnum FWVerbosity)
        {
            BootOptionsFlags options;
            BootControl.GetCurrentSettings(out options, out FWVerbosity);
        }


        /// <summary>
        /// Sets the next boot options and  the boot source. 
        /// </summary>
        public void SetNextBoot(BootSource bootSource,
            BootOptionsFlags options,
            FirmwareVerbosityEnum FWVerbosity)
        {
            // Rejected before any capability lookup, so a null source never triggers a device
            // query.
            if (bootSource == null)
            {
                throw new ManageabilityException("Cannot set next boot with empty boot source");
            }

            // to check boot source for BiosSetup,BiosPause,BiosReflash and SOL
            // no-boot source
            if (((bootSource.Source != BootSourceEnum.IDERCD)
                && (bootSource.Source != BootSourceEnum.IDERFloppy)
                    && (bootSource.Source != BootSourceEnum.NoBootSourceSetting))
                && (((options & BootOptionsFlags.BiosPause) != BootOptionsFlags.NONE)
                    || ((options & BootOptionsFlags.BiosSetup) != BootOptionsFlags.NONE)
                    || ((options & BootOptionsFlags.BiosReflash) != BootOptionsFlags.NONE)
                    || ((options & BootOptionsFlags.UseSOL) != BootOptionsFlags.NONE)))
            {
                // BiosPause, BiosSetup, BiosReflash and UseSOL are allowed only with IDERCD,
                // IDERFloppy or NoBootSourceSetting; for example HardDriveBoot together with
                // BiosSetup lands here.
                throw new ManageabilityException("Cannot use a boot source with bios settings or SOL");
            }

            // Collects every unsupported item, each followed by a comma, so one exception can name
            // all of them instead of stopping at the first.
            StringBuilder notSupportedMessageBuilder = new StringBuilder();
            
            if (!IsSupportedInAMT(bootSource))
            {
                notSupportedMessageBuilder.Append(bootSource.Source.ToString() + ",");
            }

            if (!IsSupportedInAMT(FWVerbosity))
            {
                notSupportedMessageBuilder.Append(FWVerbosity.ToString() + ",");
            }

            // The options check reports the exact unsupported flags through its out parameter, not
            // just a yes or no.
            BootOptionsFlags notSupportedOptions = BootOptionsFlags.NONE;
            if (!IsSupportedInAMT(options, out notSupportedOptions))
            {
                notSupportedMessageBuilder.Append(notSupportedOptions.ToString() + ",");
            }

            if (notSupportedMessageBuilder.Length != 0)
            {
                // Drops the trailing comma; a comma that remains means more than one item was
                // named, which picks the verb below.
                notSupportedMessageBuilder.Remove(notSupportedMessageBuilder.Length - 1, 1);
                if (notSupportedMessageBuilder.ToString().Contains(","))
                {
                    notSupportedMessageBuilder.Append(" are");
                }
                else
                {
                    notSupportedMessageBuilder.Append(" is");
                }
                // With PXEBoot and Verbose both unsupported the text reads "PXEBoot,Verbose are
                // not supported in" followed by the connection host.
                throw new ManageabilityException(notSupportedMessageBuilder.ToString() + " not supported in " + AMTInstance.WsManClient.Connection.Host);
            }

            // Reached only after every check has passed, so a rejected request changes nothing on
            // the device.
            BootControl.ConfigBootSource(bootSource);
            BootControl.SetBootOptions(options, FWVerbosity);

        }

        public void SetNextBoot(BootSource bootSource,
            BootOptionsFlags options)
        {
            // SystemDefault always passes the verbosity check, because that check only rejects
            // Quiet, ScreenBlank and Verbose.
            SetNextBoot(bootSource, options, FirmwareVerbosityEnum.SystemDefault);
        }
        
        public void SetNextBoot(BootOptionsFlags options)
        {
            // A newly constructed BootSource gets past the null check; the source sent to the
            // realm is whatever that constructor sets.
            SetNextBoot(new BootSource(), options, FirmwareVerbosityEnum.SystemDefault);
        }

        public void SetNextBoot(BootSource bootSource)
        {
            // NONE options satisfy the BIOS/SOL source rule for any source, so only the source
            // capability check can reject this call.
            SetNextBoot(bootSource, BootOptionsFlags.NONE, FirmwareVerbosityEnum.SystemDefault);
        }

        /// <summary>
        /// Clears any boot options which may have been previously specified.
        /// </summary>
        public void ClearBootOptions()
        {
            // Goes straight to the realm and leaves the cached capabilities untouched.
            BootControl.ClearBootOptions();  
        }

        /// <summary>
        /// Occurs when the BIOS requires user consent before executing a command involving boot or power operations.
        /// </summary>
        public event EventHandler OnUserConsentRequired;

        #endregion

        #region private methods
        /// <summary>
        /// Raises this object's event again with itself as sender, so subscribers see the outer
        /// object instead of the realm.
        /// </summary>
        private void BootControl_OnUserConsentRequired(object sender, EventArgs e)
        {
            // Copies the delegate first, so a subscriber removed between the null check and the
            // call cannot leave a null to invoke.
            EventHandler handler = OnUserConsentRequired;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// A source fails only when its matching capability is false; sources without a case here,
        /// such as NoBootSourceSetting, always pass.
        /// </summary>
        private bool IsSupportedInAMT(BootSource bootSource)
        {
            if ((bootSource.Source == BootSourceEnum.CdOrDvdBoot) && (BootCapabilities.CdOrDvdBoot == false))
            {
                return false;
            }
            else if ((bootSource.Source == BootSourceEnum.DiagnosticsBoot) && (BootCapabilities.DiagnosticsBoot == false))
            {
                return false;
            }
            else if ((bootSource.Source == BootSourceEnum.HardDriveBoot) && (BootCapabilities.HardDriveBoot == false))
            {
                return false;
            }
            else if ((bootSource.Source == BootSourceEnum.PXEBoot) && (BootCapabilities.PXEBoot == false))
            {
                return false;
            }
            else if (((bootSource.Source == BootSourceEnum.IDERCD)
                || (bootSource.Source == BootSourceEnum.IDERFloppy))
                && (BootCapabilities.IDER == false))
            {
                // IDERCD and IDERFloppy share the single IDER capability.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests each wanted flag against its capability and ORs every failing flag into
        /// notSupportedOptions; flags without a check here are never reported.
        /// </summary>
        private bool IsSupportedInAMT(Intel.Manageability.BootControl.BootOptionsFlags wantedOptions, out Intel.Manageability.BootControl.BootOptionsFlags notSupportedOptions)
        {
            // Starts from NONE so the return value is true exactly when no flag was added.
            notSupportedOptions = BootOptionsFlags.NONE;

            if (BootCapabilities.BiosPause == false)
            {
                if ((wantedOptions & BootOptionsFlags.BiosPause) != BootOptionsFlags.NONE)
                {
                    // For example, wanting BiosPause|LockKeyboard when only BiosPause is
                    // unsupported leaves notSupportedOptions equal to BiosPause and returns false.
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.BiosPause;
                }
            }

            if (BootCapabilities.BiosSetup == false)
            {
                if ((wantedOptions & BootOptionsFlags.BiosSetup) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.BiosSetup;
                }
            }

            if (BootCapabilities.ConfigurationDataReset == false)
            {
                if ((wantedOptions & BootOptionsFlags.ConfigurationDataReset) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.ConfigurationDataReset;
                }
            }

            if (BootCapabilities.ForceProgressEvents == false)
            {
                if ((wantedOptions & BootOptionsFlags.ForceProgressEvents) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.ForceProgressEvents;
                }
            }

            if (BootCapabilities.LockKeyboard == false)
            {
                if ((wantedOptions & BootOptionsFlags.LockKeyboard) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.LockKeyboard;
                }
            }
            if (BootCapabilities.LockPowerButton == false)
            {
                if ((wantedOptions & BootOptionsFlags.LockPowerButton) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.LockPowerButton;
                }
            }
            if (BootCapabilities.LockResetButton == false)
            {
                if ((wantedOptions & BootOptionsFlags.LockResetButton) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.LockResetButton;
                }
            }

            if (BootCapabilities.LockSleepButton == false)
            {
                if ((wantedOptions & BootOptionsFlags.LockSleepButton) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.LockSleepButton;
                }
            }

            if (BootCapabilities.BiosReflash == false)
            {
                if ((wantedOptions & BootOptionsFlags.BiosReflash) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.BiosReflash;
                }
            }

            if (BootCapabilities.UserPasswordBypass == false)
            {
                if ((wantedOptions & BootOptionsFlags.UserPasswordBypass) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.UserPasswordBypass;
                }
            }

            if (BootCapabilities.SafeMode == false)
            {
                // The SafeMode capability guards the UseSafeMode flag; the names differ between
                // capability and flag.
                if ((wantedOptions & BootOptionsFlags.UseSafeMode) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.UseSafeMode;
                }
            }
            if (BootCapabilities.SOL == false)
            {
                // The SOL capability guards the UseSOL flag, the same flag the source rule in
                // SetNextBoot restricts.
                if ((wantedOptions & BootOptionsFlags.UseSOL) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.UseSOL;
                }
            }
            if (BootCapabilities.LockSleepButton == false)
            {
                if ((wantedOptions & BootOptionsFlags.LockSleepButton) != BootOptionsFlags.NONE)
                {
                    notSupportedOptions = notSupportedOptions | BootOptionsFlags.LockSleepButton;
                }
            }

            // Now return the boolean value
            return (notSupportedOptions == Intel.Manageability.BootControl.BootOptionsFlags.NONE);
        }

        /// <summary>
        /// Fails only for Quiet, ScreenBlank or Verbose when its capability is false; any other
        /// verbosity value, SystemDefault included, is accepted.
        /// </summary>
        private bool IsSupportedInAMT(FirmwareVerbosityEnum FWVerbosity)
        {
            if (BootCapabilities.FirmwareVerbosityQuiet == false)
            {
                if (FWVerbosity == FirmwareVerbosityEnum.Quiet)
                    return false;
            }
            if (BootCapabilities.FirmwareVerbosityScreenBlank == false)
            {
                if (FWVerbosity == FirmwareVerbosityEnum.ScreenBlank)
                    return false;
            }
            if (BootCapabilities.FirmwareVerbosityVerbose == false)
            {
                if (FWVerbosity == FirmwareVerbosityEnum.Verbose)
                    return false;
            }
            return true;
        }
        #endregion
    }

}
