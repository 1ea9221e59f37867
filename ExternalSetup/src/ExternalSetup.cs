/*
 * Runs as a console helper whose argument picks a pre-install or post-install pass and whose exit
 * code reports the outcome to the calling installer. Main builds the object, Run parses the
 * arguments into _runType and dispatches to PreSetup or PostSetup, and the resulting ExitCode is
 * logged and returned as an integer. PreSetup gates a customization-only package on the installed
 * version and installs certificates. PostSetup stops the service and UI, copies theme files while
 * guarding the application list XML with a backup, then restarts whatever was running before it
 * adds shortcuts and the reseller namespace. Every input path is resolved relative to the
 * executable's folder.
 */
using System;
using System.IO;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.UI.ConfigurationWizard.Properties;
using Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels.SetupComplete;
using System.Diagnostics;
using Intel.EVLEVIA.UI.ConfigurationWizard.Internal;
using Intel.EVLEVIA.Utils;
using System.Linq;
using System.Windows.Forms;

namespace ExternalSetup
{
	public sealed class ExternalSetup : IDisposable
	{
		/// <summary>
		/// Each value becomes the process exit code through the cast in Main, and Main also returns
		/// 1 for an unhandled exception.
		/// </summary>
		public enum ExitCode
		{
			Success = 0,
			Fail = 1,
			UpgradeVersionNotSupported = 1,
			UpgradeSameVersion = 2,
			FailedToGetFwStatus = 3,
			CannotStartCustomizedInstaller = 4,
			CustomizedInstallerFailed = 5,
			PostInstallFail = 6,
			PostInstallFailCreateShortcuts = 7,
			PostInstallFailResellerIdTempFolder = 8,
			PostInstallFailCreateResellerWmiNamespace = 9,
			PreInstallFail = 10,
			PreInstallFailInstallCertificates = 11,

			unSupportedVersion = 20, 
			EvleviaNotInstalled = 21, 
		}

		private const string ThemeTempFolder = @"..\Theme";
		private const string ResellerIdTempFile = @"..\ResellerId\ResellerId.txt";
		private const string CertificatesTempFolder = @"..\Certificates";
		
		private const string InstallFile = @"..\Install\setup.exe";
		private const string SignedCabFile = @"..\..\install.cab";

		private RunType _runType;

		private enum RunType
		{
			None,
			PreInstall,
			PostInstall
		}

		private bool _disposed;

		private ExternalSetup()
		{
			_runType = RunType.None;
		}

		private static int Main(string[] args)
		{
			try
			{
				//EVLEVIA persistent logger init
				EvleviaLogger.Instance.Init("SynoLorExternalSetup");

				ExternalSetup externalSetup = new ExternalSetup();
				ExitCode exitCode = externalSetup.Run(args);

				if (exitCode != ExitCode.Success)
				{
					EvleviaLogger.Instance.Error(exitCode.ToString());
				}
				else
				{
					EvleviaLogger.Instance.Info(exitCode.ToString());
				}

				return (int)exitCode;

			}
			catch (Exception generalExp)
			{
				EvleviaLogger.Instance.Error(generalExp);
				return (int)ExitCode.Fail;
			}
		}

		private ExitCode Run(string[] args)
		{
			// Stays Fail when the arguments are rejected or none selects a pass; e.g. with no
			// arguments _runType stays None, the no-command message is printed and the process
			// exits with 1.
			ExitCode rc = ExitCode.Fail;

			if (ProcessCommandLine(ref args))
			{
				switch (_runType)
				{
					case RunType.PreInstall:
						rc = PreSetup();
						break;

					case RunType.PostInstall:
						rc = PostSetup();
						break;
					case RunType.None:
						Console.WriteLine(Resources_Wizard.No_command_provided);
						break;
				}
			}

			return rc;
		}

		private static ExitCode PostSetup()
		{
			EvleviaLogger.Instance.Info("On PostSetup");


			//Getting all installed apps Info from UiApplicationsData.xml in AppData/intel
			UiApplicationsData UiAllApplicationsDataByOEM = null;


			//Getting all installed apps Info from UiApplicationsData.xml in Temp/xml
			UiApplicationsData UiAllApplicationsDataByReselllerNew = null;


			//Checking if it is a Customization only
			bool isCustomizationOnly = true;
			bool postInstallFailed = false;

			try
			{
				// A full installer ships setup.exe in a sibling Install folder, and its absence
				// marks a customization of an existing installation; if the check throws, the flag
				// stays true.
				if (File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + @"\..\Install\setup.exe"))
				{
					//is not a customization only
					isCustomizationOnly = false;
				}
			}
			catch (Exception exception)
			{
				EvleviaLogger.Instance.Error(exception);
			}

			//Using (3) in try to guarantee always a (2) stop EvleviaService signal and a (3) start EvleviaSerice signal.
			try
			{

				#region (1) Stops guiWorking, services Stoped, here the reference of (string)regGuiWorking != null) could not be General
				// (This is important like step 1)
				// Sends a messages to Stop GUI and Service
				SetupCompleteViewModel.StopAll();
				#endregion

				#region (2) Before customization Set all ACL in Application Data
				// Revoke the ability of Users to create files or delete files in UI or customer folder. 
				FileSystemAccessControl.ClearFolderAcls(GlobalApplicationInfo.ApplicationDataPath);
				#endregion

				#region (3) Install CAB UI related files in Application Data (overwriting if necessary)
				string source = Path.GetDirectoryName(Application.ExecutablePath) + @"\..\Theme";

				string UiApplicationsDataIntelCWPath = "";
				string UiApplicationsDataIntelCWTMP = "";
				bool DataIntelCWBeforeCustomizationExist = true;

				// The backup and the first read must come before the theme copy below, because
				// that copy can overwrite the CW application list; the list read here is the only
				// record of the applications present beforehand.
				if (isCustomizationOnly)
				{
					//BU changes in UiApplicationsData.xml in AppData
					BUApplicationDataIntelFile(out UiApplicationsDataIntelCWPath, out UiApplicationsDataIntelCWTMP, out DataIntelCWBeforeCustomizationExist);

					//Getting all installed apps Info from UiApplicationsData.xml
					GetIntelApplications(out UiAllApplicationsDataByOEM, UiApplicationsDataIntelCWPath);
				}

				ConfigurationWizardsUtils.CopyFilesWithOverWrite(source, GlobalApplicationInfo.ApplicationDataPath, true);

				//Checking for BU/BMG
				if (isCustomizationOnly)
				{
					//Getting all installed apps Info from UiApplicationsData.xml
					GetIntelApplications(out UiAllApplicationsDataByReselllerNew, UiApplicationsDataIntelCWPath);

					// Compares the lists read before and after the copy, and puts back or removes
					// the CW file when the copy dropped any application.
					recoverOEMApplicationFile(UiAllApplicationsDataByOEM, UiAllApplicationsDataByReselllerNew, UiApplicationsDataIntelCWTMP, UiApplicationsDataIntelCWPath, DataIntelCWBeforeCustomizationExist);
				}


				// Remove all remaining UAC users from product files and folders.
				FileSystemAccessControl.ClearFolderAcls(GlobalApplicationInfo.ApplicationDataPath);
				#endregion

				#region (4) Installs Bundle applications
				// Runs inside the same try as the copy, so an exception there skips the bundled
				// install but still reaches the restart steps in finally.
				InstallApplications();
				#endregion
			}

			catch (Exception e)
			{
				EvleviaLogger.Instance.Error(e);
				postInstallFailed = true;
			}

			finally
			{

				#region (5) Start EVLEVIAService
				//This logic is included here to force to Start service (3) with or without exceptions in main code.
				try
				{
					//Checks if the service was working before custo, then start it.
					if (SetupCompleteViewModel.ServiceWasStarted && !EvleviaServiceController.Start())
					{
						// A failed start becomes an exception so the catch below logs it with the
						// same message as any thrown error; the GUI step still runs because it has
						// its own try.
						throw new Exception();
					}
				}
				catch (Exception err)
				{
					EvleviaLogger.Instance.Error(Resources_Wizard.Failed_start_service + err);
				}
				#endregion End (5)

				#region (6) GUI was ON before customization reStart it and go to configuretab

				//If GUI was working before the customization must reStart it always.
				try
				{
					// The UI is relaunched only when this flag is set; otherwise it is left
					// stopped.
					if (SetupCompleteViewModel.GuiWasWorking)
					{
						//Runs GUI and goes to Configure deeplink (Default)

						string evleviaGuiRoot = ConfigurationWizardsUtils.GetProgramFilesDirectoryThatContainsEvlevia();
						string guiPath = evleviaGuiRoot + @"\Intel\Intel(R) Small Business Advantage\UI\IntelSmallBusinessAdvantage.exe";

						Process.Start(guiPath, "-minimized");
					}
				}
				catch (Exception exception)
				{
					EvleviaLogger.Instance.Error(Resources_Wizard.Failed_start_app + exception);
				}

				#endregion

			}
			
			#region > Create Shortcuts and ProductName inside registryData.xml
			// Runs after the finally block, so exceptions caught above still reach it. Shortcuts
			// are skipped for a reseller-scale install and otherwise made only when the product
			// name is not the default or the UI language is not en-US; e.g. the default name with
			// fr-FR still creates them.
			if (!IsResellerScaleInstaller)
			{
				if (!SetupCompleteViewModel.DefaultProductName || LocalizationHelper.GetCurrentUILanguage != "en-US")
				{
					if (!ShortcutsManager.CreateShortcuts())
					{
						return ExitCode.PostInstallFailCreateShortcuts;
					}
				}
			}

			if (isCustomizationOnly)
			{
				//Changing ProductName.
				IUMUtils.ChangeTheProductNameInsideRegistryXML(GlobalApplicationInfo.ProductName);
			}
			#endregion

			#region > CreateResellerWmiNamespace

			//The file exists only if the reseller temp folder was created and the ResetWmiNamspace sucessfully.
			string resellerTempFilePath = Path.GetDirectoryName(Application.ExecutablePath) + @"\..\ResellerId\ResellerId.txt";
			// Without the reseller id file there is no namespace to register, and the pass ends
			// here.
			if (!File.Exists(resellerTempFilePath))
			{
				return postInstallFailed ? ExitCode.PostInstallFail : ExitCode.Success;
			}

			if (!CreateResellerWmiNamespace(resellerTempFilePath))
			{
				return ExitCode.PostInstallFailCreateResellerWmiNamespace;
			}

			#endregion


			return postInstallFailed ? ExitCode.PostInstallFail : ExitCode.Success;
		}


		private static void InstallApplications()
		{
			string preBundleDataFolderPath = GlobalApplicationInfo.ApplicationDataPath + "PreBundleData";
			string ICCSourceFolder = System.IO.Path.Combine(preBundleDataFolderPath, "ICC");
			if (Directory.Exists(ICCSourceFolder))
			{
				PreBundleHelper.InstallIntelConnectCenter();
			}
			PreBundleHelper.DeleteTempPreBundleFiles();
		}


		/// <summary>
		/// Prepares the CW application list for comparison: backs up an existing CW file, or seeds
		/// one from the base list, and reports which case happened.
		/// </summary>
		private static void BUApplicationDataIntelFile(out string UiApplicationsDataIntelCWPath, out string UiApplicationsDataIntelCWTMP, out bool DataIntelCWBeforeCustomizationExist)
		{
			UiApplicationsDataIntelCWPath = "";
			UiApplicationsDataIntelCWTMP = "";
			DataIntelCWBeforeCustomizationExist = true;

			try
			{
				// The CW and base paths share the same prefix built from the data path and two
				// message strings, and differ only in the "CW.xml" versus ".xml" ending.
				UiApplicationsDataIntelCWPath = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.DATA) + LocalizedMessages.GetMessage(NonLocalizedMessagesId.INTEL) + @"CW.xml";
				string UiApplicationsDataIntelPath = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.DATA) + LocalizedMessages.GetMessage(NonLocalizedMessagesId.INTEL) + ".xml";

				//Only reseller customization and it would install the new OEM UiApplication file.
				if (File.Exists(UiApplicationsDataIntelCWPath))
				{
					// Replace acts on every "CW" in the full path; a name ending "CW.xml" becomes
					// "CWTMP.xml".
					UiApplicationsDataIntelCWTMP = UiApplicationsDataIntelCWPath.Replace("CW", "CWTMP");
					File.Copy(UiApplicationsDataIntelCWPath, UiApplicationsDataIntelCWTMP, true);
				}
				else
				{
					// With no CW file yet, the base list is copied into place so the theme copy
					// and the comparison both use the CW name, and the flag records that there is
					// no backup to restore.
					File.Copy(UiApplicationsDataIntelPath, UiApplicationsDataIntelCWPath, true);
					DataIntelCWBeforeCustomizationExist = false;
				}
			}
			catch (Exception e)
			{
				// On error, the out values keep their defaults (empty paths and true) and the
				// message is logged at Info level.
				EvleviaLogger.Instance.Info(e.Message);
			}
		}



		/// <summary>
		/// Decides whether the theme copy lost an application and, if so, puts the CW file back to
		/// how it was before the copy.
		/// </summary>
		private static void recoverOEMApplicationFile(UiApplicationsData _uiAllApplicationsDataByOEM,
													  UiApplicationsData _uiAllApplicationsDataByReselller,
													  string UiApplicationsDataIntelCWTMP,
													  string UiApplicationsDataIntelCWPath,
													  bool DataIntelCWBeforeCustomizationExist)
		{
			try
			{
				bool recover = false;

				//Checking if there is an aplication removed.
				foreach (var app in _uiAllApplicationsDataByOEM.Applications)
				{
					try
					{
						// Applications are matched by Guid only; a null entry in the earlier list
						// finds no match and therefore also triggers recovery.
						if (!_uiAllApplicationsDataByReselller.Applications.Exists(resApp => resApp != null && app != null && app.Guid == resApp.Guid))
						{
							recover = true;
							break;
						}
					}
					catch (Exception e)
					{
						EvleviaLogger.Instance.Info(e.Message);
					}
				}

				if (recover)
				{
					//Recovering the temp Application 
					if (DataIntelCWBeforeCustomizationExist)
					{
						// The backup from BUApplicationDataIntelFile replaces the file the theme
						// copy wrote.
						File.Copy(UiApplicationsDataIntelCWTMP, UiApplicationsDataIntelCWPath, true);
					}
					else if (File.Exists(UiApplicationsDataIntelCWPath))
					{
						// The CW file did not exist before, so deleting the seeded copy returns to
						// that state.
						File.Delete(UiApplicationsDataIntelCWPath);
					}
				}

				// The temporary backup is removed whether or not recovery happened, but only if
				// nothing above threw; e.g. a null earlier list ends in the outer catch and the
				// backup stays.
				if (File.Exists(UiApplicationsDataIntelCWTMP))
				{
					File.Delete(UiApplicationsDataIntelCWTMP);
				}
			}
			catch (Exception e)
			{
				EvleviaLogger.Instance.Info(e.Message);
			}

		}

		private static void GetIntelApplications(out UiApplicationsData uiAllApplicationsData, string UiApplicationsDataIntelCWPath)
		{
			// Reads the XML at the given path into the typed application list; both calls in
			// PostSetup pass the CW path.
			uiAllApplicationsData = XmlFile<UiApplicationsData>.Load(UiApplicationsDataIntelCWPath);
		}

		/// <summary>
		/// Create WMI Namespace suffix that will be used by CCA for message piping
		/// </summary>
		private static bool CreateResellerWmiNamespace(string resellerFilePath)
		{
			try
			{
				// The whole file content, without trimming, is passed on as the reseller string.
				string resellerUniqueString = File.ReadAllText(resellerFilePath);
				SetupCompleteViewModel.CreateResellerWmiNamespace(resellerUniqueString);
				return true;
			}
			catch (Exception e)
			{
				EvleviaLogger.Instance.Info(Resources_Wizard.ExternalSetup_Failed_to_Create_Reseller_WMI_Namespace + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Every exception is logged and then treated as success; only the version gates and a
		/// certificate failure return other codes.
		/// </summary>
		private static ExitCode PreSetup()
		{
			try
			{
				// Both gates below apply only to customization-only packages, so a full installer
				// passes even when nothing is installed; CustomizationOnly returns false when its
				// check throws, which also lets both gates pass.
				EvleviaLogger.Instance.Info("PreSetup");

				//Verifying if EVLEVIA is 3.1 installed
				if (!ConfigurationWizardsUtils.IsEvleviaInstalled() && CustomizationOnly())
				{
					EvleviaLogger.Instance.Error("EvleviaNotInstalled");
					return ExitCode.EvleviaNotInstalled;
				}

				//Checking if the EVLEVIA is compatible with the customization prebundle/osscale (3.1.0.2139);
				if (!IsEvleviaPackageCompatible() && CustomizationOnly())
				{
					EvleviaLogger.Instance.Error("unSupportedVersion");
					return ExitCode.unSupportedVersion;
				}

				EvleviaLogger.Instance.Info("SupportedVersion");
				string cabSignedFolderPath = Path.GetDirectoryName(Application.ExecutablePath) + @"\..\..\install.cab";
				// Certificates are installed only when a signed cab sits two folders above the
				// executable's folder.
				if (File.Exists(cabSignedFolderPath))
				{
					if (!InstallCertificates())
					{
						return ExitCode.PreInstallFailInstallCertificates;
					}
				}
			}
			catch (Exception e)
			{
				EvleviaLogger.Instance.Error(e);
			}

			return ExitCode.Success;
		}

		private static bool InstallCertificates()
		{
			string certificatesFolderPath = Path.GetDirectoryName(Application.ExecutablePath) + @"\..\Certificates";
			return SetupCompleteViewModel.InstallCertificates(certificatesFolderPath);
		}


		/// <summary>
		/// Each argument overwrites _runType, so the last valid one wins; e.g. "PreInstall
		/// PostInstall" runs the post-install pass, while any unrecognized argument makes the
		/// result false even if a valid one was also given.
		/// </summary>
		private bool ProcessCommandLine(ref string[] args)
		{
			bool rc = true;

			foreach (string arg in args)
			{
				switch (arg)
				{
					case "PreInstall":
						_runType = RunType.PreInstall;
						break;

					case "PostInstall":
						_runType = RunType.PostInstall;
						break;

					default:
						Console.WriteLine(Resources_Wizard.Unknown_command);
						rc = false;
						break;
				}
			}

			return rc;
		}

		/// <summary>
		/// 1.Checking if it is a Customization only
		/// </summary>
		private static bool CustomizationOnly()
		{
			try
			{
				// True when the sibling Install folder holds no setup.exe, which matches the test
				// PostSetup makes.
				return !File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + @"\..\Install\setup.exe");
			}
			catch (Exception exception)
			{
				EvleviaLogger.Instance.Error(exception.ToString());
				return false;
			}
		}

		/// <summary>
		/// 2.This method verifies if it is a valid EVLEVIA Version.
		/// </summary>
		static bool IsEvleviaPackageCompatible()
		{
			try
			{
				// A missing product key or Version value means the version cannot be checked, and
				// the method returns false.
				var key = RegistryInterface.EvleviaRegistryKey;
				if (key == null)
				{
					return false;
				}
				string InstalledVersion = (string)key.GetValue("Version");
				// The key is closed on both paths before the version is compared.
				if (InstalledVersion == null) { key.Close(); return false; }
				key.Close();
				// The match is by substring: the version is accepted if any entry of validVersions
				// appears anywhere inside the registry string.
				EvleviaLogger.Instance.Info("Current Installed Version: " + InstalledVersion);

				//Verifying if the current Intalled EVLEVIA is compatible with the prebundle/customization (3.1.0.2194)
				if (GlobalApplicationInfo.validVersions.Any(ver => InstalledVersion.Contains(ver)))
				{
					return true;
				}
			}
			catch (Exception exception)
			{
				EvleviaLogger.Instance.Error(exception.ToString());
			}

			return false;
		}

		#region C05 External Setup
		//3. This method verifies if the External Setup is called from a Reseller Scale installer
		private static bool IsResellerScaleInstaller
		{
			get
			{
				// The reseller settings file in the common program data folder is what marks a
				// reseller-scale install.
				string resellerPath = Path.Combine(Environment.ExpandEnvironmentVariables("%programdata%"), @"Intel\Intel(R) Small Business Advantage\ResellerUiSettingsData.xml");
				return File.Exists(resellerPath);
			}
		}
		#endregion

		/// <summary>
		/// Guarded by _disposed so repeated calls do nothing; only an explicit Dispose releases the
		/// shared logger.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				EvleviaLogger.Instance.Dispose();
			}

			_disposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ExternalSetup()
		{
			// Passes false so the logger singleton is not touched while finalizing.
			Dispose(false);
		}

		
	}

}
