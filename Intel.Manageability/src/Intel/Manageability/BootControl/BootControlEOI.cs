using System;
using Intel.Manageability.Impl;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// Keeps the next-boot request as four raw fields (boot options, OEM parameter, special command
    /// and its parameters) and maps them to and from the public BootSource, BootOptionsFlags and
    /// FirmwareVerbosityEnum types. Only GetBootCapabilities talks to the machine; the other
    /// methods change or read the local fields.
    /// </summary>
    internal class BootControlEOI : IBootControlInternal,IDisposable
    {
        /// <summary>
        /// An array of boot options that are used as input into the set boot options EOI command
        /// </summary>
        private enum BootOptions
        {
            /// <summary>
            /// Locks power button status, whether pressed or not pressed.
            /// </summary>
            LockPowerButton = 2,

            /// <summary>
            /// Locks reset button status, whether pressed or not pressed.
            /// </summary>
            LockResetButton = 4,

            /// <summary>
            /// Locks keyboard status.
            /// </summary>
            LockKeyboard = 32,

            /// <summary>
            /// Locks the sleep or standby button status.
            /// </summary>
            LockSleepButton = 64,

            /// <summary>
            /// Meaning: Supported 8 -  When A user is attempting to gain control of a platform using a keyboard controlled by the management controller and 
            /// is asked to enter their system password, the user may have the opportunity to type control Q to bypass typing 
            /// in the password. This tactic is strongly discouraged for security reasons and may not work on all platforms. 
            /// When this bit is clear, the system ignores the control Q signal to bypass a password. This capability may not 
            /// be supported on all platforms. How this is achieved is implementation and parameter specific.
            /// </summary>
            UserPasswordBypass = 2048,

            /// <summary>
            /// Meaning:Supported 8 - If a user wants to know how far into the boot process the system has advanced, 
            /// set this bit. If this bit isn’t set, the system may not, or rarely, send out a menu 
            /// while it is (for example, when doing BIOS verification) making it appear as though the system 
            /// may have crashed when it has not. With this bit set, the BIOS could react to this request and 
            /// generate a boot-event where the user may query a response to obtain the last BIOS boot state.
            /// </summary>
            ForceProgressEvents = 4096,

            /// <summary>
            /// Meaning: Supported 1 - Setting firmware to system default.
            /// </summary>
            FirmwareVerbositySystemDefault = 0,

            /// <summary>
            /// Meaning: Supported 8 - Refer to System Firmware Capabilities Supported to determine whether this Firmware option is supported. With firmware verbosity set to 2, the system does not provide any BIOS events/information and, as such, the users cannot input any information through the keyboard through BIOS. Firmware verbosity settings in the boot options field are alternative to the OEM parameter LSB 0.0 ForceVerbosity. Setting both firmware verbosity field and ForceVerbosity is not allowed if one is zero and one is one. Only if both are set to 1 consistency is required and ForceVerbosity prevails. If both force verbosity and firmware verbosity are set to 1 and if the settings are consistent, then the firmware verbosity setting is used.
            /// </summary>
            FirmwareVerbosityQuiet = 8192,
            /// <summary>
            /// Meaning - Refer to System Firmware Capabilities Supported to determine whether this Firmware option is supported. Sets the firmware verbosity to verbose. Firmware verbosity settings in the boot options field are alternative to the OEM parameter LSB 0.0 ForceVerbosity.
            /// </summary>
            FirmwareVerbosityVerbose = 16384,
            /// <summary>
            /// Meaning: Supported 1 -Refer to System Firmware Capabilities Supported to determine whether this Firmware option is supported. This option may not be supported on all platforms. As a result of this option, the screen must be dark during boot. Firmware verbosity settings in the boot options field are an alternative to the OEM parameter LSB0.0 ForceVerbosity. Setting both firmware verbosity field and ForceVerbosity is not allowed if one is zero and one is one. Only if both are set to 1 is consistency required and ForceVerbosity prevails. If both force verbosity and firmware verbosity are set to 1 and if the settings are consistent, the firmware verbosity setting is used.
            /// </summary>
            FirmwareVerbosityScreen = 24576,

            /// <summary>
            /// Meaning: Supported 8 - If the system supports the ability to clear configuration data and the bit is set to one, 
            /// and the configuration data reset bit is also set in the boot options and the specified configuration data area is persistent. 
            /// On next boot the flashable (goes to MGM flash) configuration data area is reset to the factory defaults. This action 
            /// affects only the system firmware and does not affect the remote control support feature configuration, these 
            /// features are fully configured by the applications that take advantages of these features.
            /// </summary>
            ConfigurationDataReset = 32768
        }
        /// <summary>
        /// An array of special commands for remote control support when hardware support is present.  These parameters are 
        /// paired with variable length OEM parameters data when supported.  Use of these parameters is coupled with use of 
        /// the variable length OEM parameters data.  Application must make sure the system supports these before 
        /// being used.   When the Remote Control capabilities command defines what the system supports.
        /// If undetermined how pairing should occur or if the system supports this capability, then the corresponding OEM parameters
        /// and data fields will be individually set to zero giving system firmware the parameters it need to set default behavior.
        /// When the system firmware sees all OEM parameters listed here that  are going to be used with this parameter, the system firmware will 
        /// reconized the presence of the OEM parameters support.  The OEM parameters data is not used for other functionality 
        /// outside this feature.
        /// </summary>
        private enum OEMParameters
        {
            /// <summary>
            /// Defines the OEM parameter undefined
            /// </summary>
            UndefinedOEMParameter = 0,

            /// <summary>
            /// Defines the OEM parameter use serial over Lan
            /// </summary>
            UseSol = 1,
        }
        /// <summary>
        /// An array of special commands for remote control support.  These commands may be ignored by system firmware that
        /// does not support the new EOI remote control features.
        /// </summary>
        private enum SpecialCommand
        {
            /// <summary>
            /// Defines the special boot command is NOP
            /// </summary>
            NOP = 0,

            /// <summary>
            /// Defines the special boot command is forced to onetime , use PXE as Boot Source
            /// </summary>
            ForcePxeBoot = 1,

            /// <summary>
            /// Defines the special boot command is forced to Onetime, use the hard drive.
            /// </summary>
            ForceHardDriveBoot = 2,

            /// <summary>
            /// Defines special boot command is forced to Onetime, use hard drive in safe mode.This behavior can vary by vendor
            /// </summary>
            ForceHardDriveSafeModeBoot = 3,

            /// <summary>
            /// Defines Special boot command is forced to Onetime, use diagnostics partition. This behavior can vary by vendor
            /// </summary>
            ForceDiagnosticsBoot = 4,

            /// <summary>
            /// Defines Special boot command is forced to Onetime use the CD or DVD. For this command the system configuration 
            /// must be set up for the remote control function.
            /// Note: This command MUST take up to 15 seconds to change the boot order. The number of seconds may vary based on
            /// the system design. It is likely that this time is generally left alone as it is the nature of the hardware. Depending
            /// on the system design, it may not be safe to change the boot order multiple times inside of this amount of time. The 
            /// recommended time interval that should elapse between these calls is 30 seconds to be safe.
            /// </summary>
            ForceCdOrDvdBoot = 5,

            /// <summary>
            /// Defines the OEM special command, used together with the special command parameters.
            /// </summary>
            IntelOemCommand = 0xC1
        }

        /// <summary>
        /// An array of special commands when supported.  These wait until the system supports these capabilities before use.
        /// </summary>
        private enum SpecialCommandParameters
        {
            /// <summary>
            /// Defines the special command parameter is undefined or not available
            /// </summary>
            UndefinedSpecialCommandParameter = 0,

            /// <summary>
            /// Defines the special command parameter use Ider floppy.Boot order on non-volatile storage is overwritten 
            /// if the non-volatile storage configuration data has been previously set. Boot order on non-volatile 
            /// storage can be subsequently rewritten by BIOS if the non-volatile .storage configuration data has been previously set.
            /// </summary>
            UseIderFloppy = 1,

            /// <summary>
            /// Defines the Special command parameter is reflash BIOS. If not set, BIOS reflash is not forced. If set, BIOS 
            /// reflash is forced. BIOS reflash on the system may be prevented if the platform, through another implementation,
            /// does not allow a reflash of the BIOS.
            /// </summary>
            ReflashBios = 4,

            /// <summary>
            /// Defines the special command parameter as Bios setup. If set, then the system firmware enters F2 BIOS setup
            /// on next system boot.
            /// </summary>
            BiosSetup = 8,

            /// <summary>
            /// Defines the special command parameter as pause.
            /// </summary>
            BiosPause = 0x10,

            /// <summary>
            /// Defines the special command parameter as use Ider CD
            /// </summary>
            UseIderCD = 0x101
        }

        /// <summary>
        /// An enumeration of the boot capabilities supported on the system
        /// </summary>
        private enum SpecialCommandSupported
        {
            /// <summary>
            /// Defines indicates Special boot command is supported in first boot
            /// </summary>
            SuppForcePXEBoot = 0x100,

            /// <summary>
            /// Defines indicates Set Force Hard Drive Load.
            /// </summary>
            SuppForceHardDriveBoot = 0x200,

            /// <summary>
            /// Defines indicates set special command to force hard drive in safe mode on a onetime boot basis.
            /// </summary>
            SuppForceHardDriveSafeModeBoot = 0x400,

            /// <summary>
            /// Defines indicates set special command supports Force diagnostic boot on a onetime boot basis.
            /// </summary>
            SuppForceDiagnosticBoot = 0x800,

            /// <summary>
            /// Defines indicates set special command supports Force CD or DVD as the Boot Media type onetime boot  basis..
            /// </summary>
            SuppForceCDorDVDBoot = 0x1000
        }

        /// <summary>
        /// An enumeration of the options used as input into 
        /// the set boot options EOI command
        /// </summary>
        private enum SystemFirmwareCapabilitiesSupported
        {
            /// <summary>
            /// Defines if the firmware supports firmware verbosity with screen blank. Later, the entering of user password  
            /// might not be possible. The ability to clear the screen might not be supported on all platforms.
            /// </summary>
            SuppVerbosityScreenBlank = 1,

            /// <summary>
            /// Defines if the firmware supports power button lock option.
            /// </summary>
            SuppPowerButtonLock = 2,

            /// <summary>
            /// Defines if the firmware supports reset button lock option.
            /// </summary>
            SuppResetButtonLock = 4,

            /// <summary>
            /// Defines if the firmware supports keyboard lock support option.
            /// </summary>
            SuppKeyboardLock = 32,

            /// <summary>
            /// Defines if the firmware supports sleep button lock option.
            /// </summary>
            SuppSleepButtonLock = 64,

            /// <summary>
            /// Defines if the firmware supports user password bypass option.
            /// </summary>
            SuppUserPasswordBypass = 2048,

            /// <summary>
            /// Defines if the firmware supports the force progress event option
            /// </summary>
            SuppForcedProgressEvents = 4096,

            /// <summary>
            /// Defines if the firmware supports the firmware verbosity for all messages until verbosity is changed.
            /// for example, if the host BIOS supports this mode, BIOS is the following
            /// 1. All the all relevant messages from BIOS are generated through SOL and are logged into audit log.
            /// 2. Any screen activity local or remotely (via SOL) are allowed and logged in audit log
            /// 3. A local user inside the firewall can enter passwords if the host supports passwords.
            /// </summary>
            SuppVerbosityVerbose = 8192,

            /// <summary>
            /// Defines if the firmware supports the firmware verbosity with minimal messages sent to SOL during boot. For example,
            /// if the host BIOS supports this mode, BIOS will be expected to behave as follows
            /// 1. All relevant messages from BIOS are generated through SOL and are logged into audit log.
            /// 2. Screen activity local or remotely (via SOL) are allowed and logged in audit log.
            /// 3. A local user inside the firewall can enter passwords if the host supports passwords.
            /// </summary>
            SuppVerbosityQuiet = 16384,

            /// <summary>
            /// Defines if the firmware supports configuration data reset.
            /// The system may support the remote control function to set the configuration data area to the
            /// BIOS defaults, and then reset the system, causing the BIOS to reboot with the default configuration when 
            /// the BIOS reset configuration data boot option bit is set accompanied by a special command on the same command
            /// (subject to the platform specific capabilities). The bit must not be set with a special command to set the 
            /// remote control parameters.
            /// If the system supports the ability to clear configuration data and the bit is set to 1, and the configuration data 
            /// reset bit is also set in the boot options, and the specified configuration data area is persistent, then 
            /// on next reboot the flashable configuration data area is reset to the factory defaults.
            /// Goes to MGM flash. 
            /// This action affects only the system firmware and does not affect the remote control support feature 
            /// configuration, which is fully configured by the applications taking advantage of those features.
            /// </summary>
            SuppConfigurationDataReset = 32768
        }

        /// <summary>
        /// Specifies the OEM defined capabilities supported
        /// </summary>
        private enum OemDefinedCapabilitiesSupported
        {
            /// <summary>
            /// Indicates that out of band IDER with support for CD is supported on this system
            /// </summary>
            SuppIDER = 1,

            /// <summary>
            /// Indicates if redirection to SOL (serial over lan) is supported on this system
            /// </summary>
            SuppSOL = 2,

            /// <summary>
            /// Indicates if BIOS reflash is possible on this system
            /// </summary>
            SuppBiosReflash = 4,

            /// <summary>
            /// Indiciates if BIOS setup is possible on this system
            /// </summary>
            SuppBiosSetup = 8,

            /// <summary>
            /// Indiciates that its possible to put the BIOS in pause mode at boot on this system
            /// </summary>
            SuppBiosPause = 0x10,
        }

        /// <summary>
        /// Built as "major.minor" from the instance manager when the object is created.
        /// </summary>
        private string version;
    

        /// <summary>
        /// A machine that this session is currently connected with
        /// </summary>
        private AMTInstanceManager amt;

        /// <summary>
        /// A machine that this session is currently connected with
        /// </summary>
        private string machineAddress;

        /// <summary>
        /// The WS-MAN Remote Control WSDL proxy 
        /// </summary>
        private RemoteControlInterface.RemoteControlService remoteControlService;

        /// <summary>
        /// These four fields start at zero and persist between calls. SetNextBoot only ORs bits
        /// into them, so they keep piling up until ClearBootOptions or ConfigBootSource resets
        /// them.
        /// </summary>
        private UInt16 oemParam;
        /// <summary>
        /// Bit mask of BootOptions values. The verbosity setting takes two bits: 8192 is quiet,
        /// 16384 is verbose and 24576 is both bits together.
        /// </summary>
        private UInt16 bootOptions;
        /// <summary>
        /// Holds either one SpecialCommand value from 1 to 5 or IntelOemCommand (0xC1). With 0xC1,
        /// specialCommandParameters is read as a bit mask of SpecialCommandParameters rather than a
        /// device index.
        /// </summary>
        private byte specialCommand;
        private UInt16 specialCommandParameters;

        /// <summary>
        /// gets fired when user consent is required before changing boot capabilities.
        /// </summary>
        public event EventHandler OnUserConsentRequired;
        
        /// <summary>
        /// The SOAP proxy is set up here with the manager's connection info. No request goes out
        /// until GetBootCapabilities is called.
        /// </summary>
        public BootControlEOI(AMTInstanceManager amtInstanceManager )
        {
            this.amt = amtInstanceManager;
            version = amt.MajorVersion + "." + amt.MinorVersion;
            machineAddress = amt.ConnectionInfoEX.Host;

            remoteControlService = new RemoteControlInterface.RemoteControlService();
            HLAPI.General.SOAPConnection.SOAPServiceInit(remoteControlService, amtInstanceManager.ConnectionInfoEX);
        }

        /// <summary>
        /// Makes one remote call and turns the returned bit masks into flags. Any flag whose bit is
        /// clear stays at the BootCapabilities default.
        /// </summary>
        public BootCapabilities GetBootCapabilities()
        {
            var bootCapabilities= new BootCapabilities();

            uint OEMDefinedCapabilities;
            uint SystemFirmwareCapabilities;
            UInt16 SpecialCommandsSupported;
            uint OEMParametersSupported;
            byte SpecialCommandParametersSupported;
            uint status;

            // A nonzero status throws inside the try, so the catch wraps it a second time. Callers
            // should expect a ManageabilityException whose inner exception may itself be a
            // ManageabilityException.
            try
            {
                status = remoteControlService.GetRemoteControlCapabilities(out OEMParametersSupported,
                                                                            out OEMDefinedCapabilities,
                                                                            out SpecialCommandsSupported,
                                                                            out SpecialCommandParametersSupported,
                                                                            out SystemFirmwareCapabilities);
                if (status != 0)
                    throw new ManageabilityException("Failed to get the remote control capabilities");
            }
            catch (Exception e)
            {
                throw new ManageabilityException("Failed to get the remote control capabilities", e);

            }

            // The five OEM capability bits are 1, 2, 4, 8 and 0x10. A value of 0x0A, for example,
            // sets SOL and BiosSetup.
            if ((OEMDefinedCapabilities & (uint)OemDefinedCapabilitiesSupported.SuppIDER) > 0)
            {
                bootCapabilities.IDER = true;
            }
            if ((OEMDefinedCapabilities & (uint)OemDefinedCapabilitiesSupported.SuppSOL) > 0)
            {
                bootCapabilities.SOL = true;
            }
            if ((OEMDefinedCapabilities & (uint)OemDefinedCapabilitiesSupported.SuppBiosReflash) > 0)
            {
                bootCapabilities.BiosReflash = true;
            }
            if ((OEMDefinedCapabilities & (uint)OemDefinedCapabilitiesSupported.SuppBiosSetup) > 0)
            {
                bootCapabilities.BiosSetup = true;
            }
            if ((OEMDefinedCapabilities & (uint)OemDefinedCapabilitiesSupported.SuppBiosPause) > 0)
            {
                bootCapabilities.BiosPause = true;
            }
            // The firmware capability bits do not line up with the BootOptions bits for verbosity.
            // Here 8192 means verbose is supported, while in BootOptions 8192 asks for quiet.
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppVerbosityScreenBlank) > 0)
            {
                bootCapabilities.FirmwareVerbosityScreenBlank = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppPowerButtonLock) > 0)
            {
                bootCapabilities.LockPowerButton = true;
            }

            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppResetButtonLock) > 0)
            {
                bootCapabilities.LockResetButton = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppKeyboardLock) > 0)
            {
                bootCapabilities.LockKeyboard = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppSleepButtonLock) > 0)
            {
                bootCapabilities.LockSleepButton = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppUserPasswordBypass) > 0)
            {
                bootCapabilities.UserPasswordBypass = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppForcedProgressEvents) > 0)
            {
                bootCapabilities.ForceProgressEvents = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppVerbosityVerbose) > 0)
            {
                bootCapabilities.FirmwareVerbosityVerbose = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppVerbosityQuiet) > 0)
            {
                bootCapabilities.FirmwareVerbosityQuiet = true;
            }
            if ((SystemFirmwareCapabilities & (uint)SystemFirmwareCapabilitiesSupported.SuppConfigurationDataReset) > 0)
            {
                bootCapabilities.ConfigurationDataReset = true;
            }
			// These special-command bits sit at 0x100 to 0x1000, which is above the command codes
			// 1 to 5 themselves.
			if ((SpecialCommandsSupported & (uint)SpecialCommandSupported.SuppForceCDorDVDBoot) > 0)
			{
				bootCapabilities.CdOrDvdBoot = true;
			}
			if ((SpecialCommandsSupported & (uint)SpecialCommandSupported.SuppForceDiagnosticBoot) > 0)
			{
				bootCapabilities.DiagnosticsBoot = true;
			}
			if ((SpecialCommandsSupported & (uint)SpecialCommandSupported.SuppForceHardDriveBoot) > 0)
			{
				bootCapabilities.HardDriveBoot = true;
			}
			if ((SpecialCommandsSupported & (uint)SpecialCommandSupported.SuppForceHardDriveSafeModeBoot) > 0)
			{
				bootCapabilities.SafeMode = true;
			}
			if ((SpecialCommandsSupported & (uint)SpecialCommandSupported.SuppForcePXEBoot) > 0)
			{
				bootCapabilities.PXEBoot = true;
			}
            return bootCapabilities;
        }

        /// <summary>
        /// Reads only the cached fields and does not query the machine. The result reflects
        /// whatever was last set through ConfigBootSource or SetNextBoot on this object.
        /// </summary>
        public void GetCurrentSettings(out BootSource bootSource, out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity)
        {
            options = Intel.Manageability.BootControl.BootOptionsFlags.NONE;

            // The checks below use masks on small command codes, so their order matters. Hard drive
            // and PXE are compared exactly so that code 3 (safe mode) reaches its own branch, and code 5 is
            // caught by the CD/DVD mask before the diagnostics mask for 4 is tried. Code 0 (NOP)
            // falls through to the default BootSource.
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
                    options |= BootOptionsFlags.UseSafeMode;
                }
                else
                {
                    bootSource = new BootSource();
                }
            }
            else
            {
                // UseIderCD is 0x101, which contains bit 1 (UseIderFloppy), so the CD check has to
                // come before the floppy check.
                if ((specialCommandParameters & (int)SpecialCommandParameters.UseIderCD) ==
                    (int)SpecialCommandParameters.UseIderCD)
                {
                    bootSource = new BootSource(BootSourceEnum.IDERCD);
                }
                else if ((specialCommandParameters & (int)SpecialCommandParameters.UseIderFloppy) ==
                         (int)SpecialCommandParameters.UseIderFloppy)
                {
                    bootSource = new BootSource(BootSourceEnum.IDERFloppy);
                }
                else
                    bootSource = new BootSource();
            }

            if (specialCommand == (byte)SpecialCommand.IntelOemCommand)
            {
                if ((specialCommandParameters & (UInt16)SpecialCommandParameters.ReflashBios) > 0)
                {
                    options |= BootOptionsFlags.BiosReflash;
                }
                if ((specialCommandParameters & (UInt16)SpecialCommandParameters.BiosSetup) > 0)
                {
                    options |= BootOptionsFlags.BiosSetup;
                }
                if ((specialCommandParameters & (UInt16)SpecialCommandParameters.BiosPause) > 0)
                {
                    options |= BootOptionsFlags.BiosPause;
                }
            }

            if ((bootOptions & (UInt16)BootOptions.LockPowerButton) > 0)
            {
                options |= BootOptionsFlags.LockPowerButton;
            }
            if ((bootOptions & (UInt16)BootOptions.LockResetButton) > 0)
            {
                options |= BootOptionsFlags.LockResetButton;
            }
            if ((bootOptions & (UInt16)BootOptions.LockKeyboard) > 0)
            {
                options |= BootOptionsFlags.LockKeyboard;
            }
            if ((bootOptions & (UInt16)BootOptions.LockSleepButton) > 0)
            {
                options |= BootOptionsFlags.LockSleepButton;
            }
            if ((bootOptions & (UInt16)BootOptions.UserPasswordBypass) > 0)
            {
                options |= BootOptionsFlags.UserPasswordBypass;
            }
            if ((bootOptions & (UInt16)BootOptions.ForceProgressEvents) > 0)
            {
                options |= BootOptionsFlags.ForceProgressEvents;
            }
            if ((bootOptions & (UInt16)BootOptions.ConfigurationDataReset) > 0)
            {
                options |= BootOptionsFlags.ConfigurationDataReset;
            }
            if ((oemParam & (UInt16)OEMParameters.UseSol) > 0)
            {
                options |= BootOptionsFlags.UseSOL;
            }
            // Masking with 24576 picks out both verbosity bits. 8192 alone gives Quiet, both bits
            // give ScreenBlank, and 16384 alone gives Verbose.
            if ((bootOptions & (UInt16)BootOptions.FirmwareVerbosityScreen) == (UInt16)BootOptions.FirmwareVerbosityQuiet)
            {
                FWVerbosity = FirmwareVerbosityEnum.Quiet;
            }
            else if ((bootOptions & (UInt16)BootOptions.FirmwareVerbosityScreen) ==
                     (UInt16)BootOptions.FirmwareVerbosityScreen)
            {
                FWVerbosity = FirmwareVerbosityEnum.ScreenBlank;
            }
            else if ((bootOptions & (UInt16)BootOptions.FirmwareVerbosityScreen) ==
                     (UInt16)BootOptions.FirmwareVerbosityVerbose)
            {
                FWVerbosity = FirmwareVerbosityEnum.Verbose;
            }
            else
            {
                FWVerbosity = FirmwareVerbosityEnum.SystemDefault;
            }
        }

        /// <summary>
        /// Same as the full overload, with the boot source thrown away.
        /// </summary>
        public void GetCurrentSettings(out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity)
        {
            BootSource s = new BootSource();
            GetCurrentSettings(out s, out options, out FWVerbosity);
        }

        /// <summary>
        /// Adds to the existing fields without clearing them first, so earlier options stay set;
        /// verbosity bits are replaced when a verbosity is given. Call ConfigBootSource beforehand to choose the device and start
        /// from a clean state.
        /// </summary>
        public void SetNextBoot(BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity)
        {
            // BIOS pause, setup, reflash and SOL all need the OEM command form, so setting any of
            // them replaces specialCommand with 0xC1. That overwrites any device command such as
            // PXE chosen earlier.
            bool useIDER = false;
            if ((options & BootOptionsFlags.BiosPause) != 0)
            {
                specialCommandParameters |= (UInt16)SpecialCommandParameters.BiosPause;
                useIDER = true;
            }
            if ((options & BootOptionsFlags.BiosSetup) != 0)
            {
                specialCommandParameters |= (UInt16)SpecialCommandParameters.BiosSetup;
                useIDER = true;
            }
            if ((options & BootOptionsFlags.BiosReflash) != 0)
            {
                specialCommandParameters |= (UInt16)SpecialCommandParameters.ReflashBios;
                useIDER = true;
            }
            if ((options & BootOptionsFlags.ForceProgressEvents) != 0)
            {
                bootOptions |= (UInt16)BootOptions.ForceProgressEvents;
            }
            if ((options & BootOptionsFlags.LockKeyboard) != 0)
            {
                bootOptions |= (UInt16)BootOptions.LockKeyboard;
            }
            if ((options & BootOptionsFlags.LockPowerButton) != 0)
            {
                bootOptions |= (UInt16)BootOptions.LockPowerButton;
            }
            if ((options & BootOptionsFlags.LockResetButton) != 0)
            {
                bootOptions |= (UInt16)BootOptions.LockResetButton;
            }
            if ((options & BootOptionsFlags.LockSleepButton) != 0)
            {
                bootOptions |= (UInt16)BootOptions.LockSleepButton;
            }
            if ((options & BootOptionsFlags.UserPasswordBypass) != 0)
            {
                bootOptions |= (UInt16)BootOptions.UserPasswordBypass;
            }
            if ((options & BootOptionsFlags.ConfigurationDataReset) != 0)
            {
                bootOptions |= (UInt16)BootOptions.ConfigurationDataReset;
            }
            if ((options & BootOptionsFlags.UseSafeMode) != 0)
            {
                // Only a hard drive (2) or empty (0) command becomes safe-mode hard drive (3).
                if (specialCommand == (byte)SpecialCommand.NOP || specialCommand == (byte)SpecialCommand.ForceHardDriveBoot)
                    specialCommand = (byte)SpecialCommand.ForceHardDriveSafeModeBoot;
            }
            if ((options & BootOptionsFlags.UseSOL) != 0)
            {
                oemParam = (UInt16)OEMParameters.UseSol;
                useIDER = true;
            }
            // NONE leaves the verbosity bits untouched. Any other value first clears the earlier
            // quiet or verbose choice.
            if (FWVerbosity != FirmwareVerbosityEnum.NONE)
            {
                bootOptions = (UInt16)(bootOptions & ~(int)BootOptions.FirmwareVerbosityScreen);
                if (FWVerbosity == FirmwareVerbosityEnum.Quiet)
                {
                    bootOptions |= (UInt16)BootOptions.FirmwareVerbosityQuiet;
                }
                else if (FWVerbosity == FirmwareVerbosityEnum.ScreenBlank)
                {
                    bootOptions |= (UInt16)BootOptions.FirmwareVerbosityScreen;
                }
                else if (FWVerbosity == FirmwareVerbosityEnum.SystemDefault)
                {
                    bootOptions |= (UInt16)BootOptions.FirmwareVerbositySystemDefault;
                }
                else if (FWVerbosity == FirmwareVerbosityEnum.Verbose)
                {
                    bootOptions |= (UInt16)BootOptions.FirmwareVerbosityVerbose;
                }
            }

            if (useIDER)
            {
                specialCommand = (byte)SpecialCommand.IntelOemCommand;
            }

            // The fields are copied to the BootControlManager only when amt.BootControl is that
            // type; otherwise the values stay in this object only.
            BootControlManager amtInstanceManager = amt.BootControl as BootControlManager;
            if(amtInstanceManager!= null)
            {
                amtInstanceManager.bootOptions = bootOptions;
                amtInstanceManager.oemParam = oemParam;
                amtInstanceManager.specialCommand = specialCommand;
                amtInstanceManager.specialCommandParameters = specialCommandParameters;
            }
        }

        public void ClearBootOptions()
        {
            oemParam = 0;
            specialCommand = 0;
            specialCommandParameters = 0;
            bootOptions = 0;
        }

        /// <summary>
        /// Starts from all fields cleared, so calling this discards options added earlier by
        /// SetNextBoot. For hard drive and CD/DVD, the BootSource index goes into
        /// specialCommandParameters.
        /// </summary>
        public void ConfigBootSource(BootSource bootSource)
        {
            ClearBootOptions();
            bool isIder = false;
            if (bootSource.Source == BootSourceEnum.HardDriveBoot)
            {
                specialCommand = (byte)SpecialCommand.ForceHardDriveBoot;
                specialCommandParameters = bootSource.Index;
            }
            else if (bootSource.Source == BootSourceEnum.CdOrDvdBoot)
            {
                specialCommand = (byte)SpecialCommand.ForceCdOrDvdBoot;
                specialCommandParameters = bootSource.Index;
            }
            else if (bootSource.Source == BootSourceEnum.DiagnosticsBoot)
            {
                specialCommand = (byte)SpecialCommand.ForceDiagnosticsBoot;
            }
            else if (bootSource.Source == BootSourceEnum.PXEBoot)
            {
                specialCommand = (byte)SpecialCommand.ForcePxeBoot;
            }
            else if (bootSource.Source == BootSourceEnum.IDERFloppy)
            {
                specialCommandParameters = (UInt16)SpecialCommandParameters.UseIderFloppy;
                isIder = true;
            }
            else if (bootSource.Source == BootSourceEnum.IDERCD)
            {
                specialCommandParameters = (UInt16)SpecialCommandParameters.UseIderCD;
                isIder = true;
            }
            else if (bootSource.Source != BootSourceEnum.NONE)
            {
                // A source of None leaves all four fields at zero, which is NOP. Any source not
                // handled above throws instead.
                throw new ManageabilityFeatureNotSupportedException(bootSource.ToString());
            }

            if (isIder)
            {
                specialCommand = (byte)SpecialCommand.IntelOemCommand;
            }
        }

        /// <summary>
        /// Standard dispose pattern. A second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {

                remoteControlService.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		#region Privates
		private bool _disposed = false;
		#endregion

    }
}
