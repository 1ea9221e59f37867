/*
 * Assembles the start-screen tool list from three sources and puts it in order. LoadIntelApps
 * seeds the list from DefaultApplets. It skips optional entries according to what the service
 * returns and adds some entries only after an install check. GetIsvApplicationsData reads
 * service-registered entries, and MergeThirdPartyAndPreBundle and MergeApplications pass each
 * candidate to AddApplicationToAppletsIfNeeded. That method first tries to match a built-in view
 * model by Guid, and otherwise validates the entry as a partner tool and wraps it in a new view
 * model. SortApplications then orders the result by the stored priority table. DefaultApplets is
 * shared static state and must be set before LoadIntelApps runs, and ValidateApp rewrites
 * LaunchCommand on the caller's model.
 */
namespace Intel.EVLEVIA.UI
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Intel.EVLEVIA.Common;
    using Intel.EVLEVIA.Common.Configuration;
    using Intel.EVLEVIA.Common.Contracts;
    using Intel.EVLEVIA.Common.UI.Properties;
    using Intel.EVLEVIA.Common.UI.ViewModels;
    using Intel.EVLEVIA.Security.Authenticode;
    using Intel.EVLEVIA.ServiceManager.Common;
    using Intel.EVLEVIA.ServiceManager.Common.WMI;
    using Intel.EVLEVIA.ThirdPartyApp.UI;
    using Intel.EVLEVIA.ThirdPartyApp.UI.ViewModel;
    using Intel.EVLEVIA.UI.Services;
    using Intel.EVLEVIA.Utils;
    using ServiceManager = Intel.EVLEVIA.ServiceManager.Common.ServiceManager;

    /// <summary>
    /// apps loading utilities class
    /// </summary>
    public static class AppletsManager
    {
        /// <summary>
        /// Gets or sets AppletsViewModel.DefaultApplets.
        /// </summary>
        public static IEnumerable<object> DefaultApplets;

        /// <summary>
        /// Applications that are loaded only when they are not listed by the service
        /// </summary>
        public static List<Guid> OptionalApplets = new List<Guid>
            {
                GlobalApplicationInfo.WirelessDisplayGuid,
                GlobalApplicationInfo.UsbBlockerGuid,
                GlobalApplicationInfo.SmartConnectGuid,
                GlobalApplicationInfo.ConnectCenterGuid,
                GlobalApplicationInfo.BackupRecoverGuid,
                GlobalApplicationInfo.EnergySaverGuid,
                GlobalApplicationInfo.IntelAppUpGuid,
                GlobalApplicationInfo.IntelAntiTheftGuid,
            };

        /// <summary>
        /// Ordering applications according to Priority table
        /// </summary>
        /// <param name="applets">List of all applications</param>
        /// <returns>
        /// A sorted list of objects
        /// </returns>
        public static List<object> SortApplications(List<ApplicationViewModelBase> applets)
        {
            // The entries of ApplicationsPriority, in their stored order, decide the display
            // position of every Guid they list.
            var uiAllApplicationsData = UiAllApplicationsData.LoadOrder();
            var applicationsPriority = uiAllApplicationsData.ApplicationsPriority;
            // Collects the non-null applets whose Guid the priority table does not list; they keep
            // their incoming order and go after the ranked ones. Example: table [B, A, C] and
            // applets [A, X, B] give [X] here.
            List<ApplicationViewModelBase> appletsToAdd = applets.Where(app => app != null && applicationsPriority.All(appPriority => appPriority.ApplicationGUID != app.Guid)).ToList();
            List<ApplicationViewModelBase> tmpApplets = new List<ApplicationViewModelBase>();

            // Walking the table rather than the applets makes table order win: the example above
            // yields [B, A], and C is skipped because no applet has that Guid.
            foreach (var appPriority in applicationsPriority)
            {
                // Find returns the first applet with the Guid, so a later applet with the same
                // Guid is left out of the ranked part.
                var app = applets.Find(applet => appPriority.ApplicationGUID == applet.Guid);

                if (app != null)
                {
                    // Guards against a Guid listed twice in the table, which would otherwise add
                    // the same applet twice.
                    if (tmpApplets.All(addedApp => addedApp.Guid != appPriority.ApplicationGUID))
                    {
                        tmpApplets.Add(app);
                    }
                }
            }

            // Ranked applets come first, then unranked ones, so the example gives [B, A, X]; the
            // result is returned as a list of object.
            var newAppletsList = new List<object>();
            tmpApplets.ForEach(newAppletsList.Add);
            appletsToAdd.ForEach(newAppletsList.Add);

            return newAppletsList;
        }

        /// <summary>
        /// add application to the general applications list if needed
        /// </summary>
        /// <param name="app">application to add</param>
        /// <param name="currentApplets">all current applications</param>
        /// <param name="applets">list of applications</param>
        public static void AddApplicationToAppletsIfNeeded(ApplicationModelBase app, IEnumerable<object> currentApplets, List<object> applets)
        {
            // Exceptions are logged and swallowed, so a failing entry does not stop the caller's
            // loop; that entry is simply not added.
            try
            {
                //check if default application from intel
                if (AddDefaultIntelApp(app, currentApplets, applets))
                {
                    // True means a built-in view model with this Guid was found and handled, even
                    // when its install check failed and nothing was added, so the entry is not
                    // also tried as a partner tool.
                    return;
                }

                //if custom application from partener
                AddThirdPartyApplication(app, applets);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }
        }

        /// <summary>
        /// add third party application if not exists in the general application list
        /// </summary>
        /// <param name="app">the application to add</param>
        /// <param name="applets">list of applications</param>
        public static void AddThirdPartyApplication(ApplicationModelBase app, List<object> applets)
        {
            // ValidateApp must run first: it rejects missing files and rewrites LaunchCommand to
            // an absolute path, which is the path VerifyFileTrust then checks.
            try
            {
                //if custom application from partener
                if (!ValidateApp(app))
                {
                    return;
                }

                // Only entries whose launch file passes VerifyFileTrust get a new view model; the
                // others are logged by name and left out.
                if (app.LaunchCommand != null &&
                    Authenticode.VerifyFileTrust(app.LaunchCommand))
                {
                    //add the app
                    applets.Add(CreateNewAppletViewModel(app));
                }
                else
                {
                    EvleviaLogger.Instance.Error(string.Format(SupportInfo.UnsignedCustomApp, app.ApplicationName));
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }
        }

        /// <summary>
        /// add default intel apps from config if exists
        /// </summary>
        /// <param name="app">the application</param>
        /// <param name="currentApplets">all current application</param>
        /// <param name="applets">list of applications</param>
        /// <returns>True if added successfully</returns>
        public static bool AddDefaultIntelApp(ApplicationModelBase app, IEnumerable<object> currentApplets, List<object> applets)
        {
            try
            {
                // The query casts every item of currentApplets to ApplicationViewModelBase, so an
                // item of another type throws, lands in the catch below and gives false. Items
                // with an empty Guid are filtered out and can never match.
                foreach (ApplicationViewModelBase appModel in from ApplicationViewModelBase am in currentApplets where am != null && am.Guid != Guid.Empty where am.Guid == app.Guid select am)
                {
                    // A RemoteUsbUnblockGuid match is passed over; if it is the only match, the
                    // method falls through to false and the caller treats the entry as a partner
                    // tool.
                    if (app.Guid == GlobalApplicationInfo.RemoteUsbUnblockGuid)
                    {
                        continue;
                    }

                    //verify if need to check installed software
                    if (app.Guid == GlobalApplicationInfo.WirelessDisplayGuid)
                    {
                        // For each install-gated Guid the method returns true whether or not the
                        // check passes; a failed check only writes a support message.
                        if (CheckWidiOnPc())
                        {
                            applets.Add(appModel);
                        }
                        else
                        {
                            EvleviaLogger.Instance.SupportInfo(SupportInfo.WidiAppNotInstalled);
                        }

                        return true;
                    }

                    // The query filter has already made appModel.Guid equal to app.Guid, so
                    // comparing either one gives the same result.
                    if (appModel.Guid == GlobalApplicationInfo.ConnectCenterGuid)
                    {
                        if (CheckConnectCenterSWOnPc())
                        {
                            applets.Add(appModel);
                        }
                        else
                        {
                            EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.IntelAppNotInstalled, LocalizedMessages.GetUnlocalizedMessage(MessagesId.ConnectCenterNotInstall)));
                        }

                        return true;
                    }

                    if (appModel.Guid == GlobalApplicationInfo.SmartConnectGuid)
                    {
                        if (CheckIsctOnPc())
                        {
                            applets.Add(appModel);
                        }
                        else
                        {
                            EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.IntelAppNotInstalled, LocalizedMessages.GetUnlocalizedMessage(MessagesId.SMtNotInstall)));
                        }

                        return true;
                    }

                    if (appModel.Guid == GlobalApplicationInfo.IntelAntiTheftGuid)
                    {

                        if (CheckATOnPc())
                        {
                            applets.Add(appModel);
                        }
                        else
                        {
                            EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.IntelAppNotInstalled, Common.UI.Properties.Resources.ATApplicationName));
                        }

                        return true;
                    }

                    //if not check installed software for this applications and add anyway
                    applets.Add(appModel);
                    // Any other matching built-in entry is added without an install check, and
                    // returning inside the loop means only the first match counts.
                    return true;
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }

            // Reached when nothing matched, when only a RemoteUsbUnblockGuid entry matched, or
            // when an exception was caught.
            return false;
        }

        /// <summary>
        /// Determines whether the Anti Theft is installed on the specified machine.
        /// </summary>
        /// <returns>Returns true if does, else false</returns>
        private static bool CheckATOnPc()
        {
            // Joins the process's Program Files folder with a fixed relative path; only existence
            // is tested here, with no VerifyFileTrust call, unlike the other install checks.
            var atFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\McAfeeEx\\McAfeeAntiTheft\\ATLauncher.exe";
            return File.Exists(atFilePath);
        }

        /// <summary>
        /// Create a new ApplicationApplet (USer Control with all  the needed users)
        /// </summary>
        /// <param name="app">The app for the new user control</param>
        /// <returns>The new applet</returns>
        public static ApplicationViewModel CreateNewAppletViewModel(ApplicationModelBase app)
        {
            // Copies the listed fields into a fresh ApplicationModel, so reassigning a field on
            // the source model afterwards does not change the view model.
            var model = new ApplicationModel
                {
                    ApplicationName = app.ApplicationName,
                    LaunchCommand = app.LaunchCommand,
                    LaunchCommandArguments = app.LaunchCommandArguments,
                    Description = app.Description,
                    DescriptionLinkUri = app.DescriptionLinkUri,
                    DescriptionLinkText = app.DescriptionLinkText,
                    Guid = app.Guid,
                    LargeImage = app.LargeImage,
                    DescriptionImage = app.DescriptionImage,
                    IsPreBundle = app.IsPreBundle,
                    FileCertInfoObject = app.FileCertInfoObject,
                };

            // Each view model gets its own SummaryViewModel built on the same model and a new
            // ApplicationSettings instance.
            var applicationViewModel = new ApplicationViewModel(model) { SummaryViewModel = new SummaryViewModel(model, new ApplicationSettings()) };

            return applicationViewModel;
        }

        /// <summary>
        /// check the application params
        /// </summary>
        /// <param name="app">the application to check its params</param>
        /// <returns>True if params are valid</returns>
        public static bool ValidateApp(ApplicationModelBase app)
        {
            // Environment variables are expanded first, so a command such as
            // %ProgramFiles%\Tool\tool.exe resolves; FileInfo resolves a relative path against the
            // process's current directory.
            FileInfo appFullPathInfo = new FileInfo(Environment.ExpandEnvironmentVariables(app.LaunchCommand));
            if (!appFullPathInfo.Exists)
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.CustomAppwithNoCommand, app.ApplicationName));
                return false;
            }

            // The description image is optional: its size is checked only when its original string
            // is non-blank, using the path behind the image's UriSource.
            if (!StringUtils.IsTrimmedStringNullOrEmpty(app.DescriptionImageOriginalString) && !ValidationUtils.ValidateMaxImageSize(app.DescriptionImage.UriSource.IsAbsoluteUri ? app.DescriptionImage.UriSource.LocalPath : app.DescriptionImage.UriSource.OriginalString))
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.ImageSizeError, app.ApplicationName, app.DescriptionImageOriginalString));
                return false;
            }

            // The large image is checked for size on every entry that gets this far and has one.
            if (app.LargeImage != null && !ValidationUtils.ValidateMaxImageSize(app.LargeImage.UriSource.IsAbsoluteUri ? app.LargeImage.UriSource.LocalPath : app.LargeImage.UriSource.OriginalString))
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.ImageSizeError, app.ApplicationName, app.LargeImageOriginalString));
                return false;
            }

            // A link is optional, but when present it must pass IsValidwebsite; this rejection
            // writes no log entry.
            if (!StringUtils.IsTrimmedStringNullOrEmpty(app.DescriptionLinkUri) && !WindowsUtils.IsValidwebsite(app.DescriptionLinkUri.ToString()))
            {
                return false;
            }

            //update the apps path to absolute in case its not
            app.LaunchCommand = appFullPathInfo.FullName;

            // LaunchCommand has already been overwritten with the absolute path at this point and
            // stays so even if a later check fails, because the caller's model is changed in
            // place.
            if (app.LargeImage == null)
            {
                EvleviaLogger.Instance.Error(string.Format(SupportInfo.CustomApplicationWithNoIconError, app.ApplicationName));
                return false;
            }

            if (string.IsNullOrEmpty(app.ApplicationName))
            {
                EvleviaLogger.Instance.Error(LocalizedMessages.GetUnlocalizedMessage(MessagesId.ApplicationNameEmpty));
                return false;
            }

            bool status = true;

            // Limits come from GetMaxLengthOfField per field type, and each later line is joined
            // with &&, so the first exceeded limit fixes the result. Optional fields pass when
            // blank. Example: a description one character over its limit makes status false, and
            // no later limit matters. None of these length failures is logged.
            status = app.Description.Length <= ValidationUtils.GetMaxLengthOfField(FieldType.DescriptionField);
            status = status && (StringUtils.IsTrimmedStringNullOrEmpty(app.DescriptionLinkText) || !(app.DescriptionLinkText.Length > ValidationUtils.GetMaxLengthOfField(FieldType.LinkTextField)));
            status = status && (StringUtils.IsTrimmedStringNullOrEmpty(app.DescriptionLinkUri) || !(app.DescriptionLinkUri.ToString().Length > ValidationUtils.GetMaxLengthOfField(FieldType.LinkUriField)));
            // Compares the absolute path set above, not the text the entry supplied, so a short
            // relative command can exceed the limit once it is expanded.
            status = status && app.LaunchCommand.Length <= ValidationUtils.GetMaxLengthOfField(FieldType.LaunchCommandField);
            status = status && (StringUtils.IsTrimmedStringNullOrEmpty(app.LaunchCommandArguments) || !(app.LaunchCommandArguments.Length > ValidationUtils.GetMaxLengthOfField(FieldType.LaunchCommandArgumentsField)));

            return status;
        }

        /// <summary>
        /// Determines whether the WIDI is installed on the specified machine.
        /// </summary>
        /// <returns>Returns true if does, else false</returns>
        public static bool CheckWidiOnPc()
        {
            // Both candidates join the drive from GetcurrentWininstalledDrive with a relative path
            // from resources; the 64-bit location is tried first.
            FileInfo win64WidiFileInfo = new FileInfo(WindowsUtils.GetcurrentWininstalledDrive() + Resources.Win64_IntelWiDiWidget_exe);
            FileInfo win32WidiFileInfo = new FileInfo(WindowsUtils.GetcurrentWininstalledDrive() + Resources.Win32_IntelWiDiWidget_exe);

            // A file that exists but fails VerifyFileTrust does not count, and the 32-bit location
            // is still tried.
            if (win64WidiFileInfo.Exists &&
                Authenticode.VerifyFileTrust(win64WidiFileInfo.FullName))
            {
                return true;
            }

            if (win32WidiFileInfo.Exists &&
                Authenticode.VerifyFileTrust(win32WidiFileInfo.FullName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the Isct compponents  is installed on the specified machine.
        /// </summary>
        /// <returns>Returns true if does, else false</returns>
        public static bool CheckIsctOnPc()
        {
            // The ProgramFiles folder depends on process bitness. If the folder is missing there,
            // the same path in the other Program Files folder is tried, so C:\Program
            // Files\... becomes C:\Program Files (x86)\... and the other way round.
            string isctPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Intel\\Intel(R) Smart Connect Technology Agent";

            //check if x64 
            if (!Directory.Exists(isctPath))
            {
                isctPath = isctPath.Contains("Program Files (x86)")
                    ? isctPath.Replace("Program Files (x86)", "Program Files")
                    : isctPath.Replace("Program Files", "Program Files (x86)");
                if (!Directory.Exists(isctPath))
                {
                    return false;
                }
            }

            string isctModernUiExe = Path.Combine(isctPath, "ISCTModernUI.exe");

            // The modern UI executable alone is enough when it exists and passes VerifyFileTrust.
            if (File.Exists(isctModernUiExe) && Authenticode.VerifyFileTrust(isctModernUiExe))
            {
                return true;
            }

            // Otherwise the wizard executable, the control executable and the connect DLL must all
            // exist and pass VerifyFileTrust; any one missing or failing gives false.
            string iSCTWizardExe = Path.Combine(isctPath, "iSCTWizard.exe");
            string iSCTControlExe = Path.Combine(isctPath, "iSCTControl.exe");

            //check if the files exist
            if (!File.Exists(iSCTWizardExe) || !File.Exists(iSCTControlExe))
            {
                return false;
            }

            //check the certeficates
            if (!Authenticode.VerifyFileTrust(iSCTWizardExe) || !Authenticode.VerifyFileTrust(iSCTControlExe))
            {
                return false;
            }

            string isctDll32 = Path.Combine(isctPath, "iSCTConnect.dll");
            
            if (!File.Exists(isctDll32) || !Authenticode.VerifyFileTrust(isctDll32))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the Connect Center is installed on the specified machine.
        /// </summary>
        /// <returns>Returns true if does, else false</returns>
        public static bool CheckConnectCenterSWOnPc()
        {
            string registryPath = @"Software\Intel\WirelessCCD";
            string binPathKey = @"PROSetBinDir";
            // Windows version 8 or later selects the first file name, and older versions select
            // the second.
            string connectCenterName = WindowsVersion.Version >= OperatingSystemVersion.Windows8 ? "IntelConnectCenter.exe" : "ccdash.exe";

            try
            {
                // OpenSubKey returns null for a missing key, and GetValue returns null for a
                // missing value, so either case throws on the next call; the catch-all turns that,
                // like a denied access, into false.
                string binPathValue;
                using (Microsoft.Win32.RegistryKey acpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    binPathValue = acpKey.GetValue(binPathKey).ToString();
                }

                // The registry value is joined by plain concatenation, so it must end with a
                // separator: "C:\Bin\" plus "ccdash.exe" works, while "C:\Bin" gives
                // C:\Binccdash.exe and fails the existence check.
                connectCenterName = binPathValue + connectCenterName;

                if (!File.Exists(connectCenterName))
                {
                    return false;
                }

                // Unlike the other install checks, this one compares the file's signature root
                // against a fixed hash instead of calling VerifyFileTrust.
                if (!Authenticode.VerifyFileSignatureRootHash(connectCenterName, Authenticode.IntelConnectCenterHash))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retreive isv applications data 
        /// </summary>
        /// <returns>ISVApplications collection</returns>
        public static List<ApplicationModelBase> GetIsvApplicationsData()
        {
            List<ApplicationModelBase> isvAppletsCollection = new List<ApplicationModelBase>();

            try
            {
                // The service query runs through ServiceGetInstancesRestarter; if it throws, the
                // error is logged and an empty list is returned.
                var isvApplications = EvleviaServiceController.ServiceGetInstancesRestarter<IsvCarouselApplications.IsvCarouselApplicationsCollection>(IsvCarouselApplications.GetInstances); 

                foreach (IsvCarouselApplications isvApplication in isvApplications)
                {
                    // Each entry has its own try, so a bad entry is logged and skipped while the
                    // rest still load. Examples are a Guid string that fails to parse or a link
                    // that isn't an absolute Uri.
                    try
                    {
                        // Empty image strings become null images. Image strings may be relative or
                        // absolute, but the link Uri must be absolute. Certificate info costs one
                        // more service call per entry.
                        isvAppletsCollection.Add(new ApplicationModelBase
                        {
                            ApplicationName = isvApplication.ApplicationName,
                            Description = isvApplication.Description,
                            LaunchCommand = isvApplication.LaunchCommand,
                            LaunchCommandArguments = isvApplication.LaunchCommandArguments,
                            LargeImage = string.IsNullOrEmpty(isvApplication.LargeImage) ? null : new BitmapImage(new Uri(isvApplication.LargeImage, UriKind.RelativeOrAbsolute)),
                            DescriptionImage = string.IsNullOrEmpty(isvApplication.DescriptionImage) ? null : new BitmapImage(new Uri(isvApplication.DescriptionImage, UriKind.RelativeOrAbsolute)),
                            DescriptionLinkText = isvApplication.DescriptionLinkText,
                            DescriptionLinkUri = string.IsNullOrEmpty(isvApplication.DescriptionLinkUri) ? null : new Uri(isvApplication.DescriptionLinkUri),
                            Guid = new Guid(isvApplication.Guid),
                            FileCertInfoObject = GetIsvAppFileCerificateInfo(isvApplication.Guid)
                        });
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error("Failed to add an isv application");
                        EvleviaLogger.Instance.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error("Failed to add isv applications");
                EvleviaLogger.Instance.Error(ex);
            }

            return isvAppletsCollection;
        }

        /// <summary>
        /// Gets a specified isv application certificate info
        /// </summary>
        /// <param name="guid">guid</param>
        /// <returns>Signature info object</returns>
        private static Intel.EVLEVIA.Security.Authenticode.FileCertInfo GetIsvAppFileCerificateInfo(string guid)
        {
            var status = Status.InvalidParameter;
            string serializedCertificateInfo = string.Empty;
            // The delegate captures both locals; the out parameter writes
            // serializedCertificateInfo when ServiceRestarter invokes the action.
            Action actionToPerform = new Action(delegate
                                                     {
                                                         status = (Status) IsvCarouselApplications.GetIsvApplicationCertificateInfo(guid, out serializedCertificateInfo);
                                                     });

            EvleviaServiceController.ServiceRestarter(actionToPerform);
            
            // An empty string, including the case where the delegate never assigned it, means no
            // certificate info and yields null.
            if (serializedCertificateInfo == string.Empty)
            {
                return null;
            }

            return (FileCertInfo)StringSerializer.DeserializeObject(serializedCertificateInfo, typeof(FileCertInfo));
        }

        /// <summary>
        /// merge the pre-bundle applets with third party applets
        /// </summary>
        /// <param name="thirdPartyApplets">third party applets list</param>
        /// <param name="isvApplets">isv Applets list</param>
        /// <param name="currentApplets">all current apps</param>
        /// <param name="applets">list of General applications</param>
        public static void MergeThirdPartyAndPreBundle(IEnumerable<ApplicationModelBase> thirdPartyApplets, List<ApplicationModelBase> isvApplets, IEnumerable<object> currentApplets, List<object> applets)
        {
            // Each third-party entry is passed to AddApplicationToAppletsIfNeeded exactly once.
            // Service entries whose Guid matches no pre-bundled third-party entry are not added
            // here.
            foreach (var thirdPartyApp in thirdPartyApplets)
            {
                // A pre-bundled third-party entry is replaced by the service entry with the same
                // Guid. That entry keeps its own command, description, link and certificate info
                // but takes the third-party name and large image. The service entry is changed in
                // place, so the caller's isvApplets list sees the new values.
                if (isvApplets.Any(isvApp => isvApp != null && thirdPartyApp.IsPreBundle && isvApp.Guid == thirdPartyApp.Guid))
                {
                    var temp = isvApplets.Find(isvTmpApp => isvTmpApp != null && isvTmpApp.Guid == thirdPartyApp.Guid);
                    if (temp != null)
                    {
                        temp.ApplicationName = thirdPartyApp.ApplicationName;
                        temp.LargeImage = thirdPartyApp.LargeImage;

                        AddApplicationToAppletsIfNeeded(temp, currentApplets, applets);
                    }
                }
                else
                {
                    AddApplicationToAppletsIfNeeded(thirdPartyApp, currentApplets, applets);
                }
            }
        }

        /// <summary>
        /// check the application params
        /// </summary>
        /// <param name="app">the application to check its params</param>
        /// <returns>True if params are valid</returns>
        public static bool ValidateBottomApp(ApplicationModelBase app)
        {
            // A LaunchCommand that passes IsValidwebsite is kept as it is. Anything else is
            // treated as a file path that is expanded, must exist and is rewritten to its absolute
            // form.
            if (StringUtils.IsTrimmedStringNullOrEmpty(app.LaunchCommand) || !WindowsUtils.IsValidwebsite(app.LaunchCommand))
            {
                FileInfo appFullPathInfo = new FileInfo(Environment.ExpandEnvironmentVariables(app.LaunchCommand));
                if (!appFullPathInfo.Exists)
                {
                    return false;
                }

                //update the apps path to absolute in case its not
                app.LaunchCommand = appFullPathInfo.FullName;
            }

            // A large image is required in both cases; unlike ValidateApp, no image-size or length
            // limits apply here.
            if (app.LargeImage == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds entries from DefaultApplets to applets, skipping the Guids in
        /// appsIdToLoadFromMainFolder and adding some only after an install check. DefaultApplets
        /// must be set before the call, and its items are cast to ApplicationViewModelBase.
        /// </summary>
        internal static void LoadIntelApps(List<object> applets)
        {
            ServiceManager manager = new ServiceManager();
            IEnumerable<Guid> appsIdToLoadFromMainFolder = new List<Guid>();
            try
            {
                //intel app up is an addon to the master file
                appsIdToLoadFromMainFolder = new List<Guid> { GlobalApplicationInfo.IntelAppUpGuid };
                // The set holds the single Guid assigned just above before the service is asked,
                // so if GetIntelApps throws, only that Guid is skipped and the loop still runs.
                var appsFromMainFolder = manager.GetIntelApps();

                if (File.Exists(GlobalApplicationInfo.ApplicationDataPath + UiAllApplicationsData.IntelCwFileName) ||
                    File.Exists(GlobalApplicationInfo.ApplicationDataPath + UiAllApplicationsData.IntelApplicationFileName))
                {
                    // When either data file exists, the set becomes every optional Guid that the
                    // service did not return, ignoring null service entries. Example: if the
                    // service returns only WirelessDisplayGuid, every other optional Guid is
                    // skipped below, while WirelessDisplayGuid goes on to its install check.
                    appsIdToLoadFromMainFolder = OptionalApplets.Where(optionalApp => appsFromMainFolder.All(app => app == null || app.Guid != optionalApp)).ToList();
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }

            foreach (ApplicationViewModelBase am in from ApplicationViewModelBase am in DefaultApplets where am != null && am.Guid != Guid.Empty select am)
            {
                // Guids in the set, RemoteUsbUnblockGuid and ConnectCenterGuid are never added by
                // this method.
                if (appsIdToLoadFromMainFolder.Contains(am.Guid) || am.Guid == GlobalApplicationInfo.RemoteUsbUnblockGuid || am.Guid == GlobalApplicationInfo.ConnectCenterGuid)
                {
                    continue;
                }

                if (am.Guid == GlobalApplicationInfo.WirelessDisplayGuid)
                {
                    // When IsEvleviaIntegratedWithIEC returns true, this entry and the
                    // SmartConnectGuid entry are left out without running their install checks.
                    if (DiscoveryZoneHandler.IsEvleviaIntegratedWithIEC())
                    {
                        continue;
                    }

                    AddWiDiApp(applets, am);
                }
                else if (am.Guid == GlobalApplicationInfo.SmartConnectGuid)
                {
                    if (DiscoveryZoneHandler.IsEvleviaIntegratedWithIEC())
                    {
                        continue;
                    }

                    AddSmartConnectApp(applets, am);
                }
                else if (am.Guid == GlobalApplicationInfo.IntelAntiTheftGuid)
                {
                    AddAntiTheftApp(applets, am);
                }
                else
                {
                    if (am.Guid == GlobalApplicationInfo.PcHealthGuid)
                    {
                        // The name is overwritten on the model held by the shared DefaultApplets
                        // entry, so later readers of that list see the new name too.
                        am.Application.ApplicationName = GlobalApplicationInfo.PcHealthAppName;
                    }

                    applets.Add(am);
                }
            }
        }

        /// <summary>
        /// Adds the view model only when CheckATOnPc finds the launcher file; otherwise it writes a
        /// support message and adds nothing.
        /// </summary>
        private static void AddAntiTheftApp(List<object> applets, ApplicationViewModelBase am)
        {
            if (CheckATOnPc())
            {
                applets.Add(am);
            }
            else
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.IntelAppNotInstalled, Common.UI.Properties.Resources.ATApplicationName));
            }
        }

        /// <summary>
        /// Adds the view model only when CheckIsctOnPc passes; otherwise it writes a support
        /// message.
        /// </summary>
        private static void AddSmartConnectApp(List<object> applets, ApplicationViewModelBase am)
        {
            if (CheckIsctOnPc())
            {
                applets.Add(am);
            }
            else
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.IntelAppNotInstalled, LocalizedMessages.GetUnlocalizedMessage(MessagesId.SMtNotInstall)));
            }
        }

        /// <summary>
        /// Adds the view model only when the registry lookup and root-hash check in
        /// CheckConnectCenterSWOnPc pass; otherwise it writes a support message.
        /// </summary>
        private static void AddConnectCenterApp(List<object> applets, ApplicationViewModelBase am)
        {
            if (CheckConnectCenterSWOnPc())
            {
                applets.Add(am);
            }
            else
            {
                EvleviaLogger.Instance.SupportInfo(string.Format(SupportInfo.IntelAppNotInstalled, LocalizedMessages.GetUnlocalizedMessage(MessagesId.ConnectCenterNotInstall)));
            }
        }

        /// <summary>
        /// Adds the view model only when one of the two CheckWidiOnPc locations passes; otherwise
        /// it writes a support message.
        /// </summary>
        private static void AddWiDiApp(List<object> applets, ApplicationViewModelBase am)
        {
            if (CheckWidiOnPc())
            {
                applets.Add(am);
            }
            else
            {
                EvleviaLogger.Instance.SupportInfo(SupportInfo.WidiAppNotInstalled);
            }
        }

        /// <summary>
        /// Passes each candidate whose Guid is not yet in newAppletsList to
        /// AddApplicationToAppletsIfNeeded. Every non-null item of newAppletsList must be an
        /// ApplicationViewModelBase because of the cast. The list grows during the loop, so a
        /// second candidate with an added Guid is skipped, but a rejected candidate does not block
        /// a later one with the same Guid.
        /// </summary>
        internal static void MergeApplications(IEnumerable<ApplicationModelBase> appletsToAdd, IEnumerable<object> currentApplets, List<object> newAppletsList)
        {
            foreach (var applet in appletsToAdd)
            {
                if (!newAppletsList.Any(tmpApp => tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == applet.Guid))
                {
                    AddApplicationToAppletsIfNeeded(applet, currentApplets, newAppletsList);
                }
            }
        }
    }
}
