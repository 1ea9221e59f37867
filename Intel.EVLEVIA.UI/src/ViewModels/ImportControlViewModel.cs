/*
 * Reads an encrypted settings profile from disk, finds a password that decrypts it, and then
 * imports the settings areas the user leaves selected. SelectImportFile stores the file bytes in
 * _encryptedProfileData and calls CheckProfile. CheckProfile sets encryptionPassword, gets the
 * profile status and per-area state from the service manager, and ends in
 * DisplayCheckProfileDialog, which shows the selection page. ImportProfile imports in-process
 * behind a progress dialog or through a launched helper, fills ImportErrorList and shows the
 * result page. The page flags, the cached ImportApps list and the password are shared by all
 * steps, so a file must be chosen and checked before an import runs.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.IsvSdk.Common;

#endregion

namespace Intel.EVLEVIA.UI.ViewModels
{
    using ServiceManager = Intel.EVLEVIA.ServiceManager.Common.ServiceManager;

    internal partial class ImportControlViewModel : ViewModelBase, IDisposable
    {
        #region Private members

        /// <summary>
        /// Outcome of the last ImportProfile call. StatusIcon, StatusText, ImportSucceed and
        /// ImportNotSucceed are all derived from it and are re-raised after each import.
        /// </summary>
        private bool _importSucceed;
        /// <summary>
        /// Page flags. Each getter forces the other two flags to false when its own flag reads
        /// true, so at most one page stays shown after the bindings read them.
        /// </summary>
        private bool _showInitialPage;
        private bool _showSelectionPage;
        private bool _showResultPage;

        /// <summary>
        /// hold CCF data
        /// </summary>
        private readonly EvleviaCcfColleague _myCcfData;
        
        /// <summary>
        /// holds a reference to an event handler
        /// </summary>
        private RefreshServiceStatusHandler _refreshServiceStatus;

        /// <summary>
        /// Raw flag from the profile check. The public IsCcfNoteVisible getter also requires CCF
        /// data and the connect-center check.
        /// </summary>
        private bool _isCcfNoteVisible;
        #endregion

        /// <summary>
        /// One row of the area list. AppSelected holds the user's choice, IsEnabled lets a row be
        /// disabled, and IsActive decides whether the row is offered at all.
        /// </summary>
        public class ImportUiApp
        {
            public Guid AppID { get; set; }
            public bool AppSelected { get; set; }
            public string AppImage { get; set; }
            public string AppName { get; set; }

            public bool IsEnabled { get; set; }
            public bool IsActive { get; set; }
        }

        /// <summary>
        /// A per-area failure for the result page. Only entries whose ErrorMessage is filled in
        /// SetAllErrorNotifications reach ImportErrorList.
        /// </summary>
        public class ImportErrorNotification
        {
            public Guid AppID { get; set; }
            public string ErrorMessage { get; set; }
            public string ErrorIcon { get; set; }
        }

        /// <summary>
        /// _importErrorList is replaced only when an import reports errors. _importApps is the
        /// lazily built cache behind ImportApps and becomes null again whenever the initial page is
        /// set or a profile is checked.
        /// </summary>
        private List<ImportErrorNotification> _importErrorList;
        private List<ImportUiApp> _importApps;

        /// <summary>
        /// Raw bytes of the chosen file, kept as they were read. Every decrypt and service call
        /// receives them unchanged, and they are replaced only when another file is picked.
        /// </summary>
        private byte[] _encryptedProfileData;
        /// <summary>
        /// Host name reported by the profile check. An empty or whitespace value hides the
        /// exported-from line.
        /// </summary>
        private string _profileExportedFrom;

        /// <summary>
        /// Event object, to be used by all the components that want to be notified
        /// when services properties have changed
        /// </summary>
        public event RefreshServiceStatusHandler RefreshServiceStatus
        {
            // Delegate.Combine and Delegate.Remove give multicast add and remove on the private
            // field, so ImportProfile can invoke every subscriber after a single null check.
            add { _refreshServiceStatus = (RefreshServiceStatusHandler)Delegate.Combine(_refreshServiceStatus, value); }
            remove { _refreshServiceStatus = (RefreshServiceStatusHandler)Delegate.Remove(_refreshServiceStatus, value); }
        }

        #region public properties
        public bool ShowInitialPage
        {
            get
            {
                // Reading this property while it is true forces the selection and result flags to
                // false, and each of those setters raises its own change notification.
                if (_showInitialPage)
                {
                    ShowSelectionPage = false;
                    ShowResultPage = false;
                }
                return _showInitialPage;
            }
            set
            {
                _showInitialPage = value; 
                // Going back to the initial page drops the cached area list, so the next
                // ImportApps read rebuilds it from fresh service status.
                if (_showInitialPage)
                    _importApps = null; // recreate the apps list
                NotifyPropertyChanged("ShowInitialPage");
            }
        }

        public bool ShowSelectionPage
        {
            get
            {
                // Same rule as ShowInitialPage: a true read clears the other two page flags.
                if (_showSelectionPage)
                {
                    ShowInitialPage = false;
                    ShowResultPage = false;
                }
                return _showSelectionPage;
            }
            set
            {
                _showSelectionPage = value;
                NotifyPropertyChanged("ShowSelectionPage");
            }
        }

        public bool ShowResultPage
        {
            get
            {
                // Same rule again: a true read clears the initial and selection flags.
                if (_showResultPage)
                {
                    ShowInitialPage = false;
                    ShowSelectionPage = false;
                }
                return _showResultPage;
            }
            set 
            { 
                _showResultPage = value; 
                NotifyPropertyChanged("ShowResultPage"); 
            }
        }


        /// <summary>
        /// handles if EVLEVIA name visibility
        /// </summary>
        public bool IsCcfNoteVisible
        {
            get
            {
                // All three conditions are checked again on every read. The note shows only when
                // the profile check set the flag, CCF data exists and the connect-center software
                // is found on this PC.
                return _isCcfNoteVisible && _myCcfData != null && AppletsManager.CheckConnectCenterSWOnPc();
            }
            set
            {
                _isCcfNoteVisible = value;
                NotifyPropertyChanged("IsCcfNoteVisible");
            }

        }


        public string EvleviaNameIdentification
        {
            get
            {
                // Each read decrypts the associate data again through GetUserCcfIdentification. If
                // the user or the name is missing, the localized not-defined text is used in
                // parentheses.
                EvleviaAssociate user = GetUserCcfIdentification();
                string name = (user != null && user.CcfAssociateName != null) ? user.CcfAssociateName : string.Format("({0})", Resources.ImportControl_Not_defined);
                return string.Format(Resources.ImportEvleviaNameIdentification, name);
            }
        }

        public BitmapImage Avatar
        {
            get
            {
                EvleviaAssociate user = GetUserCcfIdentification();
                // No associate or no avatar bytes gives null, so the bound image shows nothing.
                // There is no default picture.
                if (user == null || user.CcfAssociateAvatar == null)
                    return null;
                return WindowsUtils.CreateBitmapImageFromByteArray(user.CcfAssociateAvatar);
            }
        }

        /// <summary>
        /// Set from the host name that CheckProfile receives.
        /// </summary>
        private string EvleviaName { get; set; }

        public BitmapSource ShieldImgSource { get { return ShieldSource.ShieldImgSource; } }

        public bool ShieldVisible { get { return ShieldSource.ShieldVisible;  } }

        public BitmapImage StatusIcon
        {
            get
            {
                // The packed-resource URI is chosen by the outcome. A new BitmapImage is built on
                // every read, and ImportProfile raises the change after each import.
                Uri iconUri = new Uri(_importSucceed ? @"/Intel.EVLEVIA.Common.UI;component/Controls/Images/icon_status_successful.png"
                                                     : @"/Intel.EVLEVIA.Common.UI;component/Controls/Images/critical_small.png", UriKind.Relative);
                return new BitmapImage(iconUri);
            }
        }
        public string StatusText
        {
            get
            {
                // Localized success or failure text, chosen by the same flag as StatusIcon.
                return _importSucceed ? Resources.ImportControl_ImportSuccessfullMessage
                                      : Resources.ImportControl_UnableToImportMessage;
            }
        }
        public bool ImportSucceed { get { return _importSucceed; } }
        public bool ImportNotSucceed { get { return !_importSucceed; } }

        public List<ImportErrorNotification> ImportErrorList
        {
            get
            {
                return _importErrorList;
            }
            set
            {
                // Set only by SetAllErrorNotifications, which skips the set when there are no
                // errors. An earlier error list stays in place until new errors replace it.
                _importErrorList = value;
                NotifyPropertyChanged("ImportErrorList");
            }
        }
        #endregion

        #region Commands

        public ICommand SelectFileCommand
        {
            get
            {
                // Each read returns a new RelayCommand that wraps SelectImportFile and ignores its
                // parameter.
                return new RelayCommand(param => SelectImportFile());
            }
        }
        public ICommand ImportProfileCommand
        {
            get
            {
                // Starts ImportProfile with whatever areas are selected at that moment.
                return new RelayCommand(param => ImportProfile());
            }
        }
        public ICommand TryAgainCommand
        {
            get
            {
                // Shows the selection page again and keeps the current file, password and area
                // choices, so the user can change the selection and import again.
                return new RelayCommand(param => ShowSelectionPage = true);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lets the user pick a file, reads all of its bytes and runs CheckProfile. Any exception,
        /// including one thrown inside CheckProfile, is logged and shown as an import failure, and
        /// the screen goes back to its initial page.
        /// </summary>
        private void SelectImportFile()
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();

                dialog.DefaultExt = ".xml"; // Default file extension
                // The filter string comes from localized messages, and the default extension is
                // added when the user types a name without one.
                dialog.Filter = LocalizedMessages.GetMessage(MessagesId.IMPORT_EXPORT_FILTER); // Filter files by extension

                // Process open file dialog box results 
                if (dialog.ShowDialog() == true)
                {
                    // Open document
                    string filename = dialog.FileName;
                    // Setting ImportFileName raises SelectedFileName. The full path is also what
                    // EnrollImportProfile later passes to the helper.
                    ImportFileName = filename;
                    byte[] importedFileData;
                    using (var fsSource = File.OpenRead(ImportFileName))
                    {
                        // The buffer is sized to the full stream length, so it holds the whole
                        // file.
                        importedFileData = new byte[fsSource.Length];
                        fsSource.Read(importedFileData, 0, importedFileData.Length);
                        fsSource.Close();
                    }
                    // Stored before CheckProfile runs, because every decrypt and service call
                    // reads this field.
                    _encryptedProfileData = importedFileData;
                    CheckProfile();
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
                ShowInitialPage = true;
                MessageBoxView.Error(Resources.ImportControl_UnableToImportMessage);
            }
        }

        /// <summary>
        /// Sets encryptionPassword for the loaded bytes, then asks the service for the profile
        /// status, host name, CCF flag and per-area states, and narrows the offered areas. If no
        /// password decrypts the data, it returns to the initial page and changes nothing else.
        /// </summary>
        private void CheckProfile()
        {
            // When this is true, the stored login password is tried first without prompting. When
            // it is false, the user is always asked for a password.
            bool isFirstTime = LoginService.CheckServiceConfigured(); // first time?

            if (isFirstTime)
            {
                SecureString evleviaPass;
                LoginService loginSession = new LoginService();
                // The stored login password doubles as the import password, so a profile exported
                // with the same password opens without a prompt.
                loginSession.GetPassword(out evleviaPass); // get password from server in order to decrypt the profile data (without asking user)
                encryptionPassword = evleviaPass;

                if (!IsDecryptProfileData(_encryptedProfileData, encryptionPassword)) // was the password changed by the user?
                {
                    /* let the user enter a valid password */
                    DecryptPasswordViewModel viewModel = new DecryptPasswordViewModel(_encryptedProfileData);
                    DecryptPasswordView decryptView = new DecryptPasswordView { DataContext = viewModel, Owner = Application.Current.MainWindow };
                    bool? diagResult = decryptView.ShowDialog();
                    // A cancelled or closed dialog leaves encryptionPassword at its previous
                    // value. The re-check below then fails unless that value already worked.
                    if (diagResult.HasValue && diagResult.Value == true)
                        encryptionPassword = viewModel.Password;

                    if (!IsDecryptProfileData(_encryptedProfileData, encryptionPassword)) // still didn't managed to decrypt the data using current password ?
                    {
                        // Returning to the initial page also clears the cached area list.
                        ShowInitialPage = true;
                        return;
                    }
                }
            }
            else /* This is not the first time the EVLEVIA was installed (an encryption password was entered in the initial settings) */
            {
                /* let the user enter a valid password */
                DecryptPasswordViewModel viewModel = new DecryptPasswordViewModel(_encryptedProfileData);
                DecryptPasswordView decryptView = new DecryptPasswordView { DataContext = viewModel, Owner = Application.Current.MainWindow };
                bool? diagResult = decryptView.ShowDialog();
                // Same handling as the first branch, except here the dialog is the first and only
                // attempt.
                if (diagResult.HasValue && diagResult.Value == true)
                    encryptionPassword = viewModel.Password;

                if (!IsDecryptProfileData(_encryptedProfileData, encryptionPassword)) // still didn't managed to decrypt the data using current password ?
                {
                    // Undecryptable data stops the check before any service call is made.
                    ShowInitialPage = true;
                    return;
                }
            }

            ServiceManager evleviaService = new ServiceManager();
            int profileDataStatus;
            string hostName;
            bool isCCFNoteVisible;
            // profileDataStatus is a bit set that DisplayCheckProfileDialog reads: 1 is passError,
            // 2 is signStatus and 4 is emptyPassStatus.
            evleviaService.CheckProfile(encryptionPassword, _encryptedProfileData, out profileDataStatus, out hostName, out isCCFNoteVisible);

            EvleviaName = hostName;
            string expImpAppsStatus;
            // The profile's own per-area status comes back as an XML string, keyed by area Guid.
            evleviaService.GetExpImpAppsStatusFromProfile(encryptionPassword, _encryptedProfileData, out expImpAppsStatus);
            
            var appsStatuses = StringSerializer.DeserializeObject(expImpAppsStatus, typeof(XmlSerializableDictionary<Guid, ExpImpAppStatus>)) as XmlSerializableDictionary<Guid, ExpImpAppStatus>;
            // An area stays offered only if it is active both on this PC and in the profile.
            // ImportApps returns a new list, but its items are the cached objects, so the IsActive
            // change persists in _importApps. A Guid missing from the profile dictionary makes the
            // indexer throw, and SelectImportFile logs it.
            _importApps = null; // rebuild from this PC's status so only this profile narrows it
            foreach (ImportUiApp app in ImportApps)
            {
                app.IsActive = app.IsActive && appsStatuses[app.AppID].IsActive;
            }

            // These notifications make the bindings re-read the narrowed list and the associate
            // name and avatar decrypted with the now-valid password.
            IsCcfNoteVisible = isCCFNoteVisible;
            NotifyPropertyChanged("ImportApps");
            NotifyPropertyChanged("EvleviaNameIdentification");
            NotifyPropertyChanged("Avatar");
            // isFirstTime is passed on as the isConfigured argument.
            DisplayCheckProfileDialog(profileDataStatus, isFirstTime, hostName);
        }

        /// <summary>
        /// Decodes the status bits, then either checks the signature and may show a second password
        /// dialog, or disables the credentials row. The selection page is shown only if every check
        /// passes.
        /// </summary>
        private void DisplayCheckProfileDialog(int profileDataStatus, bool isConfigured, string hostName)
        {
            // For example, a status of 6 gives passError 0, signStatus 2 and emptyPassStatus 4.
            int passError = profileDataStatus & 1;
            int signStatus = profileDataStatus & 2;
            int emptyPassStatus = profileDataStatus & 4;

            if (isConfigured)
            {
                #region checking signature validity
                // An unsigned profile shows an error and stops here, so the selection page is
                // never shown.
                if (signStatus != 2) /* if profile is not signed */
                {
                    MessageBoxView.Error(Resources.DecryptPasswordViewModel_NotSign);
                    return;
                }
                #endregion

                // The dialog is skipped when the local password is empty, or when both bit 1 and
                // bit 4 are set, as in status 5 or 7. Otherwise the dialog gets only the status
                // and no data, and cancelling it stops before the selection page.
                if (!LoginService.CheckEmptyPassword() && !(passError == 1 && emptyPassStatus == 4))
                {
                    DecryptPasswordViewModel viewModel = new DecryptPasswordViewModel(null, profileDataStatus);
                    DecryptPasswordView decryptView = new DecryptPasswordView { DataContext = viewModel, Owner = Application.Current.MainWindow };
                    bool? diagResult = decryptView.ShowDialog();
                    if (!diagResult.HasValue || diagResult.Value != true)
                        return;
                }
            }
            else
            {
                /* the profile will be imported for the first time so the applet : password is deselected, it cannot be imported */
                var passwordApp = ImportApps.FirstOrDefault(app => app.AppID == GlobalApplicationInfo.EvleviaCredentialsGuid);
                // Only IsEnabled is changed on this row. The notification below makes the list
                // re-read.
                if (passwordApp != null)
                    passwordApp.IsEnabled = false;
                NotifyPropertyChanged("ImportApps");
            }
            // Setting the host name also raises ImportedFromVisible. The selection page is shown
            // last, after all list changes.
            ProfileExportedFrom = hostName;
            ShowSelectionPage = true;
        }

        /// <summary>
        /// Builds one notification per known area with its icon, copies in each error string by
        /// Guid, and publishes only those that have a message. A null or empty dictionary leaves
        /// ImportErrorList as it was.
        /// </summary>
        private void SetAllErrorNotifications(XmlSerializableDictionary<Guid, string> appsStatuses)
        {
            if (appsStatuses == null || appsStatuses.Count == 0) 
                return;

            var errorApps = new List<ImportErrorNotification>
                                {
                                    new ImportErrorNotification
                                        {
                                            AppID = GlobalApplicationInfo.EvleviaCredentialsGuid, 
                                            ErrorIcon = @"/IntelSmallBusinessAdvantage;component/Views/Images/icon_password.png"
                                        },
                                    new ImportErrorNotification 
                                        { 
                                            AppID = GlobalApplicationInfo.SwMonitorGuid, 
                                            ErrorIcon = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_SoftwareMonitor.png"
                                        },
                                    new ImportErrorNotification 
                                        { 
                                            AppID = GlobalApplicationInfo.MailSettingsGuid, 
                                            ErrorIcon = @"/IntelSmallBusinessAdvantage;component/Views/Images/icon_email.png"
                                        },
                                    new ImportErrorNotification 
                                        { 
                                            AppID = GlobalApplicationInfo.PcHealthGuid, 
                                            ErrorIcon = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_HeathMonitor.png"
                                        },
                                    new ImportErrorNotification 
                                        { 
                                            AppID = GlobalApplicationInfo.UsbBlockerGuid, 
                                            ErrorIcon = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_USBblocker.png"
                                        },
                                    new ImportErrorNotification 
                                        {
                                            AppID = GlobalApplicationInfo.EnergySaverGuid, 
                                            ErrorIcon = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_energy.png"
                                        }
                                };

            // For example, entries for the mail and USB Guids give a two-item list in the order
            // built above, not in dictionary order. An empty message string keeps its area off the
            // list.
            foreach (var errorApp in appsStatuses)
            {
                ImportErrorNotification finalErrorMessage = errorApps.FirstOrDefault(app => app.AppID == errorApp.Key);
                finalErrorMessage.ErrorMessage = errorApp.Value;
            }

            ImportErrorList = errorApps.Where(app => !string.IsNullOrEmpty(app.ErrorMessage)).ToList();
        }

        /// <summary>
        /// Decrypts the associate data stored in the profile with the current encryptionPassword.
        /// Any exception, including one raised before a file or password exists, gives null, so the
        /// name and avatar fall back.
        /// </summary>
        private EvleviaAssociate GetUserCcfIdentification()
        {
            try
            {
                ServiceManager evleviaService = new ServiceManager();
                string serializedAssociateData;
                evleviaService.GetUserAssociateData(encryptionPassword, _encryptedProfileData, out serializedAssociateData);
                if (string.IsNullOrEmpty(serializedAssociateData))
                    return null;
                return StringSerializer.DeserializeObject(serializedAssociateData, typeof(EvleviaAssociate)) as EvleviaAssociate;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Imports the selected areas and shows the result page. CCF associate data is refreshed
        /// first, and current health and software data is gathered for the service. When
        /// CheckServiceConfigured is true, the import runs in-process behind a progress dialog.
        /// Otherwise an elevated helper runs it, and a cancelled elevation prompt returns early.
        /// </summary>
        private void ImportProfile()
        {
            LoginService loginSession = new LoginService();
            bool isFirstTime = LoginService.CheckServiceConfigured(); // first time?
            // Read before the import. Whether the credentials area is selected decides whether the
            // in-process path logs in again after success.
            bool refreshConfig = ImportApps.Any(app => app.AppID == GlobalApplicationInfo.EvleviaCredentialsGuid && app.AppSelected);
            CcfOperationsMng ccfOperationMng = CcfOperationsMng.Instance;
            // When CCF initializes, this user's associate data is pushed to the service before the
            // import. When it does not, the import goes on without it.
            if (ccfOperationMng.InitCCF())
            {
                ServiceManager evleviaService = new ServiceManager();
                string associateData = ccfOperationMng.GetMyAssociateData();
                evleviaService.CCF_UpdateMyData(associateData);
            }

            // Gathered once here for the in-process path. The helper path gathers its own copy.
            string[] currentData = GetCurrentData();
            if (isFirstTime)
            {
                // The value -1 remains if the action never runs, and that counts as failure below.
                int status = -1;
                // Runs inside the progress dialog and writes status and the error list through
                // captured variables, which are read after ShowDialog returns.
                Action<Window> method = wnd =>
                    {
                        SecureString pass = new SecureString();
                        // The stored login password is passed as its own argument, while
                        // encryptionPassword decrypts the profile.
                        loginSession.GetPassword(out pass);
                        ServiceManager evleviaServuce = new ServiceManager();
                        var selectedApps = ImportApps.Where(app => app.AppSelected);
                        // Only the Guids of the selected rows are sent, serialized as a list.
                        // ImportApps already leaves out inactive areas.
                        var list = selectedApps.Select(app => app.AppID).ToList();
                        var appsIDs = StringSerializer.SerializeObject(list);

                        string appsResults = string.Empty;
                        status = evleviaServuce.ImportProfileByIDs(encryptionPassword, _encryptedProfileData, pass, appsIDs, currentData, out appsResults);
                        var appsStatuses = StringSerializer.DeserializeObject(appsResults, typeof(XmlSerializableDictionary<Guid, string>)) as XmlSerializableDictionary<Guid, string>;
                        // Success needs both a zero status and no per-area errors. For example,
                        // status 0 with one mail error becomes the fixed failed code.
                        status = (status == 0 && (appsStatuses == null || appsStatuses.Count == 0)) ? 0 : (int)Status.Failed;
                        SetAllErrorNotifications(appsStatuses);
                    };

                ProgressBarDialogView progressBarDialog = new ProgressBarDialogView(method, Application.Current.MainWindow) 
                                                            {
                                                                DataContext = new ProgressBarDialogViewModel(),
                                                                Owner = Application.Current.MainWindow
                                                            };
                progressBarDialog.ShowDialog();

                // The login is renewed only after success, and only when credentials were among
                // the selected areas.
                if (status == 0)
                {
                    if (refreshConfig) // the password needs to be updated (apply locally)
                    {
                        loginSession.LogOut();
                        loginSession.SimpleLogIn(encryptionPassword, false);
                    }
                }

                // Any non-zero value, including -1 or the failed code, marks the import as failed.
                _importSucceed = (status == 0);
            }
            else
            {
                // pass stays empty on this path. EnrollImportProfile still converts it and hands
                // it to the helper.
                SecureString pass = new SecureString();
                var selectedApps = ImportApps.Where(app => app.AppSelected);
                var list = selectedApps.Select(app => app.AppID).ToList();
                var appsIDs = StringSerializer.SerializeObject(list);
                string appsResults = string.Empty;
                bool UACWasCanceled;
                bool success = EnrollImportProfile(pass, appsIDs, Application.Current.MainWindow, out appsResults, out UACWasCanceled);

                // A cancelled elevation prompt leaves every page, flag and error list as it was
                // and skips the result page.
                if (UACWasCanceled) return;


                // Blank or whitespace results mean there is no per-area report, so success rests
                // on the helper's own answer alone.
                if (!StringUtils.IsTrimmedStringNullOrEmpty(appsResults))
                {
                    var appsStatuses = StringSerializer.DeserializeObject(appsResults, typeof(XmlSerializableDictionary<Guid, string>)) as XmlSerializableDictionary<Guid, string>;
                    // Per-area errors turn a helper success into failure, as on the in-process
                    // path.
                    success = success && (appsStatuses == null || appsStatuses.Count == 0);
                    SetAllErrorNotifications(appsStatuses);
                }

                if (!success)
                {
                    _importSucceed = false; /* display error */
                }
                else
                {
                    // On this path the session is renewed after every successful import, whatever
                    // areas were chosen.
                    loginSession.LogOut();
                    loginSession.SimpleLogIn(encryptionPassword, false);

                    _importSucceed = true;
                }
            }

            // Subscribers are told of service changes on both paths, after success or failure,
            // before the result page shows.
            if (_refreshServiceStatus != null) _refreshServiceStatus();

            // The page flag is set first, and then the derived properties are raised so the result
            // page reads the new outcome.
            ShowResultPage = true;
            NotifyPropertyChanged("StatusIcon");
            NotifyPropertyChanged("StatusText");
            NotifyPropertyChanged("ImportSucceed");
            NotifyPropertyChanged("ImportNotSucceed");
            // SelectedImportApps is re-read to list the areas that were imported.
            NotifyPropertyChanged("SelectedImportApps");
            // The shield state is refreshed, since the import may have changed what ShieldSource
            // reports.
            ShieldSource.UpdateShieldSource();
        }

        /// <summary>
        /// Takes a snapshot of the current health-center items and the full software list,
        /// serializes each one, and returns them in that order as elements 0 and 1.
        /// EnrollImportProfile relies on that order.
        /// </summary>
        private static string[] GetCurrentData()
        {
            var service = new HealthCenterService();
            var configuration = service.Load();
            var cloningItems = configuration.Items.ToList();
            SoftwareMonitorImpl service1 = new SoftwareMonitorImpl();
            var monitoredSoftwareData = service1.GetSwMonitorData();
            IEnumerable<Software> monitoredSoftware;
            service1.GetMonitoredSoftwares(out monitoredSoftware);
            bool isEditable;
            List<Software> allSoftwaresList;
            // GetAllSoftwares merges the monitored entries with the monitor data and the
            // user-configured list.
            allSoftwaresList = SoftwareMonitorCommonViewModel.GetAllSoftwares(monitoredSoftware.ToList(), monitoredSoftwareData.ToList(), service1.UserConfiguredSoftwareMonitor, out isEditable); 
            string[] currentData = new[] {StringSerializer.SerializeObject(cloningItems), StringSerializer.SerializeObject(allSoftwaresList)};
            return currentData;
        }

        /// <summary>
        /// A password counts as valid only if decryption returns a non-empty string. Any exception
        /// is logged as an invalid-password case and also gives false.
        /// </summary>
        private bool IsDecryptProfileData(byte[] encryptProfileData, SecureString password)
        {
            bool isValid = true;
            
            try
            {
                var service = new ServiceManager();
                string decryptedData = Encryption.GetDecryptedData(encryptProfileData, password);
                isValid = (StringUtils.IsNullOrEmpty(decryptedData)) ? false : true;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, SupportInfo.InvalidPassword);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Runs the import in a helper started by Launcher behind a progress dialog. Inputs are
        /// passed as environment variables, and per-area results are read back from the user-level
        /// APPS_RESULTS variable. It returns true only if the helper replies with a parseable true
        /// and no exception occurs. An exception shows a localized error box instead.
        /// </summary>
        private bool EnrollImportProfile(SecureString password, string appsIDs, Window parent, out string appsResults, out bool UACWasCanceled)
        {
            bool res = false;
            bool UACCanceled = false;
            string errorMessage = null;
            // The lambda captures these locals because it cannot use out parameters. They are
            // copied out after the dialog closes.
            string AppsResults = string.Empty;
            Action<Window> method = wnd =>
                {
                    try
                    {
                        LinkFileInfo linkFileInfo = ApplicationSettingsDetailsViewModel.GetEvleviaStartMenuLink();
                        string[] currentData = GetCurrentData(); 
                        // Each value is keyed by its enum name. APPS_RESULTS starts empty and is
                        // read back after the helper finishes.
                        StringDictionary envVars = new StringDictionary
                                                {
                                                    { ProcessUtils.LaunchedProcEnvVariable.ELEVATION_FILE_PATH.ToString(), ImportFileName },
                                                    { ProcessUtils.LaunchedProcEnvVariable.PASSWORD.ToString(), SecurityUtils.ConvertToString(password) },
                                                    { ProcessUtils.LaunchedProcEnvVariable.IMPORT_EXPORT_PASSWORD.ToString(), SecurityUtils.ConvertToString(encryptionPassword) },
                                                    { ProcessUtils.LaunchedProcEnvVariable.APPS_IDS.ToString(), appsIDs },
                                                    { ProcessUtils.LaunchedProcEnvVariable.APPS_RESULTS.ToString(), AppsResults},
                                                    { ProcessUtils.LaunchedProcEnvVariable.APPLICATION_EXE.ToString(), linkFileInfo.appExeFileName},
                                                    { ProcessUtils.LaunchedProcEnvVariable.APPLICATION_PROGRAMS_DIR.ToString(), linkFileInfo.appStartMenuDirName},
                                                    { ProcessUtils.LaunchedProcEnvVariable.APPLICATION_PROGRAMS_LINK.ToString(), linkFileInfo.appStartMenuFileName},
                                                    { ProcessUtils.LaunchedProcEnvVariable.APPLICATION_DESKTOP_LINK.ToString(), linkFileInfo.appDesktopIconFileName},
                                                };
                        // Health-center data is added only if present, and software data only if
                        // there is a second element. For example, a one-element array passes just
                        // the health-center data.
                        if (currentData != null && currentData.Length > 0)
                        {
                            envVars.Add(ProcessUtils.LaunchedProcEnvVariable.PC_HEALTH_CENTER_CURRENT_DATA.ToString(), currentData[0]);
                            if (currentData.Length > 1)
                            {
                                envVars.Add(ProcessUtils.LaunchedProcEnvVariable.SOFTWARE_MONITOR_CURRENT_DATA.ToString(), currentData[1]);
                            }
                        }
                        // The reply string decides the outcome. UACCanceled in any letter case
                        // marks a cancelled prompt, and any other reply must parse as a bool.
                        string LaunchData = Launcher.LaunchUIHelper(ProcessUtils.LaunchedProcEnvVariable.ELEVATION_UPGRADE_PROFILE, envVars); /* impersonated process */

                        // Read from the user-scope environment, not this process's block, so
                        // values stored there outside this process are seen.
                        AppsResults = Environment.GetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.APPS_RESULTS.ToString(), EnvironmentVariableTarget.User);
                        if (LaunchData.Equals("UACCanceled", StringComparison.InvariantCultureIgnoreCase))
                        {
                            UACCanceled = true;
                            res = false;
                        }
                        else
                        {
                            UACCanceled = false;
                            // A reply such as "yes", or an empty one, fails TryParse and counts as
                            // failure.
                            if (!bool.TryParse(LaunchData, out res)) res = false;
                        }
                    }
                    catch (ProvisioningModeException provEx)
                    {
                        // Provisioning mode gets its own logged cause and message. UACCanceled
                        // stays false, so ImportProfile still shows the result page.
                        EvleviaLogger.Instance.Error(provEx, SupportInfo.ProvisioningModeError);
                        errorMessage = LocalizedMessages.GetMessage(MessagesId.IMPORT_SETTINGS_ERROR_PROVISIONING_MODE);
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex, SupportInfo.ConfigurationError);
                        // Any other exception logs a configuration error and shows the
                        // password-saving message.
                        errorMessage = Resources.ApplicationSettingsViewModel_ErrorSavingPassword;
                    }
                };

            ProgressBarDialogView progressBarDialog = new ProgressBarDialogView(method, parent) 
                                                            {
                                                                DataContext = new ProgressBarDialogViewModel(),
                                                                Owner = parent
                                                            };
            progressBarDialog.ShowDialog();
            // The outputs hold whatever the action left, or their initial values if it threw
            // early.
            appsResults = AppsResults;
            UACWasCanceled = UACCanceled;
            // An error message overrides res and is shown after the progress dialog closes.
            if (errorMessage != null) /*there was an error */
            {
                MessageBoxView.Error(errorMessage);
                return false;
            }

            return res;
        }

        #endregion

        /// <summary>
        /// Reads the cache directly instead of ImportApps, so ImportApps must have built the list
        /// first. Items must be both selected and active.
        /// </summary>
        public List<ImportUiApp> SelectedImportApps
        {
            get
            {
                return _importApps.Where(app => app.AppSelected && app.IsActive).ToList();
            }
        }
        /// <summary>
        /// Builds the cached area list lazily from this PC's export and import status, once until
        /// ShowInitialPage or CheckProfile clears it. Every read returns a new list holding only the
        /// active items. Those items are shared with the cache, so edits to them persist.
        /// </summary>
        public List<ImportUiApp> ImportApps
        {
            get
            {
                /* validate export status for passed apps - status should be Running (active) */
                if (_importApps == null)
                {
                    ServiceManager evleviaService = new ServiceManager();
                    string expImpAppsStatus;
                    evleviaService.GetExpImpAppsStatus(out expImpAppsStatus);
                    // The indexer is used for each fixed area, so the status dictionary must
                    // contain every area's Guid.
                    var appsStatuses = StringSerializer.DeserializeObject(expImpAppsStatus, typeof(XmlSerializableDictionary<Guid, ExpImpAppStatus>)) as XmlSerializableDictionary<Guid, ExpImpAppStatus>;
                    _importApps = new List<ImportUiApp>
                        {
                            new ImportUiApp
                            {
                                AppID = GlobalApplicationInfo.EvleviaCredentialsGuid, 
                                AppImage = @"/IntelSmallBusinessAdvantage;component/Views/Images/icon_password.png", 
                                AppName = Resources.ApplicationSettingsDetailsView_PasswordSettings, 
                                IsEnabled = true, 
                                AppSelected = true,
                                IsActive = appsStatuses[GlobalApplicationInfo.EvleviaCredentialsGuid].IsActive
                            },
                            new ImportUiApp
                            {
                                AppID = GlobalApplicationInfo.SwMonitorGuid, 
                                AppImage = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_SoftwareMonitor.png", 
                                AppName = LocalizedMessages.GetMessage(MessagesId.SOFTWARE_MONITOR_NAV_BUTN), 
                                IsEnabled = true,
                                AppSelected = true,
                                IsActive = appsStatuses[GlobalApplicationInfo.SwMonitorGuid].IsActive
                            },
                            new ImportUiApp
                            {
                                AppID = GlobalApplicationInfo.MailSettingsGuid, 
                                AppImage = @"/IntelSmallBusinessAdvantage;component/Views/Images/icon_email.png", 
                                AppName = Resources.ApplicationSettingsDetailsView_SendMailSettings, 
                                IsEnabled = true,
                                AppSelected = true,
                                IsActive = appsStatuses[GlobalApplicationInfo.MailSettingsGuid].IsActive
                            },
                            new ImportUiApp
                            {
                                AppID = GlobalApplicationInfo.PcHealthGuid, 
                                AppImage = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_HeathMonitor.png", 
                                AppName = LocalizedMessages.GetMessage(MessagesId.PCHEALTH_MAINWINDOW_TITLE), 
                                IsEnabled = true,
                                AppSelected = true,
                                IsActive = appsStatuses[GlobalApplicationInfo.PcHealthGuid].IsActive
                            },
                            new ImportUiApp
                            {
                                AppID = GlobalApplicationInfo.UsbBlockerGuid, 
                                AppImage = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_USBblocker.png", 
                                AppName = LocalizedMessages.GetMessage(MessagesId.USBBLOCKER_TILE_TITLE), 
                                IsEnabled = true,
                                AppSelected = true,
                                IsActive = appsStatuses[GlobalApplicationInfo.UsbBlockerGuid].IsActive
                            },
                        };
                    // The energy-saver area is listed only when the platform reports that feature,
                    // so the list has five or six entries.
                    if (PlatformFeatureManager.Instance.HasFeature(PlatformFeature.EnergySaver))
                    { 
                        _importApps.Add(new ImportUiApp
                            {
                                AppID = GlobalApplicationInfo.EnergySaverGuid,
                                AppImage = @"/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_energy.png",
                                AppName = LocalizedMessages.GetMessage(MessagesId.ENERGYSAVER_TITLE),
                                IsEnabled = true,
                                AppSelected = true,
                                IsActive = appsStatuses[GlobalApplicationInfo.EnergySaverGuid].IsActive
                            });
                    }
                }
                // The filter runs on every read, so an area made inactive later disappears from
                // the next result.
                return _importApps.Where(app => app.IsActive).ToList();
            }
        }
        public string ProfileExportedFrom
        {
            get
            {
                // The host name is formatted into the localized template even when it is empty.
                // ImportedFromVisible decides whether the line is shown.
                return string.Format(Resources.ImportControl_SettingsExportedFrom, _profileExportedFrom);
            }
            set
            {
                _profileExportedFrom = value;
                NotifyPropertyChanged("ProfileExportedFrom");
                NotifyPropertyChanged("ImportedFromVisible");
            }
        }
        public bool ImportedFromVisible
        {
            get
            {
                return !StringUtils.IsTrimmedStringNullOrEmpty(_profileExportedFrom);
            }
        }

        public string SelectedFileName 
        { 
            get
            {
                // Only the file name part is shown. An unset path gives an empty string.
                if (!string.IsNullOrEmpty(_importFileName))
                {
                    FileInfo fileInfo = new FileInfo(_importFileName);
                    return fileInfo.Name;
                }
                return string.Empty;
            }
        }
        public string ImportFileName 
        {
            get { return _importFileName; }
            set
            {
                // Only SelectedFileName is raised here.
                _importFileName = value;
                NotifyPropertyChanged("SelectedFileName");
            }
        }
        /// <summary>
        /// Decrypts the profile. CheckProfile sets it, and GetUserCcfIdentification, both import
        /// paths and the login renewal all reuse it.
        /// </summary>
        public SecureString encryptionPassword { get; set; }

        #region footprint

        private string _importFileName;

        #region IDisposable

        private bool _disposed;

        /// <summary>
        /// Calls Dispose(true) and then suppresses finalization, so the finalizer's Dispose(false)
        /// path runs only when Dispose was never called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ImportControlViewModel()
        {
            Dispose(false);
        }
        #endregion

        #endregion
    }
}
