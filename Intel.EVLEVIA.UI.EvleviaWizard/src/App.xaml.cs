/*
 * Starts the configuration wizard. It refuses users without admin rights, then prepares logging,
 * any imported setup package and the UI culture. It checks that the wizard is compatible and
 * whether the product is installed, then asks the user to accept the licence. Only after
 * acceptance does it run the MEF bootstrapper, and it composes its parts on the dispatcher while a
 * progress dialog is open before showing the main window. Composition calls OnImportsSatisfied,
 * which tells the shell view model whether the product was installed at start, seeds its data
 * folder when it was not, and loads the settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Extensions;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.UI.ConfigurationWizard.Internal;
using Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels;
using Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels.Shell;
using Intel.EVLEVIA.UI.ConfigurationWizard.Views.Shell;
using Microsoft.Win32;
using Intel.EVLEVIA.UI.ConfigurationWizard.Properties;

namespace Intel.EVLEVIA.UI.EvleviaWizard
{
    /// <summary>
    /// Interaction logic for App.xaml 
    /// </summary>
    sealed partial class App : IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Exit code used when the user lacks administrator rights.
        /// </summary>
        private const int UnsupportedOperatingSystemErrorCode = 100;
        /// <summary>
        /// Exit code used when the product is not installed and the user declines to go on.
        /// </summary>
        private const int EvleviaNotInstalledErrorCode = 101;

        /// <summary>
        /// Created only after the licence is accepted; it stays null if startup ends earlier, which
        /// OnExit checks.
        /// </summary>
        private Bootstrapper<RunableApp> _applicationBootstrap;
        /// <summary>
        /// UI culture of the thread when the app was constructed; SetUiCulture uses it as the
        /// default when no -lang argument is given.
        /// </summary>
        private readonly string _originalUICultureStr;
        /// <summary>
        /// Starts true and is cleared only when the product is missing and the user chooses to go
        /// on; OnImportsSatisfied reads it after composition.
        /// </summary>
        private bool _evleviaInstalledUponWizardStart = true;
        
        public App()
        {
            _originalUICultureStr = CultureInfo.CurrentUICulture.Name;
        }

        // ReSharper disable UnusedAutoPropertyAccessor.Local
        [Import]
        ShellViewModel ViewModel { get; set; }
        // ReSharper restore UnusedAutoPropertyAccessor.Local

        [ImportMany("ApplicationResources")]
        IEnumerable<ResourceDictionary> ApplicationResources { get; set; }

        #region Overriden methods

        /// <summary>
        /// Handles App Startup event.
        /// </summary>
        /// <param name="e">Startup event arguments.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Admin rights are checked before the logger is initialized, so this refusal is not
            // logged.
            if (!ProcessUtils.IsUserAdmin)
            {
                MessageBoxView.WizardError(LocalizedMessages.GetMessage(MessagesId.AdminRightsRequired));
                Current.Shutdown(UnsupportedOperatingSystemErrorCode);
                return;
            }

            // The log folder is created before the logger is initialized; any failure here is
            // swallowed and startup goes on.
            try
            {
                var logFolder = GlobalApplicationInfo.ApplicationDataPath + "\\Logs";
                if (!System.IO.Directory.Exists(logFolder))
                {
                    System.IO.Directory.CreateDirectory(logFolder);
                }
            }
            catch {}

            EvleviaLogger.Instance.Init("AllaBex");

            // An /import argument extracts the setup package to the temp folder, where
            // ShellViewModel.Load later looks for an imported theme's settings.
            if (e.Args.Contains("/import"))
            {
                ConfigurationWizardViewModelBase.ExtractSetupToTempFolder(e);
            }

            SetUiCulture(e);

            // With the default shutdown mode, closing the confirmation or licence dialog (the only
            // windows so far) would end the application; explicit shutdown keeps it running until
            // the main window exists.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            if (!ConfigurationWizardsUtils.IsEvleviaWizardCompatible())
            {
                MessageBoxView.WizardError(Resources_Wizard.NotCompatibleWizard);
                Current.Shutdown();
                return;
            }

            if (!IsEVLEVIAInstalled())
            {
                // The result is read right after WizardConfirm returns, so the callback must have
                // run by then; a null result counts as a decline, the same as false.
                bool confirmationResult = true;
                // Settings are reloaded with forceLight for the confirmation and reloaded without
                // it right after.
                UiSettingsData.Reload(forceLight: true);
                MessageBoxView.WizardConfirm(Resources_Wizard.StartingWizardWithEvleviaNotInstalledMessage,
                                             msgResult =>
                                                 {
                                                     if (!msgResult.HasValue || !msgResult.Value)
                                                     {
                                                         confirmationResult = false;
                                                     }
                                                 });
                UiSettingsData.Reload(forceLight: false);
                if (!confirmationResult)
                {
                    Current.Shutdown(EvleviaNotInstalledErrorCode);
                    return;
                }
                _evleviaInstalledUponWizardStart = false;
            }

            var licenseAgreementView = new IntelLicenseAgreementView { DataContext = new IntelLicenseAgreementViewModel() };
            licenseAgreementView.ShowDialog();
            // A DialogResult of null (window closed) or false ends the app with the default exit
            // code; only the accept command sets it to true.
            if (!licenseAgreementView.DialogResult.HasValue || !licenseAgreementView.DialogResult.Value)
            {
                Current.Shutdown();
                return;
            }
            // From here the app ends when the main window closes; ShowMainWindowsOnStart is off
            // because the main window is shown only after the progress dialog.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            BootstraApplicationStart();

            // The progress dialog calls this once loaded; BeginInvoke queues the composition, so
            // it runs inside the dialog's modal loop rather than before the dialog appears.
            Action<Window> onWindowLoaded =
                window =>
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
                                                                                                  {
                                                                                                      // BootstrapApplicationLoading must be called on Dispatcher thread  
                                                                                                      BootstrapApplicationLoading();
                                                                                                      return null;
                                                                                                  }), null);
            var progressBarDialogView = new ProgressBarDialogView(onWindowLoaded)
            {
                DataContext = new ProgressBarDialogViewModel()
            };
            // ShowDialog blocks until the progress dialog closes; only then is the main window
            // shown.
            progressBarDialogView.ShowDialog();
            progressBarDialogView.Close();
            MainWindow.Show();
        }

        /// <summary>
        /// The product counts as installed when its key under HKLM Software can be opened; a
        /// missing key or any exception counts as not installed.
        /// </summary>
        bool IsEVLEVIAInstalled()
        {
            try
            {
                using (var localMachineRegKey = Registry.LocalMachine.OpenSubKey("Software\\Intel\\Intel(R) Small Business Advantage"))
                {
                    return localMachineRegKey != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Handles exit event.
        /// </summary>
        /// <param name="e">Exit event arguments</param>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            if (_applicationBootstrap != null)
            {
                _applicationBootstrap.Shutdown();
            }
        }
        
        #endregion

        /// <summary>
        /// Creates Bootstrapper for Wizard
        /// </summary>
        private void BootstraApplicationStart()
        {
            // If Run throws, the error is shown and logged, but startup still goes on to the
            // progress dialog.
            _applicationBootstrap = new Bootstrapper<RunableApp> { ShowMainWindowsOnStart = false };
            try
            {
                _applicationBootstrap.Run();
            }
            catch (Exception e)
            {
                MessageBoxView.WizardError(string.Format(LocalizedMessages.GetMessage(MessagesId.StartApplicationError), GlobalApplicationInfo.ProductName));
                EvleviaLogger.Instance.Error(e);
            }
        }

        /// <summary>
        /// Composes Part Container, handles dependecies and updates resources. 
        /// </summary>
        void BootstrapApplicationLoading()
        {
            try
            {
                // Fills this App's imports (ViewModel, ApplicationResources) from the container,
                // which calls OnImportsSatisfied before the dictionaries are merged.
                AttributedModelServices.ComposeParts(_applicationBootstrap.Container, this);
                MergeResourceDictionaries();
            }
            catch (Exception e)
            {
                MessageBoxView.WizardError(string.Format(LocalizedMessages.GetMessage(MessagesId.StartApplicationError), GlobalApplicationInfo.ProductName));
                EvleviaLogger.Instance.Error(e);
            }
        }

        private void SetUiCulture(StartupEventArgs e)
        {
            var uiCultureStr = _originalUICultureStr;
            var cultureStr = CultureInfo.CurrentCulture.Name;

            // The value after each -lang is taken in turn, so the last one wins, and a trailing
            // -lang with nothing after it is ignored; for example, the args /import pkg -lang
            // fr-FR give fr-FR.
            for (var i = 0; i < e.Args.Count(); i++)
            {
                if (e.Args[i].Equals("-lang"))
                {
                    try
                    {
                        if (e.Args.Count() > i + 1)
                        {
                            i++;
                            uiCultureStr = e.Args[i];
                        }
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex);
                    }
                }
            }

            var existingUiCultureStr = uiCultureStr;
            // Unsupported names fall back to en-US; the match ignores case, so fr-fr matches
            // fr-FR.
            if (!LocalizationHelper.SupportedLanguages.Any(lang => lang.Equals(existingUiCultureStr, StringComparison.InvariantCultureIgnoreCase)))
            {
                EvleviaLogger.Instance.Error(string.Format(SupportInfo.SetCultureFails, existingUiCultureStr));
                uiCultureStr = "en-US";
            }

            // Fallback chain: the chosen UI culture with the current formatting culture, then an
            // en-US UI culture, then en-US for both; the last try is not caught.
            try
            {
                SetCulture(uiCultureStr, cultureStr);
            }
            catch
            {
                EvleviaLogger.Instance.Error(string.Format(SupportInfo.SetCultureFails, uiCultureStr));
                try
                {
                    SetCulture("en-US", cultureStr);
                }
                catch (Exception exception)
                {
                    EvleviaLogger.Instance.Error(exception, string.Format(SupportInfo.SetCultureFails, "en-US"));
                    SetCulture("en-US", "en-US");
                }
            }

            ResellerUiSettingsData.Reload();
        }

        static void SetCulture(string cultureUIStr, string cultureStr)
        {
            // The UI culture goes to the shared resources, LocalizedMessages and this thread; the
            // formatting culture goes only to the default Language of all WPF elements.
            Intel.EVLEVIA.Common.UI.Properties.Resources.Culture = new CultureInfo(cultureUIStr);
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(cultureStr)));

            LocalizedMessages.Culture = new CultureInfo(cultureUIStr);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureUIStr);
        }

        public void OnImportsSatisfied()
        {
            // The main window's DataContext is set even when the import is null; everything after
            // it needs the view model.
            Current.MainWindow.DataContext = ViewModel;
            if (ViewModel != null)
            {
                ViewModel.CurrentProduct = Product.SynoLor;
                ViewModel.IsSynoLorInstalled = _evleviaInstalledUponWizardStart;
                // When the product was missing at start, ACLs are cleared on the app data folder
                // and the product's program data files are copied into it before Load reads
                // settings from there; errors are logged and Load still runs.
                if (!_evleviaInstalledUponWizardStart)
                {
                    try
                    {
                        FileSystemAccessControl.ClearFolderAcls(GlobalApplicationInfo.ApplicationDataPath);
                        ConfigurationWizardsUtils.CopyFilesWithOverWrite(ConfigurationWizardsUtils.SynoLorProgramDataFolder, 
                                                                         GlobalApplicationInfo.ApplicationDataPath);
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex);
                    }
                }

                ViewModel.Load();
            }
        }

        private void MergeResourceDictionaries()
        {
            "ResourceDictionaries imported".Out();
            // Imported dictionaries are added in import order, so a later one overrides the keys
            // of an earlier one.
            foreach (var resourceDictionary in ApplicationResources)
            {
                Resources.MergedDictionaries.Add(resourceDictionary);
            }

            "ResourceDictionaries merged".Out();
        }
    }
}
