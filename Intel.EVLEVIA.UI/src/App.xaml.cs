/*
 * Starts the main UI application. It enforces a single instance, reads the startup flags
 * (-minimized, -lang, -configure, returnuri=), sets up logging and culture, and then passes a
 * series of gates: guest login, unsupported platform, expiry, service start, minimum platform and
 * service readiness. Each gate can end the process. It then runs the MEF bootstrapper over a fixed
 * list of assemblies and composes this App, whose import callback merges resource dictionaries and
 * builds the applet list. Once composition is done, the main view model loads its configuration,
 * handles the unconfigured service and the licences, and starts its listener.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Extensions;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.Internal;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.Utils;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Intel.EVLEVIA.Common.UI.Services;

namespace Intel.EVLEVIA.UI
{
    using ServiceManager = Intel.EVLEVIA.ServiceManager.Common.ServiceManager;

    internal sealed partial class App : Application, IApplicationService, IPartImportsSatisfiedNotification, IDisposable
    {
        /// <summary>
        /// Handed to SafeCode.TestSafeCode in OnStartup.
        /// </summary>
        private static readonly List<string> UnmanagedAssemblies = new List<string>();

        /// <summary>
        /// Assembly file names the bootstrapper catalogs; the constructor fills it and
        /// BootstrapApplication assigns it to CatalogFiles. Because it is static, each App
        /// constructed adds another copy of every name.
        /// </summary>
        private static List<string> MefLoadedAssemblies = new List<string>();
        /// <summary>
        /// Exit code for an unsupported platform and for failed composition.
        /// </summary>
        private const int UnsupportedOperatingSystemErrorCode = 100;
        /// <summary>
        /// Exit code for a failed service start, a disposed object during bootstrap, or any other
        /// bootstrap error.
        /// </summary>
        internal const int UnhandledCriticalException = 200;
        /// <summary>
        /// Exit code of a second instance after it forwards its arguments to the running one.
        /// </summary>
        private const int MultipleInstanceRunningError = 300;
		/// <summary>
		/// Exit code when the application has expired.
		/// </summary>
		private const int AppHasExpired = 400;
		public const int LicenseWasNotAccepted = 500;
        /// <summary>
        /// Minutes passed to EvleviaServiceController.Start in OnStartup.
        /// </summary>
        private const int WaitForServiceStartOnUiStartUpInMinutes = 3;

		private Bootstrapper<RunableApp> _applicationBootstrap;
		/// <summary>
		/// Also serves as a built-once flag for Applets: it stays null until the first get builds
		/// the list.
		/// </summary>
		private UiAllApplicationsData _uiAllApplicationsData;
		private string _originalUICultureStr;

		private IsSbtWatcher _isSbtWatcher;

		/// <summary>
		/// Backing store for Applets: it first holds the view models MEF sets through the setter,
		/// then the merged and sorted list the getter builds.
		/// </summary>
		private IEnumerable<object> _applets;

		/// <summary>
		/// Static so that ApplicationInitializationEnded can close it; null for minimized starts
		/// and after it has been closed.
		/// </summary>
		public static SplashScreen SplashScreen;

		public static string NotSbtArgument = "-NotSbt";

		/// <summary>
		/// True when started with -minimized; it skips the splash screen and the licence prompt,
		/// and makes composition failures shut down without a message.
		/// </summary>
		public static bool RunMinimized { get; private set; }
        public static bool LicenseWasShown { get; set; }

        /// <summary>
        /// Value of the first returnuri= argument, lowercased, or null; see GetReturnUri.
        /// </summary>
        public static string ReturneUri { get; set; }

        [Import]
        public MainViewModel ViewModel { get; private set; }

#pragma warning disable 0649
        [ImportMany("ApplicationResources")]
        public IEnumerable<ResourceDictionary> ApplicationResources { get; set; }

        [ImportMany("ApplicationViewModel")]
		public IEnumerable<object> Applets {
			get {
				// Built on the first get only, starting from the service's UI applications. When
				// the service is not configured, only signed ones are kept, and if they cannot be
				// fetched the failure is logged and building goes on with an empty list. Bundled
				// apps are loaded into the applications list. Third-party apps are then merged
				// with the service list and with the MEF-imported view models in _applets, and the
				// result is sorted.
				if(_uiAllApplicationsData == null) {
					_uiAllApplicationsData = new UiAllApplicationsData();
					List<ApplicationModelBase> applicationModelBaseList = new List<ApplicationModelBase>();
					ServiceManager serviceManager = new ServiceManager();
					List<object> applications = new List<object>();
					try
					{
						applicationModelBaseList = serviceManager.GetAllUiApplications();
						if (!serviceManager.IsServiceConfigured())
						{
							applicationModelBaseList = applicationModelBaseList.Where(app => app.IsSigned).ToList();
						}
					}
					catch (Exception ex)
					{
						EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
					}
					AppletsManager.LoadIntelApps(applications);
					List<ApplicationModelBase> isvApps = AppletsManager.GetIsvApplicationsData();

					AppletsManager.MergeThirdPartyAndPreBundle(applicationModelBaseList, isvApps, _applets, applications);
					AppletsManager.MergeApplications(isvApps, _applets, applications);
					_applets = AppletsManager.SortApplications(applications.Cast<ApplicationViewModelBase>().ToList());
				}
				return _applets;
			}
			set
			{
				// The imported view models are also handed to AppletsManager as its defaults.
				_applets = value;
				AppletsManager.DefaultApplets = value;
			}
		}

#pragma warning restore 0649

		private IEnumerable<BottomAppViewModel> BottomApps
		{
			get
			{
				// Holds at most one item: the hybrid app, when LoadHybridBottomApp returns one.
				List<BottomAppViewModel> bottomAppViewModelList = new List<BottomAppViewModel>();

				BottomAppViewModel bottomAppViewModelHybrid = LoadHybridBottomApp();

				if (bottomAppViewModelHybrid != null)
				{
					bottomAppViewModelList.Add(bottomAppViewModelHybrid);
				}

				return bottomAppViewModelList;
			}
		}

	    public App()
		{
			// May need to remove based on platform. Mtp/Wireless display aren't supported.
		    if (PlatformFeatureManager.Instance.MyPlatform != Platform.Mtp)
		    {
                // ReSharper disable once StringLiteralTypo
                MefLoadedAssemblies.Add("Intel.EVLEVIA.WirelessDisplay.UI.dll");
                // ReSharper disable once StringLiteralTypo
                MefLoadedAssemblies.Add("Intel.EVLEVIA.SmartConnect.UI.dll");
            }

			// ReSharper disable StringLiteralTypo
			MefLoadedAssemblies.Add("Intel.EVLEVIA.EnergySaver.UI.dll");
			// Every platform gets the assemblies below; the original UI culture is recorded after
			// them, before SetUiCulture changes the thread's culture.
			MefLoadedAssemblies.Add("Intel.EVLEVIA.EnergySaver.Common.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.Utils.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.BackupRecover.UI.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.Common.UI.dll");
			MefLoadedAssemblies.Add("IntelSmallBusinessAdvantage.exe");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.HealthCenter.UI.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.ConnectCenter.UI.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.AppUp.UI.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.ServiceManager.Common.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.UsbBlocker.UI.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.SoftwareMonitor.UI.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.UsbBlocker.Common.dll");
			MefLoadedAssemblies.Add("Intel.EVLEVIA.SoftwareMonitor.Common.dll");
            MefLoadedAssemblies.Add("Intel.EVLEVIA.PCHealthCenter.Common.dll");
            MefLoadedAssemblies.Add("Intel.EVLEVIA.BackupRecover.Common.dll");
            MefLoadedAssemblies.Add("Intel.EVLEVIA.ThirdPartyApp.UI.dll");
            MefLoadedAssemblies.Add("Intel.EVLEVIA.AntiTheft.UI.dll");
			// ReSharper restore StringLiteralTypo
			_originalUICultureStr = CultureInfo.CurrentUICulture.Name;
		}

		private BottomAppViewModel LoadHybridBottomApp()
		{
			// Logs and returns null in these cases: the hybrid settings lack an image or a launch
			// command, a non-website launch command names a missing or untrusted file, or anything
			// throws (for example, an image path that is not an absolute URI).
			try
			{
				HybridSettingsData hybridSettingsData = HybridSettingsData.Load(
									string.Format(Common.UI.Properties.Resources.MainViewModel_windowDescription, GlobalApplicationInfo.ProductName),
									LocalizedMessages.GetMessage(MessagesId.LoadingSettings_Failed));
				if(StringUtils.IsTrimmedStringNullOrEmpty(hybridSettingsData.HybridImageOriginalString) ||
					StringUtils.IsTrimmedStringNullOrEmpty(hybridSettingsData.HybridLaunchCommand))
				{
					return null;
				}

				FileInfo file;
				// Launch commands that are valid websites skip these checks; anything else is
				// taken as a file path that must exist and pass the Authenticode trust check.
				if(StringUtils.IsTrimmedStringNullOrEmpty(hybridSettingsData.HybridLaunchCommand) || !WindowsUtils.IsValidwebsite(hybridSettingsData.HybridLaunchCommand))
				{
					file = new FileInfo(hybridSettingsData.HybridLaunchCommand);

					if (!file.Exists)
					{
						EvleviaLogger.Instance.Error(string.Format(SupportInfo.HybridBottomAppNotExists, hybridSettingsData.HybridImageTooltip));
						return null;
					}

					if (!Authenticode.VerifyFileTrust(hybridSettingsData.HybridLaunchCommand))
					{
						EvleviaLogger.Instance.Error(string.Format(SupportInfo.HybridBottomAppInvalidSignature, hybridSettingsData.HybridImageTooltip));
						return null;
					}
				}


				// A blank tooltip or argument string becomes an empty string.
				string Tooltip = (StringUtils.IsTrimmedStringNullOrEmpty(hybridSettingsData.HybridImageTooltip) ? "" : hybridSettingsData.HybridImageTooltip);
				string LaunchCommandArguments = (StringUtils.IsTrimmedStringNullOrEmpty(hybridSettingsData.HybridLaunchCommandArguments) ? "" : hybridSettingsData.HybridLaunchCommandArguments);

				return new BottomAppViewModel
				{
					Icon = new BitmapImage(new Uri(hybridSettingsData.HybridImageOriginalString, UriKind.Absolute)),
					Tooltip = Tooltip,
					LaunchCommand = hybridSettingsData.HybridLaunchCommand,
					LaunchCommandArguments = LaunchCommandArguments,
					AutomationId = @"HybridAppUp"
				};
			}
			catch (Exception ex)
			{
				EvleviaLogger.Instance.Error(ex, SupportInfo.HybridBottomAppLoadingFails);
			}
			return null;
		}

		internal static string GetReturnUri(string[] args)
		{
			try
			{
				foreach (string arg in args.Where(arg => arg.Contains("returnuri=")))
				{
					string[] whichLinkToOpen = arg.ToLowerInvariant().Split(new[] {"returnuri="}, StringSplitOptions.RemoveEmptyEntries);
					return whichLinkToOpen[whichLinkToOpen.Length - 1];
				}
			}
			catch (Exception e)
			{
				EvleviaLogger.Instance.Error(e, "Failed to retrieve return uri.");
				EvleviaLogger.Instance.Error(e);
			}

			return null;
		}

        
        protected override void OnExit( ExitEventArgs e )
        {
            base.OnExit( e );
            // Null only if OnStartup ended before BootstrapApplication ran.
            if( _applicationBootstrap != null )
            {
                _applicationBootstrap.Shutdown();
            }
        }


        [SuppressMessage("ReSharper", "LocalizableElement")]
		protected override void OnStartup(StartupEventArgs e)
        {
            EvleviaLogger.Instance.SupportInfo("starting");
            
            // Runs first, so that a second instance forwards its arguments and exits with 300
            // before any other setup.
            ShutdownIfMultipleInstances(e);

            RunMinimized = e.Args.Contains("-minimized");
			
			ResizableWindow.IsFirstActivation = RunMinimized;

            ReturneUri = GetReturnUri(e.Args);

            // Error sink shared by the safe-code check, the signed catalog and the localization
            // resource check: an OK-only message box with the Hand icon.
            Action<string, string> onError = (message, caption) => MessageBox.Show(
                message, caption, MessageBoxButton.OK,
                MessageBoxImage.Hand);

            SafeCode.TestSafeCode(UnmanagedAssemblies, onError);
	        SignedCatalog.OnError = onError;
			
			EvleviaLogger.Instance.Init(LocalizedMessages.GetMessage(NonLocalizedMessagesId.UserInter));

            // Stays empty when SetUiCulture throws; the watcher, the localization check and the
            // service culture switch all receive this value.
            var cultureStr = "";
            try
            {
                cultureStr = SetUiCulture(e);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }

            ShutdownIfGuest();
            
            // The splash screen is skipped for minimized starts.
            if (!RunMinimized)
            {
                OpenSplashScreen();
            }

            // -NotSbt shows the unsupported-platform message and ends the process at once with -1.
            if (e.Args.Contains(NotSbtArgument))
            {
                MessageBoxView.Error(Common.UI.Properties.Resources.App_Shutdown_UnsupportedPlatform, false);
                EvleviaLogger.Instance.Critical($"{nameof(NotSbtArgument)}: " + Common.UI.Properties.Resources.App_Shutdown_UnsupportedPlatform);
                Environment.Exit(-1);
            }
 
            EvleviaLogger.Instance.SupportInfo("start watching for platform not supported");
            StartWatchingForPlatformNotSupported(cultureStr);
            EvleviaLogger.Instance.SupportInfo("end watching for platform not supported");

            SafeCode.TestSafeLocalizationResources(cultureStr, onError);
			
			EvleviaLogger.Instance.SupportInfo("starting Event Logs , Windows Task scheduler services");
			// Starts the event log service and, only when that succeeds, the task scheduler
			// service.
			if (WindowsServiceAPIs.StartService(WindowsServiceAPIs.EventLogServiceName, 1))
			{
				WindowsServiceAPIs.StartService(WindowsServiceAPIs.TaskSchedulerServiceName, 1);
			}
			EvleviaLogger.Instance.SupportInfo("end starting Event Logs , Windows Task scheduler services");

			// Expiry requests a shutdown and returns, so nothing after this line runs.
			if (ShutdownIfExpired()) return;

            EvleviaLogger.Instance.SupportInfo("wait for EVLEVIA service start");
		    // The product service's start is retried through RetryIfFail; if it still fails, the
		    // process ends with exit code 200.
		    if (!EvleviaServiceController.RetryIfFail(() => EvleviaServiceController.Start(WaitForServiceStartOnUiStartUpInMinutes), 3000, 2))
		    {
				MessageBoxView.Error(Common.UI.Properties.Resources.App_Shutdown_UnsupportedPlatform);
				EvleviaLogger.Instance.SupportInfo(SupportInfo.StartEVLEVIAServiceFails);
				EvleviaLogger.Instance.SupportInfo(SupportInfo.PlatformNotSupported);
                Environment.Exit(UnhandledCriticalException);
            }
            EvleviaLogger.Instance.SupportInfo("end wait for EVLEVIA service start");

            // Switches the service to the culture string chosen above.
            SwitchServiceCulture(cultureStr);
			
			ShutdownIfMinimumPlatformNotMet();

            EvleviaLogger.Instance.SupportInfo("wait for service ready");
            // Blocks until the service reports ready, for up to five minutes; base startup and the
            // global exception handler come only after that.
            WaitForServiceInizialization();
            EvleviaLogger.Instance.SupportInfo("end wait for service ready");
            base.OnStartup( e );
            EvleviaLogger.Instance.SupportInfo("end base on startup");
            DispatcherUnhandledException += GlobalExceptionHandler.UnhandledExceptionHandler;

            // On failure BootstrapApplication requests a shutdown but still returns here; a null
            // ViewModel or container stops the rest of startup.
            BootstrapApplication();
            if (ViewModel == null || _applicationBootstrap.Container == null)
            {
                return;
            }

            ViewModel.LoadConfiguration();
            ViewModel.SelectItemFromCommandLine(e.Args);

            EvleviaLogger.Instance.Verbose("Check Unconfigure");
            // The unconfigured check runs after the configuration is loaded and may lead on to the
            // licences and the settings window.
            CheckUnconfigure(ShowLicensesAndRedirectToSettingsWindow, e.Args.Contains("-configure"));

            ViewModel.StartIsvListenerWorker();
        }

        /// <summary>
        /// When the service is configured, initializes CCF and, if that succeeds, sends this
        /// machine's associate data to the service; every exception is swallowed.
        /// </summary>
        private static void InitCcf()
        {
            try
            {
                CcfOperationsMng mng = CcfOperationsMng.Instance;
                ServiceManager sm = new ServiceManager();
                if (sm.IsServiceConfigured())
                {
                    EvleviaLogger.Instance.Verbose("in Init the CCF");
                    if (mng.InitCCF())
                    {
                        string myAsyDataStr = mng.GetMyAssociateData();
                        sm.CCF_UpdateMyData(myAsyDataStr);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Polls the ready flag every 250 ms against a five-minute budget, which is about 1200
        /// polls. The budget counts only the sleeps, so slow calls stretch the real wait. If the
        /// service never reports ready, the user gets the unsupported-platform message and the
        /// process exits with -1.
        /// </summary>
        private void WaitForServiceInizialization()
        {
            var timeLimit = TimeSpan.FromMinutes(5);
            var serviceManager = new ServiceManager();
            while (timeLimit > TimeSpan.Zero)
            {
                EvleviaLogger.Instance.SupportInfo("check if service ready");
                try
                {
                    if (serviceManager.IsServiceReady())
                    {
                        EvleviaLogger.Instance.SupportInfo("Service is Ready");
                        return;
                    }
                    EvleviaLogger.Instance.SupportInfo("Service is not Ready");
                }
                catch (ManagementException ex)
                {
                    //The WMI provider is still starting.   
                    EvleviaLogger.Instance.Error(ex);
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex, @"Failed to get is ready flag from the service");
                }
                Thread.Sleep(250);
                timeLimit = timeLimit.Subtract(TimeSpan.FromMilliseconds(250));
            }

            EvleviaLogger.Instance.Error(@"Failed to get is ready flag from the service");
            MessageBoxView.Error(Common.UI.Properties.Resources.App_Shutdown_UnsupportedPlatform);
            EvleviaLogger.Instance.SupportInfo(SupportInfo.PlatformNotSupported);
            Environment.Exit(-1);
        }

        /// <summary>
        /// If the watcher fails to construct, the error is logged and startup goes on without it;
        /// Dispose releases it.
        /// </summary>
        private void StartWatchingForPlatformNotSupported(string cultureStr)
        {
            try
            {
                _isSbtWatcher = new IsSbtWatcher(cultureStr);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Guest logins exit with the numeric value of the message id as the exit code; the
        /// unlocalized text is logged and the localized one is shown.
        /// </summary>
        private void ShutdownIfGuest()
        {
            if (ProcessUtils.IsGuest)
            {
                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.MainWindow_UnsupportLogin), GlobalApplicationInfo.NonLocalizedProductName));
                MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.MainWindow_UnsupportLogin), GlobalApplicationInfo.ProductName));
                Environment.Exit(Convert.ToInt32(MessagesId.MainWindow_UnsupportLogin));
            }
        }

        private void OpenSplashScreen()
        {
            SplashScreen = new SplashScreen
            {
                DataContext = new SplashScreenViewModel()
            };
            SplashScreen.Show();
        }

		/// <summary>
		/// Sets OpenConfigurationSettings first: a null result returns with it still true, and
		/// false clears it. Licences are shown unless the main window is minimized while the flag
		/// is false, in which case they count as passed. For example, a configured service calls
		/// back with false, so a normal window shows the licences and a minimized one skips them.
		/// After they pass, password setup opens if the flag is set, and then the flag is reset.
		/// </summary>
		private void ShowLicensesAndRedirectToSettingsWindow(bool? result)
        {
            try
            {
                ViewModel.OpenConfigurationSettings = true;
                if (!result.HasValue) return;
                if (!result.Value)
                {
                    ViewModel.OpenConfigurationSettings = false;
                    EvleviaLogger.Instance.Verbose("Setting ViewModel.OpenConfigurationSettings = false");
                }
                bool test = true;
                if (Application.Current.MainWindow.WindowState != WindowState.Minimized || ViewModel.OpenConfigurationSettings)
                {
                    EvleviaLogger.Instance.Verbose("Showing licenses");
                    test = ViewModel.ShowLicenses();
                }

                if (test)
                {
                    EvleviaLogger.Instance.Verbose("Pass licenses");
                    if (ViewModel.OpenConfigurationSettings)
                    {
                        var settingsService = new Services.ApplicationSettings();
                        settingsService.CheckConfiguredAndDirectToSetPasswordDialog();
                        ViewModel.OpenConfigurationSettings = false;
                    }

                    // The check-for-update menu item is enabled only for administrators, and only
                    // when the tray icon and its menu exist and have enough items to reach that
                    // index.
                    if (Views.MainWindow.NotifyIcon != null &&
                        Views.MainWindow.NotifyIcon.NotifyIcon != null &&
                        Views.MainWindow.NotifyIcon.NotifyIcon.ContextMenuStrip != null &&
                        Views.MainWindow.NotifyIcon.NotifyIcon.ContextMenuStrip.Items.Count > NotificationIcon.CheckForUpdateIndex)
                    {
                        Views.MainWindow.NotifyIcon.NotifyIcon.ContextMenuStrip.Items[NotificationIcon.CheckForUpdateIndex].Enabled =
                            WindowsUtils.IsUserAdmin();

                    }
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.CheckUnconfigureFails);
            }
        }

		/// <summary>
		/// Only an unconfigured service with an administrator user leads anywhere but
		/// callback(false). With -configure the callback gets true at once; otherwise the
		/// unconfigured popup is shown, passing the callback along, unless it should not show or
		/// the user chose never to be reminded. If anything throws, the error is logged and the
		/// callback is not called.
		/// </summary>
		private void CheckUnconfigure(Action<bool?> callback, bool alwaysOpenSettingsWindow)
        {
            try
            {
                var serviceManager = new ServiceManager();
                var isConfigured = serviceManager.IsServiceConfigured();
                if (!isConfigured)
                {
                    if (WindowsUtils.IsUserAdmin())
                    {
                        if (alwaysOpenSettingsWindow)
                        {
                            EvleviaLogger.Instance.Verbose("Redirecting to settings window");
                            callback(true);
                            return;
                        }
                        if (ViewModel.IsShowUnconfigurePopup() && !AllUsersGuiData.Instance.NeverRemindEvleviaUnconfigured)
                        {
                            EvleviaLogger.Instance.Verbose("Showing is Configured message");
                            ViewModel.OpenConfigurationSettings = true;
                            ViewModel.ShowUnconfigureEvleviaPopup(callback);
                            return;
                        }
                    }
                    else
                    {
                        EvleviaLogger.Instance.Verbose("User is not admin - cannot configure");
                    }
                }
                callback(false);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.CheckUnconfigureFails);
            }
        }

        /// <summary>
        /// Minimized starts count the licences as accepted without showing them.
        /// </summary>
        private bool AcceptEula()
        {
            if (RunMinimized)
            {
                return true;
            }
            return ViewModel.ShowLicenses();
        }
        
        /// <summary>
        /// Hides and closes the splash screen and clears the field, so a second call does nothing.
        /// </summary>
        internal static void ApplicationInitializationEnded()
        {
            if (SplashScreen != null)
            {
                SplashScreen.Hide();
                SplashScreen.Close();
                SplashScreen = null;
            }
        }
        
        /// <summary>
        /// Returns the UI culture name in use, which OnStartup passes on as its culture string. Mtp
        /// forces en-US for both cultures, but the Language feature, when present, starts again
        /// from the original cultures and applies -lang. For example, -lang fr-FR returns fr-FR if
        /// it is supported and en-US if not; en-US is also returned when setting the culture fails.
        /// </summary>
        private string SetUiCulture(StartupEventArgs e)
        {
            var cultureUiStr = _originalUICultureStr;
            var cultureStr = CultureInfo.CurrentCulture.Name;
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.Mtp)
            {
                cultureUiStr = @"en-US";
                cultureStr = cultureUiStr;
            }
            if (PlatformFeatureManager.Instance.HasFeature(PlatformFeature.Language))
            {
                cultureUiStr = _originalUICultureStr;
                cultureStr = CultureInfo.CurrentCulture.Name;
                // The value after each -lang wins in turn, so the last one counts, and a trailing
                // -lang is ignored.
                for (int i = 0; i < e.Args.Count(); i++)
                {
                    if (e.Args[i].Equals("-lang"))
                    {
                        try
                        {
                            if (e.Args.Count() > i + 1)
                            {
                                i++;
                                cultureUiStr = e.Args[i];
                            }
                        }
                        catch (Exception ex)
                        {
                            EvleviaLogger.Instance.Error(ex);
                        }
                    }
                }

                var tempCultureStr = cultureUiStr;
                var currLanguageIsSupported = LocalizationHelper.SupportedLanguages.Any(lang => lang.Equals(tempCultureStr, StringComparison.InvariantCultureIgnoreCase));
                if (!currLanguageIsSupported)
                {
                    EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.SetCultureFails, tempCultureStr));
                    cultureUiStr = @"en-US";
                }
                // TLH is checked against the requested name, so it replaces whatever the support
                // check above chose.
                if (tempCultureStr.Equals("TLH", StringComparison.CurrentCultureIgnoreCase))
                {
                    GlobalApplicationInfo.IsKlingonLang = true;
                    cultureUiStr = @"zu-ZA"; //Klingon not supported by c#
                }
            }

            // Fallback chain: the requested UI culture with the current formatting culture, then
            // an en-US UI culture, then en-US for both; the last try is not caught.
            try
            {
                SetCulture(cultureUiStr, cultureStr);
            }
            catch
            {
                EvleviaLogger.Instance.Error(string.Format(SupportInfo.SetCultureFails, cultureUiStr));
                try
                {
                    SetCulture(@"en-US", cultureStr);
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex, string.Format(SupportInfo.SetCultureFails, @"en-US"));
                    SetCulture(@"en-US", @"en-US");
                }
                cultureUiStr = @"en-US";
            }

            // Settings are reloaded only after the culture has been set.
            UiSettingsData.Reload(false);
            return cultureUiStr;
        }


        /// <summary>
        /// Applies the UI culture to the shared resources, LocalizedMessages and this thread, and
        /// the formatting culture to the default Language of all WPF elements.
        /// </summary>
        private static void SetCulture(string cultureUiStr, string cultureStr)
        {
            Common.UI.Properties.Resources.Culture = new CultureInfo(cultureUiStr);
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(cultureStr)));
            LocalizedMessages.Culture = new CultureInfo(cultureUiStr);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureUiStr);
        }
        
        public void BootstrapApplication()
        {
            // The bootstrapper is created once; later calls reuse it.
            if (_applicationBootstrap == null)
            {
                _applicationBootstrap = new Bootstrapper<RunableApp>();
            }
            try
            {
                _applicationBootstrap.CatalogFiles = MefLoadedAssemblies;
                _applicationBootstrap.Run();
                // Composition fills this App's imports and calls OnImportsSatisfied. It is skipped
                // when an unrecoverable error was flagged or no container exists, which leaves
                // ViewModel null for OnStartup to check.
                if (!GlobalApplicationInfo.UnRecoverableErrorFound && _applicationBootstrap.Container != null)
                {
                    AttributedModelServices.ComposeParts(_applicationBootstrap.Container, this);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access denied ends the app with the guest-login message and its id as the exit
                // code.
                EvleviaLogger.Instance.Error(ex, string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.MainWindow_UnsupportLogin), GlobalApplicationInfo.NonLocalizedProductName));
                MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.MainWindow_UnsupportLogin), GlobalApplicationInfo.ProductName));
                Shutdown(Convert.ToInt32(MessagesId.MainWindow_UnsupportLogin));
            }
            catch (CompositionException composEx)
            {
                EvleviaLogger.Instance.Error(composEx);
                // Every composition error is logged; minimized starts then shut down with 100
                // silently, and other starts show the init-failed message first.
                if (composEx.Errors != null)
                {
                    foreach (CompositionError error in composEx.Errors)
                    {
                        EvleviaLogger.Instance.Error(error.Description);
                    }
                }


                if (RunMinimized)
                {
                    Shutdown(UnsupportedOperatingSystemErrorCode);
                }
                else
                {
                    MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.MainWindow_UiInitFailed), GlobalApplicationInfo.ProductName));
                    EvleviaLogger.Instance.SupportInfo(LocalizedMessages.GetUnlocalizedMessage(MessagesId.MainWindow_UiInitFailed));
                    Shutdown(UnsupportedOperatingSystemErrorCode);
                }
            }
            catch (ObjectDisposedException ex)
            {
                EvleviaLogger.Instance.Error(ex);
                Shutdown(UnhandledCriticalException);
            }
            catch(Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.MainWindow_UiLoadError), GlobalApplicationInfo.NonLocalizedProductName));
                MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.MainWindow_UiLoadError), GlobalApplicationInfo.ProductName));
                Shutdown(UnhandledCriticalException);
            }
        }

        private static void ShutdownIfMinimumPlatformNotMet()
        {
            try
            {
                // On an unsupported platform, shows a message, requests a shutdown and exits the
                // process at once with 100; security exceptions are logged and rethrown, and other
                // exceptions propagate.
                var isPlatformSupported = DependencyChecker.IsPlatformSupported;
                if (isPlatformSupported)
                {
                    return;
                }

                EvleviaLogger.Instance.SupportInfo("shutting down - minimum platform not met");
                MessageBoxView.Error(Common.UI.Properties.Resources.App_Shutdown_UnsupportedPlatform);
                EvleviaLogger.Instance.SupportInfo(SupportInfo.PlatformNotSupported);
                Current.Shutdown(UnsupportedOperatingSystemErrorCode);
                Environment.Exit(UnsupportedOperatingSystemErrorCode);
            }
            catch (System.Security.SecurityException ex)
            {
                EvleviaLogger.Instance.Error(ex);
                throw;
            }
        }

        private static void ShutdownIfMultipleInstances(StartupEventArgs e)
        {
            try
            {
                // A security exception is logged and rethrown; any other failure is logged and
                // startup goes on as a single instance.
                var isAnotherInstanceRunning = MultipleInstanceChecker.IsMultipleInstanceRunning();
                if (isAnotherInstanceRunning)
                {
                    MultipleInstanceChecker.SendSingleInstanceMessage(e.Args);
                    Environment.Exit(MultipleInstanceRunningError);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                EvleviaLogger.Instance.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }

        }

        private static void SwitchServiceCulture(string cultureStr)
        {
            try
            {
                // Failures are logged and ignored.
                var sm = new ServiceManager();
                sm.SwitchServiceCulture(cultureStr);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }
		
        private static bool ShutdownIfExpired()
        {
            if (Conditions.IsExpired())
            {
                MessageBoxView.Error(Common.UI.Properties.Resources.App_ShutdownIfExpired);
                EvleviaLogger.Instance.SupportInfo(SupportInfo.ShutdownIfExpired);
                Application.Current.Shutdown(AppHasExpired);
                return true;
            }
            return false;
        }


        void IPartImportsSatisfiedNotification.OnImportsSatisfied()
        {
            // Dictionaries are merged before the applets are wired, and both happen during
            // composition.
            MergeResourceDictionaries();
            SetAppletsItemSelectionDelegate();
        }
        
        private void SetAppletsItemSelectionDelegate()
        {
            // The first access to Applets builds the list. Each applet gets the main view model's
            // selection handler and its position as SortOrder (0, 1, 2 and so on, in sorted
            // order). Every item must be an ApplicationViewModelBase or the loop throws.
            Applets.Count().Out("Applets imported");
            int count = 0;
            foreach (ApplicationViewModelBase applet in Applets)
            {
                applet.ItemSelected = ViewModel.OnItemSelected;
                applet.SortOrder = count;
                count++;
            }
            "Applet ItemSelected delegates set".Out();

            ViewModel.SetApplets(Applets);
            ViewModel.SetBottomApps(BottomApps);
        }
        
        private void MergeResourceDictionaries()
        {

            "ResourceDictionaries imported".Out();
            foreach (var dictionary in ApplicationResources)
            {
                Resources.MergedDictionaries.Add(dictionary);
            }
            "ResourceDictionaries merged".Out();
        }
        
#region dtor/Dipose

        private bool _disposed;
		
		/// <summary>
		/// The watcher is disposed only on an explicit Dispose; the finalizer passes false and
		/// touches no other object, and _disposed makes repeat calls do nothing.
		/// </summary>
		private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
				if (_isSbtWatcher != null)
				{
					_isSbtWatcher.Dispose();
					_isSbtWatcher = null;
				}
            }

            _disposed = true;
        }
        ~App()
        {
            Dispose(false);
        }

		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
#endregion dtor/Dispose

        #region IApplicationService Implementation

        /// <summary>
        /// These IApplicationService members forward to this Application's own Shutdown, Resources
        /// and DispatcherUnhandledException.
        /// </summary>
        void IApplicationService.Shutdown()
        {
            Shutdown();
        }
		
        void IApplicationService.Shutdown(int exitCode)
        {
            Shutdown(exitCode);
        }
		
        ResourceDictionary IApplicationService.Resources
        {
            get { return Resources; }
        }

        event DispatcherUnhandledExceptionEventHandler IApplicationService.DispatcherUnhandledException
        {
            add { DispatcherUnhandledException += value; }
            remove { DispatcherUnhandledException -= value; }
        }

        #endregion
    }
}
