/*
 * Drives the export panel: it reports whether export is possible, lists the active bundled tools
 * with their configured state, and writes the user's profile to a file. The browse command checks
 * the stored password and opens a save dialog, and the chosen path feeds ExportProfile.
 * ExportProfile runs the service export inside a progress dialog and writes the returned bytes. It
 * then records success and sets IsExportStatusVisible, which swaps the main text for a result icon
 * and text computed from _exportSucceed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;
using ProgressBarDialogView = Intel.EVLEVIA.Common.UI.Controls.ProgressBarDialogView;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.UI.ViewModels
{
    public class ExportControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Read by StatusIcon and StatusText. It stays false until an export reports success, and
        /// it is set before IsExportStatusVisible so the refreshed bindings see the new value.
        /// </summary>
        private bool _exportSucceed;
        private bool _isExportStatusVisible;
        /// <summary>
        /// The local station's data, fetched once in the constructor. Null means no station is
        /// defined, which hides the CCF note and puts the not-defined placeholder in
        /// EvleviaNameIdentification.
        /// </summary>
        private readonly EvleviaCcfColleague _myCcfData;
        private bool _isExportEnabled;
        private List<ExportUiApps> _exportApps;

        /// <summary>
        /// One row of the export list: the tool's id, a pack URI for its icon, a display name, a
        /// configured or not-configured label and whether the tool is active.
        /// </summary>
        public class ExportUiApps
        {
            public Guid AppID { get; set; }
            public string AppImage { get; set; }
            public string AppName { get; set; }
            public string AppStatus { get; set; }
            public bool IsActive { get; set; }
        }

        /// <summary>
        /// Export is enabled only when LoginService reports the service configured. This is checked
        /// once here, and later changes go through the IsExportEnable setter.
        /// </summary>
        public ExportControlViewModel()
        {
            IsExportEnable = LoginService.CheckServiceConfigured();
            _myCcfData = EvleviaCcf.EvleviaCcf.Instance.Me();
        }

        public bool IsExportStatusVisible
        {
            get { return _isExportStatusVisible; }
            // Raises notifications for every property derived from this flag, because those
            // getters compute their values on read and would otherwise not refresh.
            set
            {
                _isExportStatusVisible = value;
                NotifyPropertyChanged("IsExportStatusVisible");
                NotifyPropertyChanged("IsMainTextVisible");
                NotifyPropertyChanged("IsCcfNoteVisible");
                NotifyPropertyChanged("StatusIcon");
                NotifyPropertyChanged("StatusText");
            }
        }

        public bool IsConfigureNoteVisible
        {
            get { return IsMainTextVisible && !IsExportEnable; }
        }

        public bool IsExportEnable
        {
            get { return _isExportEnabled; }
            set
            {
                _isExportEnabled = value;
                NotifyPropertyChanged("IsExportEnable");
                NotifyPropertyChanged("EvleviaNameIdentification");
                NotifyPropertyChanged("IsConfigureNoteVisible");
            }
        }

        /// <summary>
        /// Creates a new ServiceManager on each read. The result is true only when station data
        /// exists, IsManager returns true, and no export result is on display.
        /// </summary>
        public bool IsCcfNoteVisible
        {
            get
            {
                var serviceManager = new ServiceManager.Common.ServiceManager();
                return _myCcfData != null && serviceManager.IsManager() && IsMainTextVisible;
            }
        }

        public string ComputerName
        {
            get
            {
                var serviceManager = new ServiceManager.Common.ServiceManager();
                return serviceManager.GetComputerName();
            }
        }

        public bool IsMainTextVisible
        {
            get { return !_isExportStatusVisible; }
        }

        public string MainTextNote
        {
            get { return string.Format(Resources.ExportControl_MainTextNote, GlobalApplicationInfo.ProductName); }
        }

        public string EvleviaNameIdentification
        {
            get
            {
                string stationName = _myCcfData != null
                                         ? _myCcfData.Name
                                         : string.Format("({0})", Resources.ImportControl_Not_defined);

                return string.Format(Resources.ExportEvleviaNameIdentification, stationName);
            }
        }

        public BitmapImage Avatar
        {
            get { return GetAvatar(); }
        }

        private BitmapImage GetAvatar()
        {
            EvleviaCcfAssociate myAss = EvleviaCcf.EvleviaCcf.Instance.MeAssociate();
            if (myAss != null)
            {
                return WindowsUtils.CreateBitmapImageFromByteArray(myAss.Avatar);
            }
            return null;
        }

        public BitmapImage StatusIcon
        {
            get
            {
                // Both images are pack URIs into the Common.UI assembly. The success icon is used
                // only when _exportSucceed is true, so before any export the critical icon is
                // returned.
                var sourceUri = new Uri(_exportSucceed
                                            ? "/Intel.EVLEVIA.Common.UI;component/Controls/Images/icon_status_successful.png"
                                            : "/Intel.EVLEVIA.Common.UI;component/Controls/Images/critical_small.png",
                                        UriKind.Relative);
                return new BitmapImage(sourceUri);
            }
        }

        public string StatusText
        {
            get
            {
                return !_exportSucceed
                           ? Resources.ExportControl_SettingNotExported
                           : Resources.ExportControl_SettingsExportedSuccesfully;
            }
        }

        public List<ExportUiApps> ExportApps
        {
            get
            {
                // Queries the service for each tool's status as a serialized string, turns it into
                // a dictionary keyed by tool Guid and builds one row per tool from that
                // dictionary.
                var serviceManager = new ServiceManager.Common.ServiceManager();
                string expImpAppsStatus = string.Empty;

                serviceManager.GetExpImpAppsStatus(out expImpAppsStatus);

                var expImpAppsStatusDic = StringSerializer.DeserializeObject(expImpAppsStatus, typeof(XmlSerializableDictionary<Guid, ExpImpAppStatus>)) as XmlSerializableDictionary<Guid, ExpImpAppStatus>;

                // Each of the six entries looks up its own Guid in the dictionary twice, once for
                // the label and once for the active flag, so the code relies on all six keys being
                // present.
                _exportApps = new List<ExportUiApps>
                {
                    new ExportUiApps
                        {
                            AppID = GlobalApplicationInfo.EvleviaCredentialsGuid, 
                            AppImage = "/IntelSmallBusinessAdvantage;component/Views/Images/icon_password.png", 
                            AppName = Resources.ApplicationSettingsDetailsView_PasswordSettings, 
                            AppStatus = expImpAppsStatusDic[GlobalApplicationInfo.EvleviaCredentialsGuid].IsConfigured ? Resources.ExpImp_App_Configured : Resources.ExpImp_App_Not_Configured,
                            IsActive = expImpAppsStatusDic[GlobalApplicationInfo.EvleviaCredentialsGuid].IsActive
                        },
                    new ExportUiApps
                        {
                            AppID = GlobalApplicationInfo.PcHealthGuid, 
                            AppImage = "/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_HeathMonitor.png", 
                            AppName = LocalizedMessages.GetMessage(MessagesId.PC_HEALTH_APP_NAME), 
                            AppStatus = expImpAppsStatusDic[GlobalApplicationInfo.PcHealthGuid].IsConfigured ? Resources.ExpImp_App_Configured : Resources.ExpImp_App_Not_Configured,
                            IsActive = expImpAppsStatusDic[GlobalApplicationInfo.PcHealthGuid].IsActive
                        },
                    new ExportUiApps
                        {
                            AppID = GlobalApplicationInfo.MailSettingsGuid, 
                            AppImage = "/IntelSmallBusinessAdvantage;component/Views/Images/icon_email.png", 
                            AppName = Resources.ApplicationSettingsDetailsView_SendMailSettings, 
                            AppStatus = expImpAppsStatusDic[GlobalApplicationInfo.MailSettingsGuid].IsConfigured ? Resources.ExpImp_App_Configured : Resources.ExpImp_App_Not_Configured,
                            IsActive = expImpAppsStatusDic[GlobalApplicationInfo.MailSettingsGuid].IsActive
                        },
                    new ExportUiApps
                        {
                            AppID = GlobalApplicationInfo.SwMonitorGuid, 
                            AppImage = "/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_SoftwareMonitor.png", 
                            AppName = LocalizedMessages.GetMessage(MessagesId.SOFTWARE_MONITOR_APP_NAME), 
                            AppStatus = expImpAppsStatusDic[GlobalApplicationInfo.SwMonitorGuid].IsConfigured ? Resources.ExpImp_App_Configured : Resources.ExpImp_App_Not_Configured,
                            IsActive = expImpAppsStatusDic[GlobalApplicationInfo.SwMonitorGuid].IsActive
                        },
                    new ExportUiApps
                        {
                            AppID = GlobalApplicationInfo.UsbBlockerGuid, 
                            AppImage = "/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_USBblocker.png", 
                            AppName = LocalizedMessages.GetMessage(MessagesId.USB_BLOCKER_NAME), 
                            AppStatus = expImpAppsStatusDic[GlobalApplicationInfo.UsbBlockerGuid].IsConfigured ? Resources.ExpImp_App_Configured : Resources.ExpImp_App_Not_Configured,
                            IsActive = expImpAppsStatusDic[GlobalApplicationInfo.UsbBlockerGuid].IsActive
                        },
                    new ExportUiApps
                        {
                            AppID = GlobalApplicationInfo.EnergySaverGuid, 
                            AppImage = "/IntelSmallBusinessAdvantage;component/Views/Images/app-icon_energy.png", 
                            AppName = LocalizedMessages.GetMessage(MessagesId.ENERGY_SAVER_NAME), 
                            AppStatus = expImpAppsStatusDic[GlobalApplicationInfo.EnergySaverGuid].IsConfigured ? Resources.ExpImp_App_Configured : Resources.ExpImp_App_Not_Configured,
                            IsActive = expImpAppsStatusDic[GlobalApplicationInfo.EnergySaverGuid].IsActive
                        }
                };

                // Only active tools are returned. Inactive rows are built and then dropped, so the
                // list may be empty.
                return _exportApps.Where(app => app.IsActive).ToList();;
            }
        }

        public string ExportFileName { get; set; }

        public ICommand BrowseExportCommand
        {
            get
            {
                return new RelayCommand( param =>
                {
                    var loginService = new LoginService();
                    var serviceManager = new ServiceManager.Common.ServiceManager();

                    SecureString password;
                    loginService.GetPassword(out password);

                    // A null or empty password stops here with a warning, so no file dialog
                    // appears and nothing is exported.
                    if (password == null || password.Length == 0)
                    {
                        MessageBoxView.Warn(Resources.ExportControl_WarningEmptyPassword);
                        return;
                    }

                    PasswordStrengths passwordStrength = PasswordProtection.CalculatePasswordStrength(password);

                    // A strength under StrongMedium asks the user to confirm, and a refusal ends the
                    // action; StrongMedium or more goes straight to the dialog.
                    if (passwordStrength < PasswordStrengths.StrongMedium && !WarnMessage(Resources.ExportControl_WeakPasswordWarning))
                    {
                        return; //don't export file if user didn't confirm
                    }
                    
                    BrowseExport();
                }); 
            }
        }

        /// <summary>
        /// Starts true and becomes false only when the callback receives null or false, so a
        /// dismissed dialog counts as a refusal. The product name fills the message's placeholder.
        /// </summary>
        private bool WarnMessage(string message)
        {
            bool result = true;
            MessageBoxView.WarnConfirm(string.Format(message, GlobalApplicationInfo.ProductName), msgResult =>
            {
                if (!msgResult.HasValue || !msgResult.Value)
                {
                    result = false;
                }
            },false);
            return result;
        }

        private void BrowseExport()
        {
            try
            {
                var saveFileDialog = new SaveFileDialog { DefaultExt = ".xml", Filter = LocalizedMessages.GetMessage(MessagesId.DIALOG_XML_FILTER) };
                // The default name joins EVLEVIAProfile, an underscore and the local time formatted
                // yyyy-MM-ddTHH-mm-ss, then .xml. The hyphens in place of colons keep it a valid
                // Windows file name.
                string defaultFileName = string.Format("{0}_{1:yyyy-MM-ddTHH-mm-ss}.xml", "EVLEVIAProfile", DateTime.Now);
                saveFileDialog.FileName = defaultFileName;
                bool? result = saveFileDialog.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true proceeds.
                // Cancelling leaves ExportFileName unchanged and runs no export.
                if (result == true)
                {
                    ExportFileName = saveFileDialog.FileName;
                    ExportProfile();
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        private void ExportProfile()
        {
            // Starts at -1 so that, if the progress action never assigns it, the comparison after
            // the dialog yields failure.
            int status = -1;

            // Runs inside the progress dialog, and the window argument is unused. The password is
            // read again here instead of being passed in from the browse command.
            Action<Window> progressAction = wnd =>
                {
                    var serviceManager = new ServiceManager.Common.ServiceManager();
                    var loginService = new LoginService();
                    SecureString password;
                    loginService.GetPassword(out password);

                    var ccfOps = CcfOperationsMng.Instance;

                    // Pushes current associate data to the service before exporting, but only when
                    // CCF initializes; otherwise the export goes ahead without that update.
                    if (ccfOps.InitCCF())
                    {
                        string associateData = ccfOps.GetMyAssociateData();
                        serviceManager.CCF_UpdateMyData(associateData);
                    }

                    byte[] result;
                    // The service returns a status code and the profile bytes. On success, File.Create
                    // then writes those bytes to the chosen path, replacing any existing file.
                    status = serviceManager.ExportProfile(password, out result);
                    if (status != (int)EvleviaOperationExecutionStatus.EvleviaExecutionSuccess || result == null)
                    {
                        status = -1;
                        return;
                    }
                    using (FileStream fs = File.Create(ExportFileName))
                    {
                        fs.Write(result, 0, result.Length);
                        fs.Close();
                    }
                };
            // The lines after ShowDialog read status, so they depend on the action having finished
            // by the time the dialog returns.
            var progressBarView = new ProgressBarDialogView(progressAction, Application.Current.MainWindow)
            {
                DataContext = new ProgressBarDialogViewModel(),
                Owner = Application.Current.MainWindow
            };

            progressBarView.ShowDialog();
            // Success is recorded before the visibility flag changes, because that setter raises
            // the notifications that make StatusIcon and StatusText read _exportSucceed.
            _exportSucceed = status == (int)EvleviaOperationExecutionStatus.EvleviaExecutionSuccess;
            IsExportStatusVisible = true;
        }
    }
}
