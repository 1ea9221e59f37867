using System;
using HLAPI.General;
using Intel.Manageability.InternalSPI.Realms;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Exceptions;
using Intel.Manageability.CimFrameworkSPIImpl;
using HLAPI.Implementation;
using Intel.Manageability.BootControl;
using Intel.Manageability.Impl;
using RemoteControlInterface;

namespace Intel.Manageability.EOI
{
    /// <summary>
    ///  This class provides a low-level implementation of boot control on top of ISVSI 6.0 interfaces
    ///  It is mostly a stripped down copy of CIM-based BootControls in order to use remote boot control
    ///  ISVSI 6.0 interface.
    /// </summary>
    internal class EOIBootControlImpl : IBootControlRealm
    {
        /// <summary>
        /// Enumerates the Iana numbers.
        /// </summary>
        private enum IanaNumbers :int
        {
            /// <summary>
            /// Specifies Intel Iana number.
            /// </summary>
            IntelIanaNumber = 343,
            /// <summary>
            /// Specifies ASF Iana number.
            /// </summary>
            ASFIanaNumber = 4542,
        }

        /// <summary>
        /// Enumerates the OEM parameters.
        /// </summary>
        private enum OEMParameters :int
        {
            /// <summary>
            /// Specifies undefined OEM parameter.
            /// </summary>
            UndefinedOEMParameter = 0,
            /// <summary>
            /// Specifies use SOL.
            /// </summary>
            UseSol = 0x1,
        }

        /// <summary>
        /// Enumerates the OEM defined capabilities.
        /// </summary>
        private enum OemDefinedCapabilitiesSupported :int
        {
            /// <summary>
            /// Specifies support for IDER.
            /// </summary>
            SuppIDER = 0x1,
            /// <summary>
            /// Specifies support for SOL.
            /// </summary>
            SuppSOL = 0x2,
            /// <summary>
            /// Specifies support for bios reflash.
            /// </summary>
            SuppBiosReflash = 0x4,
            /// <summary>
            /// Specifies support for bios setup.
            /// </summary>
            SuppBiosSetup = 0x8,
            /// <summary>
            /// Specifies support for bios pause.
            /// </summary>
            SuppBiosPause = 0x10,
        }

        /// <summary>
        /// Enumerates the remote control commands.
        /// </summary>
        private enum RemoteControlCommand :int
        {
            /// <summary>
            /// Specifies reset.
            /// </summary>
            Reset = 0x10,
            /// <summary>
            /// Specifies power up.
            /// </summary>
            PowerUp = 0x11,
            /// <summary>
            /// Specifies power down.
            /// </summary>
            PowerDown = 0x12,
            /// <summary>
            /// Specifies power cycle reset.
            /// </summary>
            PowerCycleReset = 0x13,
            /// <summary>
            /// Specifies set boot options.
            /// </summary>
            SetBootOptions = 0x21,
        }

        /// <summary>
        /// Enumerates the special commands.
        /// </summary>
        private enum SpecialCommand :int
        {
            /// <summary>
            /// Specifies NOP.
            /// </summary>
            NOP = 0,
            /// <summary>
            /// Specifies forces pxe boot.
            /// </summary>
            ForcePxeBoot = 1,
            /// <summary>
            /// Specifies force hard drive boot.
            /// </summary>
            ForceHardDriveBoot = 2,
            /// <summary>
            /// Specifies force safe mode boot.
            /// </summary>
            ForceHardDriveSafeModeBoot = 3,
            /// <summary>
            /// Specifies force diagnostics boot.
            /// </summary>
            ForceDiagnosticsBoot = 4,
            /// <summary>
            /// Specifies force cdordvd boot.
            /// </summary>
            ForceCdOrDvdBoot = 5,
            /// <summary>
            /// Specifies Intel oem command.
            /// </summary>
            IntelOemCommand = 0xc1,
        }

        /// <summary>
        /// Enumerates the special command parameters.
        /// </summary>
        private enum SpecialCommandParameters :int
        {
            /// <summary>
            /// Specifies undefined special command parameter.
            /// </summary>
            UndefinedSpecialCommandParameter = 0,
            /// <summary>
            /// Specifies use ider floppy.
            /// </summary>
            UseIderFloppy = 0x1,
            /// <summary>
            /// Specifies reflash bios.
            /// </summary>
            ReflashBios = 0x4,
            /// <summary>
            /// Specifies bios setup.
            /// </summary>
            BiosSetup = 0x8,
            /// <summary>
            /// Specifies bios pause.
            /// </summary>
            BiosPause = 0x10,
            /// <summary>
            /// Specifies use ider cd.
            /// </summary>
            UseIderCD = 0x101
        }

        /// <summary>
        /// Enumerates the special commands supported.
        /// </summary>
        private enum SpecialCommandSupported :int
        {
            /// <summary>
            /// Specifies support for force pxe boot.
            /// </summary>
            SuppForcePXEBoot = 0x100,
            /// <summary>
            /// Specifies support for force hard drive boot.
            /// </summary>
            SuppForceHardDriveBoot = 0x200,
            /// <summary>
            /// Specifies support for force hard drive safe mode boot.
            /// </summary>
            SuppForceHardDriveSafeModeBoot = 0x400,
            /// <summary>
            /// Specifies support for force diagnostic boot.
            /// </summary>
            SuppForceDiagnosticBoot = 0x800,
            /// <summary>
            /// Specifies support for force cdordvd boot.
            /// </summary>
            SuppForceCDorDVDBoot = 0x1000,
        }

        /// <summary>
        /// Enumerates the system capabilities supported.
        /// </summary>
        private enum SystemCapabilitiesSupported :int
        {
            /// <summary>
            /// Specifies support for power cycle reset.
            /// </summary>
            SuppPowerCycleReset = 0x1,
            /// <summary>
            /// Specifies support for power down.
            /// </summary>
            SuppPowerDown = 0x2,
            /// <summary>
            /// Specifies support for power up.
            /// </summary>
            SuppPowerUp = 0x4,
            /// <summary>
            /// Specifies support for reset.
            /// </summary>
            SuppReset = 0x8,
        }

        /// <summary>
        /// Enumerates the system firmware capabilities supported.
        /// </summary>
        private enum SystemFirmwareCapabilitiesSupported :int
        {
            /// <summary>
            /// Specifies support for verbosity screen blank.
            /// </summary>
            SuppVerbosityScreenBlank = 0x1,
            /// <summary>
            /// Specifies support for power button lock.
            /// </summary>
            SuppPowerButtonLock = 0x2,
            /// <summary>
            /// Specifies support for reset button lock.
            /// </summary>
            SuppResetButtonLock = 0x4,
            /// <summary>
            /// Specifies support for keyboard lock.
            /// </summary>
            SuppKeyboardLock = 0x20,
            /// <summary>
            /// Specifies support for sleep button lock.
            /// </summary>
            SuppSleepButtonLock = 0x40,
            /// <summary>
            /// Specifies support for user password bypass.
            /// </summary>
            SuppUserPasswordBypass = 0x800,
            /// <summary>
            /// Specifies support for forced progress events.
            /// </summary>
            SuppForcedProgressEvents = 0x1000,
            /// <summary>
            /// Specifies support for verbosity verbose.
            /// </summary>
            SuppVerbosityVerbose = 0x2000,
            /// <summary>
            /// Specifies support for verbosity quiet.
            /// </summary>
            SuppVerbosityQuiet = 0x4000,
            /// <summary>
            /// Specifies support for configuration data reset.
            /// </summary>
            SuppConfigurationDataReset = 0x8000,
        }

        /// <summary>
        /// Enumerates the boot options.
        /// </summary>
        private enum BootOptions :int
        {
            /// <summary>
            /// Specifies lock power button.
            /// </summary>
            LockPowerButton = 0x2,
            /// <summary>
            /// Specifies lock reset button.
            /// </summary>
            LockResetButton = 0x4,
            /// <summary>
            /// Specifies lock keyboard.
            /// </summary>
            LockKeyboard = 0x20,
            /// <summary>
            /// Specifies lock sleep button.
            /// </summary>
            LockSleepButton = 0x40,
            /// <summary>
            /// Specifies user password bypass.
            /// </summary>
            UserPasswordBypass = 0x800,
            /// <summary>
            /// Specifies force progress events.
            /// </summary>
            ForceProgressEvents = 0x1000,
            /// <summary>
            /// Specifies firmware verbosity system default.
            /// </summary>
            FirmwareVerbositySystemDefault = 0x0,
            /// <summary>
            /// Specifies firmware verbosity quiet.
            /// </summary>
            FirmwareVerbosityQuiet = 0x2000,
            /// <summary>
            /// Specifies firmware verbosity verbose.
            /// </summary>
            FirmwareVerbosityVerbose = 0x4000,
            /// <summary>
            /// Specifies firmware verbosity screen.
            /// </summary>
            FirmwareVerbosityScreen = 0x6000,
            /// <summary>
            /// Specifies configuration data reset.
            /// </summary>
            ConfigurationDataReset = 0x8000,
        }

        private RemoteControlService remoteControlService;
        private IAMTInstance amt;

        private UInt16 oemParam;
        private UInt16 bootOptions;
        private Byte specialCommand;
        private UInt16 specialCommandParameters;

        public EOIBootControlImpl(Impl.AMTInstanceManager context)
        {
            this.amt = context;
            remoteControlService = new RemoteControlService();
            SOAPConnection.SOAPServiceInit(this.remoteControlService, context.ConnectionInfoEX);
        }


        #region IBootControl protocol implementation

        private event EventHandler userConsentRequired;
        public event EventHandler OnUserConsentRequired
        {
            add { lock (this) { userConsentRequired += value; } }
            remove { lock (this) { userConsentRequired -= value; } }
        }

        #endregion

        #region IBootControl protocol implementation

        public void SetBootOptions(BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity)
        {
            bool idercommand = false;
            if ((BootOptionsFlags.BiosPause & options) != BootOptionsFlags.NONE)
            {
                specialCommandParameters |= (UInt16)SpecialCommandParameters.BiosPause;
                idercommand = true;
            }
            if ((BootOptionsFlags.BiosSetup & options) != BootOptionsFlags.NONE)
            {
                specialCommandParameters |= (UInt16)SpecialCommandParameters.BiosSetup;
                idercommand = true;
            }
            if ((BootOptionsFlags.BiosReflash & options) != BootOptionsFlags.NONE)
            {
                specialCommandParameters |= (UInt16)SpecialCommandParameters.ReflashBios;
                idercommand = true;
            }
            if ((BootOptionsFlags.ForceProgressEvents & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.ForceProgressEvents;
            }
            if ((BootOptionsFlags.LockKeyboard & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.LockKeyboard;
            }
            if ((BootOptionsFlags.LockPowerButton & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.LockPowerButton;
            }
            if ((BootOptionsFlags.LockResetButton & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.LockResetButton;
            }
            if ((BootOptionsFlags.LockSleepButton & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.LockSleepButton;
            }
            if ((BootOptionsFlags.UserPasswordBypass & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.UserPasswordBypass;
            }
            if ((BootOptionsFlags.ConfigurationDataReset & options) != BootOptionsFlags.NONE)
            {
                bootOptions |= (UInt16)BootOptions.ConfigurationDataReset;
            }
            if ((BootOptionsFlags.UseSafeMode & options) != BootOptionsFlags.NONE)
            {
                if (specialCommand == (Byte)SpecialCommand.NOP || specialCommand == (Byte)SpecialCommand.ForceHardDriveBoot)
                    specialCommand = (Byte)SpecialCommand.ForceHardDriveSafeModeBoot;
            }
            if ((BootOptionsFlags.UseSOL & options) != BootOptionsFlags.NONE)
            {
                oemParam = (UInt16)OEMParameters.UseSol;
                idercommand = true;
            }

            if (FWVerbosity != FirmwareVerbosityEnum.NONE)
            {
                if (FWVerbosity == FirmwareVerbosityEnum.Quiet) bootOptions |= (UInt16)BootOptions.FirmwareVerbosityQuiet; 
                else if(FWVerbosity == FirmwareVerbosityEnum.ScreenBlank) bootOptions |= (UInt16)BootOptions.FirmwareVerbosityScreen; 
                else if (FWVerbosity == FirmwareVerbosityEnum.SystemDefault) bootOptions |= (UInt16)BootOptions.FirmwareVerbositySystemDefault; 
                else if (FWVerbosity == FirmwareVerbosityEnum.Verbose) bootOptions |= (UInt16)BootOptions.FirmwareVerbosityVerbose;
            }
            if (idercommand)
            {
                specialCommand = (Byte)SpecialCommand.IntelOemCommand;
            }

            (this.amt.BootControl as BootControlImpl).bootOptions = this.bootOptions;
            (this.amt.BootControl as BootControlImpl).oemParam = this.oemParam;
            (this.amt.BootControl as BootControlImpl).specialCommand = this.specialCommand;
            (this.amt.BootControl as BootControlImpl).specialCommandParameters = specialCommandParameters;
        }

        public void ConfigBootSource(BootSource bootSource)
        {
            ClearBootOptions();
            bool idercommand = false;

            if (BootSourceEnum.HardDriveBoot == bootSource.Source)
            {
                specialCommand = (Byte)SpecialCommand.ForceHardDriveBoot;
                specialCommandParameters = bootSource.Index;
            }
            else if (BootSourceEnum.CdOrDvdBoot == bootSource.Source)
            {
                specialCommand = (Byte)SpecialCommand.ForceCdOrDvdBoot;
                specialCommandParameters = bootSource.Index;
            }
            else if (BootSourceEnum.DiagnosticsBoot == bootSource.Source)
            {
                specialCommand = (Byte)SpecialCommand.ForceDiagnosticsBoot;

            }
            else if (BootSourceEnum.PXEBoot == bootSource.Source)
            {
                specialCommand = (Byte)SpecialCommand.ForcePxeBoot;
            }
            // skipping local. It cannot work on SOL.
            else if (BootSourceEnum.IDERFloppy == bootSource.Source)
            {
                specialCommandParameters = (UInt16)SpecialCommandParameters.UseIderFloppy;
                idercommand = true;
            }
            else if (BootSourceEnum.IDERCD == bootSource.Source)
            {
                specialCommandParameters = (UInt16)SpecialCommandParameters.UseIderCD;
                idercommand = true;
            }
            else if (BootSourceEnum.NONE != bootSource.Source)
            {
                throw new ManageabilityFeatureNotSupportedException(bootSource.ToString());
            }
            if (idercommand)
            {
                specialCommand = (Byte)SpecialCommand.IntelOemCommand;
            }
        }

        #endregion 

        #region IBootControl protocol implementation

        public BootCapabilities GetBootCapabilities()
        {
            BootCapabilities result = new BootCapabilities();

            UInt32 systemCapabilitiesSupported;
            UInt32 oemDefinedCapabilitiesSupported;
            UInt16 specialCommandSupported;
            Byte numSpecialCommandPasses;
            UInt32 systemFirmwareCapabilitiesSupported;
            uint returnValue;

            try
            {
                returnValue = remoteControlService.GetRemoteControlCapabilities(out systemCapabilitiesSupported, out oemDefinedCapabilitiesSupported, out specialCommandSupported, out numSpecialCommandPasses, out systemFirmwareCapabilitiesSupported);
                if (returnValue != 0)
                {
                    throw new ManageabilityException("Failed to get the remote control capabilities");
                }
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to get the remote control capabilities", ex);
            }
            if ((oemDefinedCapabilitiesSupported & (UInt16)OemDefinedCapabilitiesSupported.SuppIDER) != 0) result.IDER = true;
            if ((oemDefinedCapabilitiesSupported & (UInt16)OemDefinedCapabilitiesSupported.SuppSOL) != 0) result.SOL = true;
            if ((oemDefinedCapabilitiesSupported & (UInt16)OemDefinedCapabilitiesSupported.SuppBiosReflash) != 0) result.BiosReflash = true;
            if ((oemDefinedCapabilitiesSupported & (UInt16)OemDefinedCapabilitiesSupported.SuppBiosSetup) != 0) result.BiosSetup = true;
            if ((oemDefinedCapabilitiesSupported & (UInt16)OemDefinedCapabilitiesSupported.SuppBiosPause) != 0) result.BiosPause = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppVerbosityScreenBlank) != 0) result.FirmwareVerbosityScreenBlank = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppPowerButtonLock) != 0) result.LockPowerButton = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppResetButtonLock) != 0) result.LockResetButton = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppKeyboardLock) != 0) result.LockKeyboard = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppSleepButtonLock) != 0) result.LockSleepButton = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppUserPasswordBypass) != 0) result.UserPasswordBypass = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppForcedProgressEvents) != 0) result.ForceProgressEvents = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppVerbosityVerbose) != 0) result.FirmwareVerbosityVerbose = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppVerbosityQuiet) != 0) result.FirmwareVerbosityQuiet = true;
            if ((systemFirmwareCapabilitiesSupported & (UInt16)SystemFirmwareCapabilitiesSupported.SuppConfigurationDataReset) != 0) result.ConfigurationDataReset = true;
            if ((specialCommandSupported & (UInt16)SpecialCommandSupported.SuppForceCDorDVDBoot) != 0) result.CdOrDvdBoot = true;
            if ((specialCommandSupported & (UInt16)SpecialCommandSupported.SuppForceDiagnosticBoot) != 0) result.DiagnosticsBoot = true;
            if ((specialCommandSupported & (UInt16)SpecialCommandSupported.SuppForceHardDriveBoot) != 0) result.HardDriveBoot = true;
            if ((specialCommandSupported & (UInt16)SpecialCommandSupported.SuppForceHardDriveSafeModeBoot) != 0) result.SafeMode = true;
            if ((specialCommandSupported & (UInt16)SpecialCommandSupported.SuppForcePXEBoot) != 0) result.PXEBoot = true;

            return result;
        }

        public void GetCurrentSettings(out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity)
        {
            BootSource bootSource = new BootSource();
            GetCurrentSettings(out bootSource, out options, out FWVerbosity);
        }
        public void GetCurrentSettings(out BootSource bootSource, out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity)
        {
            options = BootOptionsFlags.NONE;

            if (specialCommand != (byte)SpecialCommand.IntelOemCommand)
            {
                if (specialCommand == (byte)SpecialCommand.ForceHardDriveBoot)
                {
                    bootSource = new BootSource(BootSourceEnum.HardDriveBoot, specialCommandParameters);
                }
                else if ((specialCommand & (byte)SpecialCommand.ForceCdOrDvdBoot) == (byte)SpecialCommand.ForceCdOrDvdBoot)
                {
                    bootSource = new BootSource(BootSourceEnum.CdOrDvdBoot, specialCommandParameters);
                }
                else if ((specialCommand & (byte)SpecialCommand.ForceDiagnosticsBoot) == (byte)SpecialCommand.ForceDiagnosticsBoot)
                {
                    bootSource = new BootSource(BootSourceEnum.DiagnosticsBoot);
                }
                else if (specialCommand == (byte)SpecialCommand.ForcePxeBoot)
                {
                    bootSource = new BootSource(BootSourceEnum.PXEBoot);
                }
                else if ((specialCommand & (byte)SpecialCommand.ForceHardDriveSafeModeBoot) == (byte)SpecialCommand.ForceHardDriveSafeModeBoot)
                {
                    bootSource = new BootSource();
                    options = options | BootOptionsFlags.UseSafeMode;
                }
                else
                {
                    bootSource = new BootSource();
                }
            }
            else if ((specialCommandParameters & (UInt16)SpecialCommandParameters.UseIderCD) == (UInt16)SpecialCommandParameters.UseIderCD)
            {
                bootSource = new BootSource(BootSourceEnum.IDERCD);
            }
            else if ((specialCommandParameters & (byte)SpecialCommandParameters.UseIderFloppy) == (byte)SpecialCommandParameters.UseIderFloppy)
            {
                bootSource = new BootSource(BootSourceEnum.IDERFloppy);
            }
            else
            {
                bootSource = new BootSource();
            }

            if (specialCommand == (byte)SpecialCommand.IntelOemCommand)
            {
                if ((specialCommandParameters & (UInt16)SpecialCommandParameters.ReflashBios) > 0)
                    options = options | BootOptionsFlags.BiosReflash;
                if ((specialCommandParameters & (UInt16)SpecialCommandParameters.BiosSetup) > 0)
                    options = options | BootOptionsFlags.BiosSetup;
                if ((specialCommandParameters & (UInt16)SpecialCommandParameters.BiosPause) > 0)
                    options = options | BootOptionsFlags.BiosPause;
            }

            if ((bootOptions & (UInt16)BootOptions.LockPowerButton) > 0)
                options = options | BootOptionsFlags.LockPowerButton;
            if ((bootOptions & (UInt16)BootOptions.LockResetButton) > 0)
                options = options | BootOptionsFlags.LockResetButton;
            if ((bootOptions & (UInt16)BootOptions.LockKeyboard) > 0)
                options = options | BootOptionsFlags.LockKeyboard;
            if ((bootOptions & (UInt16)BootOptions.LockSleepButton) > 0)
                options = options | BootOptionsFlags.LockSleepButton;
            if ((bootOptions & (UInt16)BootOptions.UserPasswordBypass) > 0)
                options = options | BootOptionsFlags.UserPasswordBypass;
            if ((bootOptions & (UInt16)BootOptions.ForceProgressEvents) > 0)
                options = options | BootOptionsFlags.ForceProgressEvents;
            if ((bootOptions & (UInt16)BootOptions.ConfigurationDataReset) > 0)
                options = options | BootOptionsFlags.ConfigurationDataReset;
            if ((oemParam & (UInt16)OEMParameters.UseSol) > 0)
                options = options | BootOptionsFlags.UseSOL;

            if ((bootOptions & (UInt16)BootOptions.FirmwareVerbosityScreen) == (UInt16)BootOptions.FirmwareVerbosityQuiet)
            {
                FWVerbosity = FirmwareVerbosityEnum.Quiet;
                return;
            }
            if ((bootOptions & (UInt16)BootOptions.FirmwareVerbosityScreen) == (UInt16)BootOptions.FirmwareVerbosityScreen)
            {
                FWVerbosity = FirmwareVerbosityEnum.ScreenBlank;
                return;
            }
            if ((bootOptions & (UInt16)BootOptions.FirmwareVerbosityScreen) == (UInt16)BootOptions.FirmwareVerbosityVerbose)
            {
                FWVerbosity = FirmwareVerbosityEnum.Verbose;
                return;
            }
            
            FWVerbosity = FirmwareVerbosityEnum.SystemDefault;
            
        }
        #endregion

        public void ClearBootOptions()
        {
            oemParam = 0;
            specialCommand = 0;
            specialCommandParameters = 0;
            bootOptions = 0;
        }
    }
}
