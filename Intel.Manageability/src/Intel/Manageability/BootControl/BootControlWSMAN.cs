/*
 * Reads and changes a remote machine's firmware boot configuration over WS-Management. It works
 * against fixed single instances of AMT_BootCapabilities, AMT_BootSettingData,
 * CIM_BootConfigSetting and CIM_BootService. Reads take the flags and verbosity from
 * AMT_BootSettingData, and take the boot device from the first entry of the CIM_BootConfigSetting
 * boot order, falling back to the IDE-redirection fields. Writes follow a fixed order: edit and
 * Put AMT_BootSettingData, change the boot order through ChangeBootOrder, then call
 * SetBootConfigRole so the configuration is used at the next reset. The version string built in
 * the constructor gates version-dependent properties and parameter names, and
 * ManageabilityException failures in public methods are rewrapped with the method name and host.
 */
using System;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Impl;
using Intel.Management.Wsman;
using Intel.Manageability.Utils;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.UserConsent;

namespace Intel.Manageability.BootControl
{
	/// <summary>
	/// Boot Configuration Management is responsible foor viewing the current boot configuration setting and boot configuring capabilities of the device
	/// </summary>
	internal class BootControlWSMAN : CimFrameworkBase, IBootControlInternal
	{
		/// <summary>
		/// Represents the IDE redirection boot devices
		/// </summary>
		private enum IderBootDevice
		{
			/// <summary>
			/// Numeric values written to and read from the IDERBootDevice property of
			/// AMT_BootSettingData; GetCurrentSettings maps 0 to floppy and treats every other
			/// value as CD.
			/// </summary>
			Floppy = 0,
			CD = 1
		}
        // This string is the InstanceID property of instance of BootSourceSetting CIM class to match desirable boot order:
        // Select * from CIM_BootSourceSetting.
		private const string STR_BOOT_HARD_DRIVE = "Intel(r) AMT: Force Hard-drive Boot";
        private const string STR_BOOT_CD_DVD = "Intel(r) AMT: Force CD/DVD Boot";
        private const string STR_BOOT_DIAGNOSTIC = "Intel(r) AMT: Force Diagnostic Boot";
        private const string STR_BOOT_PXE = "Intel(r) AMT: Force PXE Boot";
        /// <summary>
        /// Role value passed to SetBootConfigRole so the boot configuration is marked for use at
        /// the next reset.
        /// </summary>
        private const ushort IS_NEXT_USE = 1;
        /// <summary>
        /// Total attempts, not extra retries, for the Put in ConfigBootSource: with 2, one failure
        /// is tolerated and the second is rethrown.
        /// </summary>
        private const int RETRY_TIMES = 2;
        /// <summary>
        /// Backing delegate for OnUserConsentRequired; it is raised only from the retry loop in
        /// ConfigBootSource.
        /// </summary>
        private EventHandler userConsentRequired;

		/// <summary>
		/// Firmware version as "major.minor", compared with Utils.CompareVersions to decide which
		/// properties and parameter names are sent or read.
		/// </summary>
		private string version;
		private AMTInstanceManager amt;
		private string machineAddress;

		public BootControlWSMAN(AMTInstanceManager amtInstanceManager) : base()
		{
			amt = amtInstanceManager;			
			// Reuses the manager's WS-Management client and connection, so every query in this
			// class goes through them rather than through new ones.
			this.Client = amt.WsManClient;
			this.Connection = amt.WsManConnection;
			version = amt.MajorVersion+"."+amt.MinorVersion;
			// Host address, used only to label exceptions thrown by this class.
			machineAddress = amt.ConnectionInfoEX.Host;
		}

		/// <summary>
		/// Gets BootCapabilities which is a set of characteristics describing the feature set of the platform firmware 
		/// </summary>
		/// <returns>BootCapabilities instance</returns>
		public BootCapabilities GetBootCapabilities()
		{
			try
			{
				// Reads the single boot capabilities instance. Each property below is copied only
				// when present, so an absent property leaves the new BootCapabilities object's own
				// value in place. Boolean.Parse accepts "true" or "false" in any letter case.
				IManagedReference gridCapabilitiesRef = Connection.NewReference("SELECT * FROM AMT_BootCapabilities WHERE InstanceID='Intel(r) AMT:BootCapabilities 0'");
				IManagedInstance bootCapabilities = gridCapabilitiesRef.Get();
                BootCapabilities bootCapabilitiesInstance = new BootCapabilities();
                if (!bootCapabilities.GetProperty("BIOSReflash").IsNull)
                {
                    bootCapabilitiesInstance.BiosReflash = Boolean.Parse(bootCapabilities.GetProperty("BIOSReflash").ToString());
                }
                if (!bootCapabilities.GetProperty("BIOSSetup").IsNull)
                {
                    bootCapabilitiesInstance.BiosSetup = Boolean.Parse(bootCapabilities.GetProperty("BIOSSetup").ToString());
                }
                if (!bootCapabilities.GetProperty("BIOSPause").IsNull)
                {
                    bootCapabilitiesInstance.BiosPause = Boolean.Parse(bootCapabilities.GetProperty("BIOSPause").ToString());
                }
                if (!bootCapabilities.GetProperty("PowerButtonLock").IsNull)
                {
                    bootCapabilitiesInstance.LockPowerButton = Boolean.Parse(bootCapabilities.GetProperty("PowerButtonLock").ToString());
                }
                if (!bootCapabilities.GetProperty("ResetButtonLock").IsNull)
                {
                    bootCapabilitiesInstance.LockResetButton = Boolean.Parse(bootCapabilities.GetProperty("ResetButtonLock").ToString());
                }
                if (!bootCapabilities.GetProperty("KeyboardLock").IsNull)
                {
                    bootCapabilitiesInstance.LockKeyboard = Boolean.Parse(bootCapabilities.GetProperty("KeyboardLock").ToString());
                }
                if (!bootCapabilities.GetProperty("SleepButtonLock").IsNull)
                {
                    bootCapabilitiesInstance.LockSleepButton = Boolean.Parse(bootCapabilities.GetProperty("SleepButtonLock").ToString());
                }
                if (!bootCapabilities.GetProperty("UserPasswordBypass").IsNull)
                {
                    bootCapabilitiesInstance.UserPasswordBypass = Boolean.Parse(bootCapabilities.GetProperty("UserPasswordBypass").ToString());
                }
                if (!bootCapabilities.GetProperty("ForcedProgressEvents").IsNull)
                {
                    bootCapabilitiesInstance.ForceProgressEvents = Boolean.Parse(bootCapabilities.GetProperty("ForcedProgressEvents").ToString());
                }
				// BIOSSecureBoot is read only when the firmware version compares above 8.0; for
				// other firmware, BiosSecureBoot keeps its default even if the property exists.
				if ((Utils.Utils.CompareVersions(this.version,"8.0")>0) && !bootCapabilities.GetProperty("BIOSSecureBoot").IsNull)
				{
                    bootCapabilitiesInstance.BiosSecureBoot = Boolean.Parse(bootCapabilities.GetProperty("BIOSSecureBoot").ToString());
				}
				if (!bootCapabilities.GetProperty("ConfigurationDataReset").IsNull)
                {
                    bootCapabilitiesInstance.ConfigurationDataReset = Boolean.Parse(bootCapabilities.GetProperty("ConfigurationDataReset").ToString());
				}
				if (!bootCapabilities.GetProperty("IDER").IsNull)
				{
                    bootCapabilitiesInstance.IDER = Boolean.Parse(bootCapabilities.GetProperty("IDER").ToString());
				}
                if (!bootCapabilities.GetProperty("SOL").IsNull)
                {
                    bootCapabilitiesInstance.SOL = Boolean.Parse(bootCapabilities.GetProperty("SOL").ToString());
                }
				if (!bootCapabilities.GetProperty("ForceHardDriveSafeModeBoot").IsNull)
				{
                    bootCapabilitiesInstance.SafeMode = Boolean.Parse(bootCapabilities.GetProperty("ForceHardDriveSafeModeBoot").ToString());
				}
				if (!bootCapabilities.GetProperty("ForceHardDriveBoot").IsNull)
				{
                    bootCapabilitiesInstance.HardDriveBoot = Boolean.Parse(bootCapabilities.GetProperty("ForceHardDriveBoot").ToString());
				}
				if (!bootCapabilities.GetProperty("ForceCDorDVDBoot").IsNull)
				{
                    bootCapabilitiesInstance.CdOrDvdBoot = Boolean.Parse(bootCapabilities.GetProperty("ForceCDorDVDBoot").ToString());
				}
				if (!bootCapabilities.GetProperty("ForcePXEBoot").IsNull)
				{
                    bootCapabilitiesInstance.PXEBoot = Boolean.Parse(bootCapabilities.GetProperty("ForcePXEBoot").ToString());
				}
				if (!bootCapabilities.GetProperty("ForceDiagnosticBoot").IsNull)
				{
                    bootCapabilitiesInstance.DiagnosticsBoot = Boolean.Parse(bootCapabilities.GetProperty("ForceDiagnosticBoot").ToString());
				}
				if (!bootCapabilities.GetProperty("VerbosityScreenBlank").IsNull)
				{
                    bootCapabilitiesInstance.FirmwareVerbosityScreenBlank = Boolean.Parse(bootCapabilities.GetProperty("VerbosityScreenBlank").ToString());
				}
				if (!bootCapabilities.GetProperty("VerbosityVerbose").IsNull)
				{
                    bootCapabilitiesInstance.FirmwareVerbosityVerbose = Boolean.Parse(bootCapabilities.GetProperty("VerbosityVerbose").ToString());
				}
				if (!bootCapabilities.GetProperty("VerbosityQuiet").IsNull)
				{
                    bootCapabilitiesInstance.FirmwareVerbosityQuiet = Boolean.Parse(bootCapabilities.GetProperty("VerbosityQuiet").ToString());
				}	
				return bootCapabilitiesInstance;
			}
			catch (ManageabilityException mex)
			{
				// Only ManageabilityException is rewrapped here, with the operation name and host
				// attached and the original kept as the inner exception.
				throw new BootControlManagabilityException(mex.Message, "GetBootCapabilities", machineAddress, 
					BootControlFailure.GeneralError, "", mex);
			}
		}


		/// <summary>
		/// Returns Boot option that will be used for the next set of CIM_BootSourceSetting.
		/// </summary>
		/// <param name="bootSource">
		/// Object with information about boot source: the device or boot-source redirection option that will be used for next reset
		/// </param>
		/// <param name="options">
		/// Boot control flags that will be used for the next reset. 
		/// Options include BIOS control operations, boot control flags and locking functions.
		/// </param>
		/// <param name="FWVerbosity">
		/// Firmware service verbosity level that will be used for the next reset.
		/// </param>
		public void GetCurrentSettings(out BootSource bootSource, out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity)
		{
			try
			{
				string bootSourceInstanceID = string.Empty;

				//Obtaining AMT_BootSettingData instance to select settings for next boot
				IManagedReference bootSettingDataRef = Connection.NewReference("SELECT * FROM AMT_BootSettingData WHERE InstanceID='Intel(r) AMT:BootSettingData 0'");
				// Fetched once and passed on to GetSettings at the end, so the boot device and the
				// flags come from the same read.
				IManagedInstance bootSettingData = bootSettingDataRef.Get();

				//Obtain MediaIndex of available boot source (applicable for Forced Hard-Drive Boot or Forced CD/DVD Boot only) 
				UInt16 mediaIndex = UInt16.Parse(bootSettingData.GetProperty("BootMediaIndex").ToString());
				
				//Obtaining CIM_BootConfigSetting instance via AMT_BootSettingData with itself to be used to obtain all its parts.
				IManagedReference bootConfigSettingRef = Connection.NewReference("SELECT * FROM CIM_BootConfigSetting WHERE InstanceID='Intel(r) AMT: Boot Configuration 0'");
								
				//Obtaining association instance 
				IManagedReference associationRef = Connection.NewReference("CIM_OrderedComponent");
				// The GroupComponent reference links to the parent which is CIM_BootConfigSetting.
				associationRef.AddSelector("GroupComponent", bootConfigSettingRef);

				// Get the association to the CIM_BootConfigSetting instance.
				foreach (IWsmanItem instance in associationRef.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null))
				{
					// The PartComponent reference links to the child, which may be BootDeviceSetting or BootModeSetting. 
					// We are only interested in BootSourceSetting instances.
					if (instance.Object.GetProperty("PartComponent").IsA("CIM_BootSourceSetting"))
					{
						//Select instances order by AssignedSequence property
						IWsmanItem sequence = instance.Object.GetProperty("AssignedSequence");
						// AssignedSequence 1 marks the first source in the boot order, and the
						// loop stops as soon as it finds it. With parts numbered 2 then 1, it
						// skips the first and takes the second; if no part has sequence 1,
						// bootSourceInstanceID stays empty.
						if (sequence.ToString() == "1")
						{
							IManagedInstance bootSourceSettings = instance.Object.GetProperty("PartComponent").Ref.Get();
							bootSourceInstanceID = bootSourceSettings.GetProperty("InstanceID").ToString();
							break;
						}
					}
				}

				//Setting bootSource selecting the required boot source instance 
				//and priority which is defined by AssignedSequence property for boot sources instances
				if (!string.IsNullOrEmpty(bootSourceInstanceID))
				{
					// A boot-order entry takes precedence over IDE redirection. Only hard-drive
					// and CD/DVD sources carry the media index, and an unrecognised InstanceID
					// yields a default BootSource.
					if (bootSourceInstanceID.CompareTo(STR_BOOT_HARD_DRIVE) == 0)
					{
						bootSource = new BootSource(BootSourceEnum.HardDriveBoot, mediaIndex);
					}
					else if (bootSourceInstanceID.CompareTo(STR_BOOT_CD_DVD) == 0)
					{
						bootSource = new BootSource(BootSourceEnum.CdOrDvdBoot, mediaIndex);
					}
					else if (bootSourceInstanceID.CompareTo(STR_BOOT_DIAGNOSTIC) == 0)
					{
						bootSource = new BootSource(BootSourceEnum.DiagnosticsBoot);
					}
					else if (bootSourceInstanceID.CompareTo(STR_BOOT_PXE) == 0)
					{
						bootSource = new BootSource(BootSourceEnum.PXEBoot);
					}
					else
					{
						bootSource = new BootSource();
					}
				}
				else if (bootSettingData.GetProperty("UseIDER").ToString().CompareTo("true") == 0)
				{
					// Reached only when the boot order has no first entry, and only if UseIDER
					// reads exactly "true". IDERBootDevice 0 maps to floppy and any other value to
					// CD.
					IderBootDevice bootDevice = (IderBootDevice)byte.Parse(bootSettingData.GetProperty("IDERBootDevice").ToString());
					if (bootDevice == IderBootDevice.Floppy)
					{
						bootSource = new BootSource(BootSourceEnum.IDERFloppy);
					}
					else
					{
						bootSource = new BootSource(BootSourceEnum.IDERCD);
					}
				}
				else
				{
					// Neither a boot-order entry nor IDE redirection is set.
					bootSource = new BootSource();
				}
			// bootSettingData is already loaded, so GetSettings does not fetch it again.
			GetSettings(out options, out FWVerbosity, bootSettingData);
			}
			catch (ManageabilityException mex)
			{
				throw new BootControlManagabilityException(mex.Message, "GetCurrentSettings", machineAddress, 
					BootControlFailure.GeneralError, "", mex);
			}
		}

		/// <summary>
		/// Returns Boot option that will be used for the next set of CIM_BootSourceSetting.
		/// </summary>
		/// <param name="options">
		/// Boot control flags that will be used for the next reset. 
		/// Options include BIOS control operations, boot control flags and locking functions.
		/// </param>
		/// <param name="FWVerbosity">
		/// Firmware service verbosity level that will be used for the next reset.
		/// </param>
		public void GetCurrentSettings(out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity)
		{
			try 
			{
				// Passing null makes GetSettings fetch AMT_BootSettingData itself; no boot-source
				// lookup is done in this overload.
				GetSettings(out options, out FWVerbosity, null);
			}
			catch (ManageabilityException mex)
			{
				throw new BootControlManagabilityException(mex.Message, "GetCurrentSettings", machineAddress, 
					BootControlFailure.GeneralError, "", mex);
			}
		}

		/// <summary>
		/// Configure Boot option that will be used for the next set of CIM_BootSourceSetting.
		/// </summary>
		/// <param name="options">
		/// Boot control flags that will be used for the next reset. 
		/// Options include BIOS control operations, boot control flags and locking functions.
		/// </param>
		/// <param name="FWVerbosity">
		/// Firmware service verbosity level that will be used for the next reset.
		/// </param>
		public void SetNextBoot(BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity)
		{
			try
			{
				//Obtaining AMT_BootSettingData instance to select settings for next boot
				IManagedReference bootSettingDataRef = Connection.NewReference("SELECT * FROM AMT_BootSettingData WHERE InstanceID='Intel(r) AMT:BootSettingData 0'");
				// Every flag below is written, with cleared bits written as "false", so this
				// replaces the whole flag set rather than adding to it. For example, BiosSetup |
				// LockKeyboard writes "true" to BIOSSetup and LockKeyboard and "false" to all the
				// others. bool.ToString gives "True" or "False", hence ToLower. The property names
				// match the ones GetSettings reads, so a write reads back as the same flags.
				IManagedInstance bootSettingData = bootSettingDataRef.Get();

				//Setting OptionsFlag selecting the corresponding bit of options bitmask
				bootSettingData.SetProperty("BIOSPause", ((options & BootOptionsFlags.BiosPause) != 0).ToString().ToLower());
				bootSettingData.SetProperty("BIOSSetup", ((options & BootOptionsFlags.BiosSetup) != 0).ToString().ToLower());
				bootSettingData.SetProperty("ConfigurationDataReset", ((options & BootOptionsFlags.ConfigurationDataReset) != 0).ToString().ToLower());
				bootSettingData.SetProperty("ForcedProgressEvents", ((options & BootOptionsFlags.ForceProgressEvents) != 0).ToString().ToLower());
				bootSettingData.SetProperty("LockKeyboard", ((options & BootOptionsFlags.LockKeyboard) != 0).ToString().ToLower());
				bootSettingData.SetProperty("LockPowerButton", ((options & BootOptionsFlags.LockPowerButton) != 0).ToString().ToLower());
				bootSettingData.SetProperty("LockResetButton", ((options & BootOptionsFlags.LockResetButton) != 0).ToString().ToLower());
				bootSettingData.SetProperty("LockSleepButton", ((options & BootOptionsFlags.LockSleepButton) != 0).ToString().ToLower());
				bootSettingData.SetProperty("ReflashBIOS", ((options & BootOptionsFlags.BiosReflash) != 0).ToString().ToLower());
				bootSettingData.SetProperty("UserPasswordBypass", ((options & BootOptionsFlags.UserPasswordBypass) != 0).ToString().ToLower());
				bootSettingData.SetProperty("UseSafeMode", ((options & BootOptionsFlags.UseSafeMode) != 0).ToString().ToLower());
				bootSettingData.SetProperty("UseSOL", ((options & BootOptionsFlags.UseSOL) != 0).ToString().ToLower());

				// EnforceSecureBoot is written only for firmware above 8.0, the same gate
				// GetSettings uses when reading it.
				if (Utils.Utils.CompareVersions(this.version,"8.0")>0)
				{
					bootSettingData.SetProperty("EnforceSecureBoot", ((options & BootOptionsFlags.EnforceSecureBoot) != 0).ToString().ToLower());
				}

				//Setting FirmwareVerbocity
				if (FWVerbosity != FirmwareVerbosityEnum.NONE)
				{
					// NONE leaves FirmwareVerbosity as it was read; any other value is written as
					// its numeric byte value.
					bootSettingData.SetProperty("FirmwareVerbosity", ((byte)FWVerbosity).ToString());
				}

				//Save new settings to AMT_BootSettingData
				bootSettingDataRef.Put(bootSettingData);

				// Runs only after the Put has succeeded, so SetBootConfigRole commits the saved
				// settings for the next reset.
				EnableConfigSettingsToNextRemoteBoot();
			}
			catch (ManageabilityException mex)
			{
				throw new BootControlManagabilityException(mex.Message, "SetNextBoot", machineAddress, 
					BootControlFailure.GeneralError, String.Empty, mex);
			}
		}


		/// <summary>
		/// Return revert to system control of BootSourceOverride and BootOption.
		/// </summary>
		public void ClearBootOptions()
		{
			// Clears the boot source first (empty boot order, IDE redirection off), then writes
			// all flags as false with SystemDefault verbosity. Each call commits the configuration
			// on its own, so if the second call fails, the first is already applied.
			ConfigBootSource(new BootSource(BootSourceEnum.NONE));
			SetNextBoot(BootOptionsFlags.NONE, FirmwareVerbosityEnum.SystemDefault);
		}

		/// <summary>
		/// Configure Boot Source option that will be used for the next set of CIM_BootSourceSetting.
		/// </summary>
		/// <param name="bootSource">
		/// Object with information about boot source: the device or boot-source redirection option that will be used for next reset
		/// </param>
		public void ConfigBootSource(BootSource bootSource)
		{
			try
			{
				IManagedReference bootSourceSetting;
				//Obtaining AMT_BootSettingData instance to select settings for next boot
				IManagedReference bootSettingDataRef = Connection.NewReference("SELECT * FROM AMT_BootSettingData WHERE InstanceID='Intel(r) AMT:BootSettingData 0'");
				IManagedInstance bootSettingData = bootSettingDataRef.Get();
				//Initialization useIDER to false
				bootSettingData.SetProperty("UseIDER", "false");
				// Set for forced hard-drive, CD/DVD, diagnostic and PXE sources; those sources
				// clear the BIOS and redirection flags before saving.
				Boolean requiredReboot = false;
				//Setting bootSourceSetting, BootMediaIndex and UseIDER selecting the required boot source
				switch(bootSource.Source)
				{
					case BootSourceEnum.NONE:
					{
						// NONE leaves no source reference, which leads to an emptied boot order
						// below.
						bootSourceSetting = null;
						break;
					}
					case BootSourceEnum.HardDriveBoot:
					{
                        bootSourceSetting = GetBootSourceReference(STR_BOOT_HARD_DRIVE);
                        // Index selects which device of that type to use. Only hard-drive and
                        // CD/DVD sources write it; the other sources leave BootMediaIndex as it
                        // was read.
                        bootSettingData.SetProperty("BootMediaIndex", bootSource.Index.ToString());
						requiredReboot = true;
						break;
					}
					case BootSourceEnum.CdOrDvdBoot:
					{
                        bootSourceSetting = GetBootSourceReference(STR_BOOT_CD_DVD);
                        bootSettingData.SetProperty("BootMediaIndex", bootSource.Index.ToString());
						requiredReboot = true;
						break;
					}
					case BootSourceEnum.DiagnosticsBoot:
					{
						bootSourceSetting = GetBootSourceReference(STR_BOOT_DIAGNOSTIC);
						requiredReboot = true;
						break;
					}
					case BootSourceEnum.PXEBoot:
					{
						bootSourceSetting = GetBootSourceReference(STR_BOOT_PXE);
						requiredReboot = true;
						break;
					}
					case BootSourceEnum.IDERFloppy:
					{
                        // IDE redirection is selected by flags alone, with no boot-order entry, so
                        // the boot order is emptied below.
                        bootSourceSetting = null;
						//Selecting the IDER device
						bootSettingData.SetProperty("UseIDER", "true");
						bootSettingData.SetProperty("IDERBootDevice", ((byte)IderBootDevice.Floppy).ToString());
						break;
					}
					case BootSourceEnum.IDERCD:
					{
						bootSourceSetting = null;
						//Selecting the IDER device
						bootSettingData.SetProperty("UseIDER", "true");
						bootSettingData.SetProperty("IDERBootDevice", ((byte)IderBootDevice.CD).ToString());
						break;
					}
					default:
					{
						// Any other enum value throws before anything is written to the device.
						throw new ManageabilityFeatureNotSupportedException(bootSource.ToString());
					}
				}
				//if no bootSourceSetting instance exists call SetBootSource to clear the boot order
                if (bootSourceSetting == null)
				{
					// For NONE and the IDER sources, the boot order is emptied before the settings
					// are saved; SetBootSource with null sends an empty Source.
					SetBootSource(bootSourceSetting); 
				}
				if (requiredReboot)
				{
					// Forced device boots turn off BIOS pause, setup, reflash, IDE redirection and
					// serial-over-LAN, overriding the values just read.
					bootSettingData.SetProperty("BIOSPause", "false");
					bootSettingData.SetProperty("BIOSSetup", "false");
					bootSettingData.SetProperty("ReflashBIOS", "false");
					bootSettingData.SetProperty("UseIDER", "false");
					bootSettingData.SetProperty("UseSOL", "false");
				}
				Boolean success = false;
				// With RETRY_TIMES at 2, a failed first Put (count 0) may raise the consent event
				// and then tries again. A failed second Put (count 1) is rethrown as
				// ManageabilityException, which the outer catch rewraps.
				for (int count = 0; count < RETRY_TIMES && !success; count++)
				{
					try
					{
						bootSettingDataRef.Put(bootSettingData);
						success = true;
					}
					catch (Exception ex)
					{
						if (count < RETRY_TIMES - 1)
						{
							// The consent event is raised only for firmware above 6.1, only for a
							// message containing AccessDenied, and only when user consent covers
							// all features. Any other first failure is retried without notice.
							if (Utils.Utils.CompareVersions(version, "6.1") > 0 &&
								ex.Message.Contains("AccessDenied"))
							{
								UserConsentSettings userConsentSettings = amt.UserConsent.GetSettings();
								if (userConsentSettings.FeaturesRequiringConsent == FeaturesRequiringConsent.All)
								{
									// Copied to a local so that a handler removed between the null
									// check and the call cannot lead to a null invocation.
									EventHandler handler = userConsentRequired;
									if (handler != null)
									{
										handler(this, EventArgs.Empty);
									}
								}
							}
						}
						else
						{
							throw new ManageabilityException(ex.Message, ex);
						}
					}
				}
				//if bootSourceSetting instance exists call SetBootSource to widdle the priority 
				if (bootSourceSetting != null)
				{
					// A concrete source is put at the head of the boot order only after the
					// settings are saved, the reverse of the clearing order above.
					SetBootSource(bootSourceSetting);
				}
				// Commits the configuration for the next reset; a non-success return code is
				// thrown from there.
				EnableConfigSettingsToNextRemoteBoot();
			}
			catch (ManageabilityException mex)
			{
				throw new BootControlManagabilityException(mex.Message, "ConfigBootSource", machineAddress, 
					BootControlFailure.GeneralError, "", mex);
			}
		}

		/// <summary>
		/// Builds the flag mask from AMT_BootSettingData, fetching the instance when
		/// bootSettingData is null. A flag is set only when its property text is exactly "true", so
		/// an absent property or any other value counts as cleared.
		/// </summary>
		private void GetSettings(out BootOptionsFlags options, out FirmwareVerbosityEnum FWVerbosity, IManagedInstance bootSettingData)
		{
            if (bootSettingData == null) 
            {
                //Obtaining AMT_BootSettingData instance to select settings for next boot
                IManagedReference bootSettingDataRef = Connection.NewReference("SELECT * FROM AMT_BootSettingData WHERE InstanceID='Intel(r) AMT:BootSettingData 0'");
                bootSettingData = bootSettingDataRef.Get();
            }
            
			options = BootOptionsFlags.NONE;

			if (bootSettingData.GetProperty("ReflashBIOS").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.BiosReflash; 
			}
			if (bootSettingData.GetProperty("BIOSSetup").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.BiosSetup;
			}
			if (bootSettingData.GetProperty("BIOSPause").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.BiosPause;
			}
			if (bootSettingData.GetProperty("LockPowerButton").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.LockPowerButton;
			}
			if (bootSettingData.GetProperty("LockResetButton").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.LockResetButton;
			}
			if (bootSettingData.GetProperty("LockKeyboard").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.LockKeyboard;
			}
			if (bootSettingData.GetProperty("LockSleepButton").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.LockSleepButton;
			}
			if (bootSettingData.GetProperty("UserPasswordBypass").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.UserPasswordBypass;
			}
			if (bootSettingData.GetProperty("ForcedProgressEvents").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.ForceProgressEvents;
			}
			if (bootSettingData.GetProperty("ConfigurationDataReset").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.ConfigurationDataReset;
			}
			if (bootSettingData.GetProperty("UseSafeMode").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.UseSafeMode;
			}
			if (bootSettingData.GetProperty("UseSOL").ToString().CompareTo("true") == 0)
			{
				options = options | BootOptionsFlags.UseSOL;
			}

			// Same 8.0 gate as in SetNextBoot; for other firmware, EnforceSecureBoot is never
			// reported.
			if (Utils.Utils.CompareVersions(version, "8.0") > 0)
			{
				if (bootSettingData.GetProperty("EnforceSecureBoot").ToString().CompareTo("true") == 0)
				{
					options = options | BootOptionsFlags.EnforceSecureBoot;
				}
			}

			// The parsed number is cast to the enum without a range check, so a value with no enum
			// name passes through unchanged.
			FWVerbosity = (FirmwareVerbosityEnum)UInt32.Parse(bootSettingData.GetProperty("FirmwareVerbosity").ToString());
		}

		/// <summary>
		/// Based on the BootConfigSetting sets it to be used at the next reset
		/// </summary>
		/// <exception cref="BootControlManagabilityException">Thrown when call for this method fails in management layer</exception>
		private void EnableConfigSettingsToNextRemoteBoot()
		{
			//Obtaining BootConfigSetting
			IManagedReference bootConfigSettingRef = Connection.NewReference("SELECT * FROM CIM_BootConfigSetting WHERE InstanceID='Intel(r) AMT: Boot Configuration 0'");

			//Boot service is required to commit settings to the next reset and get state of settings 
			IManagedReference bootService = Connection.NewReference("SELECT * FROM CIM_BootService WHERE Name='Intel(r) AMT Boot Service'");
			// The fetched instance is discarded; the reference alone is used to build and invoke
			// SetBootConfigRole.
			bootService.Get();
			IManagedInstance input = bootService.CreateMethodInput("SetBootConfigRole");

			//Setting BootConfigSetting
			input.SetProperty("BootConfigSetting", bootConfigSettingRef);
			//Setting IS_NEXT_USE to role
			input.SetProperty("Role", IS_NEXT_USE.ToString());
			//Commits settings defined by BootConfigSetting and sets them to be used at next reset
			IManagedInstance output = bootService.InvokeMethod(input);

			// Any ReturnValue other than PT_STATUS_SUCCESS throws with the numeric code attached,
			// so callers never continue after a rejected commit.
			uint rc = uint.Parse(output.GetProperty("ReturnValue").ToString());
			if (rc != (uint)PT_STATUS.PT_STATUS_SUCCESS)
			{
				string message = "SetConfigRole return the error code: " + rc;
				throw new BootControlManagabilityException(message, "EnableConfigSettingsToNextRemoteBoot", machineAddress,
					BootControlFailure.GeneralError, String.Empty, rc);
			}
		}

		/// <summary>
		/// Sets the boot source reference using the management layer functionality
		/// </summary>
		/// <param name="bootSourceSetting">Reference to instance of CIM_BootSourceSetting class representing boot source</param>
		/// <exception cref="BootControlManagabilityException">Thrown when call for this method fails in management layer </exception>
        private void SetBootSource(IManagedReference bootSourceSetting)
		{
			//Obtaining BootConfigSetting
			IManagedReference bootConfigSettingRef = Connection.NewReference("SELECT * FROM CIM_BootConfigSetting WHERE InstanceID='Intel(r) AMT: Boot Configuration 0'");
            // null stays null and empties the boot order; a reference becomes a one-element array,
            // making that source the sole entry in the new order.
            IManagedReference[] bootDescriptor = null;
            if (bootSourceSetting != null)
            {
                bootDescriptor = new IManagedReference[] { bootSourceSetting };
            }
			IManagedInstance input = bootConfigSettingRef.CreateMethodInput("ChangeBootOrder");
            // For firmware below 5.1 the parameter name is sent in lower case.
            if (Utils.Utils.CompareVersions(version, "5.1") < 0)
            {
                input.SetProperty("source", bootDescriptor);
            }
            else
            {
                input.SetProperty("Source", bootDescriptor);
            }
			// this will return instance with value for ReturnValue (PT_STATUS) property
			IManagedInstance output = bootConfigSettingRef.InvokeMethod(input);

			// ReturnValue is cast to PT_STATUS, so the error message shows the status name, or the
			// number if it has no name.
			PT_STATUS rc = (PT_STATUS)uint.Parse(output.GetProperty("ReturnValue").ToString());
			if (rc != PT_STATUS.PT_STATUS_SUCCESS)
			{
				string message = "ChangeBootOrder returned the error code: " + rc;
				throw new BootControlManagabilityException(message, "SetBootSource", machineAddress,
					BootControlFailure.GeneralError, String.Empty);
			}
		}

		/// <summary>
		///Get CIM_BootSourceSetting instance according to instanceID
		/// </summary>
		/// <param name="instanceID">InstanceID of CIM_BootSourceSetting instance</param>
		/// <returns></returns>
		private IManagedReference GetBootSourceReference(string instanceID)
		{
			// The InstanceID is placed into the selector query as is; callers in this class pass
			// only the STR_BOOT constants.
			return Connection.NewReference("SELECT * FROM CIM_BootSourceSetting WHERE InstanceID='" + instanceID + "'");
		}

		#region IBootControlInternal Members

        /// <summary>
        /// Lets callers subscribe to the notice raised when saving boot settings is denied and user
        /// consent covers all features.
        /// </summary>
        public event EventHandler OnUserConsentRequired
        {
            add { userConsentRequired += value; }
            remove { userConsentRequired -= value; }
        }
		
		#endregion
	}
}
