/*
 * Runs one background update download behind a single shared progress dialog, then lets the user
 * install the update or read why it failed. LaunchProgressWindow builds the view model once on the
 * UI dispatcher. The constructor starts StartDownload on a worker thread, and SetEvent receives
 * callbacks that move the progress bar or switch to the ready or error state. The session handle,
 * status code, download state, worker thread, view and view model are all static, so every dialog
 * opened later shows the same download. Every state change is followed by NotifyChanges so
 * bindings re-read the three Show flags.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common.Configuration;
using System.Windows.Threading;
using Intel.EVLEVIA.Common.UI;
using System.Windows.Forms;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;
using Screen = System.Windows.Forms.Screen;
using System.Threading;

namespace Intel.EVLEVIA.UI.ViewModels
{
    class ProgressViewModel : ViewModelBase
    {
        /// <summary>
        /// Held inside the dispatcher call in LaunchProgressWindow, so only the UI thread takes it;
        /// the dispatcher already runs one launch at a time, and a launch from the dialog's nested
        /// message loop re-enters it.
        /// </summary>
        private static readonly object SynchProgressWindowLaunch = new object();

        /// <summary>
        /// The dialog now open, or null when none is. CloseProgressWindow resets it on close, and
        /// LaunchedWindowIsActive reports on it.
        /// </summary>
        private static ProgressView _progressView;
        private bool _useCustomProductName;
        private bool _useIntelProductName;
        private BitmapImage _customLogo1;
        private bool _useCustomLogo;
        private BitmapImage _customLogo2;
        private BitmapImage _successIcon;
        private BitmapImage _warningIcon;
        /// <summary>
        /// The single source for ShowDownloadInProgress, ShowProblemDuringDownload and
        /// ShowDownloadSuccessful. It is written by the worker thread, by SetEvent and by
        /// InstallCommand.
        /// </summary>
        private static DownloadState _downloadState;
        /// <summary>
        /// Filled by DownloadUpdate and later passed to InstallUpdate and Cleanup. It holds
        /// IntPtr.Zero until DownloadUpdate has returned.
        /// </summary>
        private static IntPtr _updateSessionId;
        /// <summary>
        /// Last status as an int. GetErrorString reads this field, so it must be assigned before
        /// any message that includes the error text is formatted.
        /// </summary>
        private static int _updateStatus;
        private static UpdateUtils _updateUtils;
        private static Thread _startDownloadThread;
        /// <summary>
        /// Keeps a reference to the callback that StartDownload hands to DownloadUpdate. It is
        /// assigned in the constructor before the worker thread starts.
        /// </summary>
        public static UpdateUtils.SetEventCallback SetEventReference;
        private int _progressBarValue;
        /// <summary>
        /// Created at most once in LaunchProgressWindow. Reopening the dialog binds a new view to
        /// this same instance instead of starting a second download.
        /// </summary>
        private static ProgressViewModel _progressViewModel;

        #region constructor and finalizer
        /// <summary>
        /// Sets up branding and icons, then starts the download on a new thread, so construction
        /// returns at once while DownloadUpdate runs.
        /// </summary>
        public ProgressViewModel()
        {
            UseCustomLogo = GlobalApplicationInfo.LeftLogoExists;
            CustomLogo1 = GlobalApplicationInfo.CustomLogoLeft;
            CustomLogo2 = GlobalApplicationInfo.CustomLogoRight;

            // The custom-name flag is true when the product name differs from the localized
            // default, after both strings pass through the same ToLowerReplaceCopyrights step.
            UseCustomProductName = ProductName.ToLowerReplaceCopyrights() != LocalizedMessages.GetMessage(MessagesId.INTEL_PRODUCT_NAME).ToLowerReplaceCopyrights();
            _successIcon = new BitmapImage(new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png", UriKind.Relative));
            _warningIcon = new BitmapImage(new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/non_critical_small.png", UriKind.Relative));
            // Must precede the thread start below, because StartDownload passes SetEventReference
            // into DownloadUpdate.
            SetEventReference = SetEvent;

            // Set before the worker starts, so the first binding reads show the in-progress panel.
            _downloadState = DownloadState.Downloading;
            _updateUtils = new UpdateUtils();

            _startDownloadThread = new Thread(StartDownload);
            _startDownloadThread.Start();
        }

        /// <summary>
        /// Passes the stored session handle to Cleanup when the garbage collector finalizes this
        /// instance. This runs on the finalizer thread, not the UI thread.
        /// </summary>
        ~ProgressViewModel()
        {
            if (_updateUtils != null)
            {
                _updateUtils.Cleanup(_updateSessionId);
            }
        }
        #endregion

        /// <summary>
        /// Runs on the worker thread. A non-success return code goes straight to the error state.
        /// Otherwise the out status decides what happens: Pending or InProgress leaves completion
        /// to SetEvent, Ready prepares the install at once, and any other value is recorded as
        /// Failure. Exceptions are logged with the same message format.
        /// </summary>
        private void StartDownload()
        {
            // Starts the bar from zero before any progress callback arrives.
            ProgressBarValue = 0;
            try
            {
                UpdateUtils.EvleviaUpdateStatus evleviaUpdateStatus;
                _updateStatus = _updateUtils.DownloadUpdate(out _updateSessionId, out evleviaUpdateStatus, SetEventReference);

                // A return value such as RequestTimeout is logged together with its text from
                // GetErrorString, and the dialog switches to the error panel.
                if (_updateStatus != (int)UpdateUtils.EvleviaUpdateStatus.Success)
                {
                    _downloadState = DownloadState.ErrorOccur;
                    EvleviaLogger.Instance.Error(string.Format(SupportInfo.DownloadFailedWithError, _updateStatus, GetErrorString()));
                    NotifyChanges();
                    return;
                }
                switch (evleviaUpdateStatus)
                {
                    // The thread ends here with the state still Downloading. The finish or the
                    // failure arrives later through SetEvent, as event code 1 or any code other
                    // than 1 and 2.
                    case UpdateUtils.EvleviaUpdateStatus.Pending:
                    case UpdateUtils.EvleviaUpdateStatus.InProgress:
                        return;

                    case UpdateUtils.EvleviaUpdateStatus.Ready:
                        PrepareToInstall();
                        break;
                    default:
                        // The status is overwritten before logging because GetErrorString reads
                        // the field. With Failure it yields the InternalError text.
                        _updateStatus = (int)UpdateUtils.EvleviaUpdateStatus.Failure;
                        EvleviaLogger.Instance.Error(string.Format(SupportInfo.DownloadFailedWithError, _updateStatus, GetErrorString()));
                        _downloadState = DownloadState.ErrorOccur;
                        NotifyChanges();
                        break;
                }
            }
            catch (Exception exception)
            {
                // Any exception is reported as Failure. The status is assigned first so that the
                // formatted log message reads the new value.
                _updateStatus = (int)UpdateUtils.EvleviaUpdateStatus.Failure;
                 _downloadState = DownloadState.ErrorOccur;
                NotifyChanges();
                EvleviaLogger.Instance.Error(exception, string.Format(SupportInfo.DownloadFailedWithError, _updateStatus, GetErrorString()));
            }
        }

        public BitmapImage CustomLogo1
        {
            get
            {
                return _customLogo1;
            }
            set
            {
                _customLogo1 = value;
                NotifyPropertyChanged("CustomLogo1");
            }
        }

        public BitmapImage CustomLogo2
        {
            get
            {
                return _customLogo2;
            }
            set
            {
                _customLogo2 = value;
                NotifyPropertyChanged("CustomLogo2");
            }
        }

        public bool UseCustomLogo
        {
            get
            {
                return _useCustomLogo;
            }
            set
            {
                _useCustomLogo = value;
                NotifyPropertyChanged("UseCustomLogo");
            }
        }

        public bool UseCustomProductName
        {
            get
            {
                return _useCustomProductName;
            }
            set
            {
                // The two name flags are kept opposite, and both notifications are raised so that
                // bindings to either flag refresh.
                _useCustomProductName = value;
                _useIntelProductName = !value;
                NotifyPropertyChanged("UseCustomProductName");
                NotifyPropertyChanged("UseIntelProductName");
            }
        }

        public bool UseIntelProductName
        {
            get
            {
                return _useIntelProductName;
            }
            set
            {
                _useIntelProductName = value;
                _useCustomProductName = !value;
                NotifyPropertyChanged("UseIntelProductName");
                NotifyPropertyChanged("UseCustomProductName");
            }
        }

        /// <summary>
        /// The new modifier hides an inherited member of the same name, so bindings to this type
        /// get the localized string.
        /// </summary>
        public new string PoweredByString
        {
            get { return LocalizedMessages.GetMessage(MessagesId.POWERED_BY); }
        }

        /// <summary>
        /// These three flags derive from one state, so exactly one is true at any time. They have
        /// no setters, which is why NotifyChanges must raise them after every change to
        /// _downloadState.
        /// </summary>
        public bool ShowDownloadInProgress
        {
             get { return _downloadState == DownloadState.Downloading; }
        }

        public bool ShowProblemDuringDownload
        {
             get { return _downloadState == DownloadState.ErrorOccur; }
        }

        public bool ShowDownloadSuccessful
        {
             get { return _downloadState == DownloadState.FinishedSuccessfully; }
        }

        public BitmapImage SuccessIcon
        {
            get { return _successIcon; }
            set
            {
                _successIcon = value;
                NotifyPropertyChanged("SuccessIcon");
            }
        }

        public BitmapImage WarningIcon
        {
            get { return _warningIcon; }
            set
            {
                _warningIcon = value;
                NotifyPropertyChanged("WarningIcon");
            }
        }

        /// <summary>
        /// A whole-number percentage that SetEvent computes from each progress report.
        /// </summary>
        public int ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                _progressBarValue = value;
                NotifyPropertyChanged("ProgressBarValue");
            }
        }

        /// <summary>
        /// Each read builds a new command. It only closes the window passed as the parameter; the
        /// worker thread and session stay as they are, so a later LaunchProgressWindow shows the
        /// same view model.
        /// </summary>
        public ICommand CancelDownloadCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                                                    {
                                                        if (param != null)
                                                        {
                                                            param.DialogResult = true;
                                                            param.Close();
                                                        }
                                                    });
            }
        }

        /// <summary>
        /// Ignores its parameter and shows the user-facing DownloadFailedWithError text from
        /// Resources, while the log paths format the SupportInfo text. Both are filled with the
        /// current status code and its description.
        /// </summary>
        public ICommand LearnMoreCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>                                                  
                            MessageBoxView.Error(string.Format(Resources.DownloadFailedWithError, _updateStatus, GetErrorString()), false)
                                                        );                                                
            }
        }

        /// <summary>
        /// Maps the current _updateStatus to a localized description. Unknown, and any code not
        /// listed, falls to InternalError. Failure, for example, is not listed, so the catch paths
        /// that set Failure log the InternalError text. Pending and Ready fall to InternalError as
        /// well.
        /// </summary>
        private static string GetErrorString()
        {
            string errorDesc;
            switch (_updateStatus)
            {
                case (int)UpdateUtils.EvleviaUpdateStatus.Success:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.OK;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.Unknown:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.InternalError;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.UnknownServiceOffering:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.UnknownServiceOffering;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.ServiceRequestError:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.ServiceRequestError;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.RequestTimeout:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.RequestTimeout;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.ServiceInternalError:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.ServiceInternalError;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.UpdateServiceBusy:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.UpdateServiceBusy;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.UpdateServiceNotInstalled:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.UpdateServiceNotInstalled;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.ServiceProxyLoadError:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.ServiceProxyLoadError;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.BadParameter:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.BadParameter;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.NoAdminRight:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.NoAdminRight;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.SafeModeNotInstalled:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.SafeModeNotInstalled;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.DownloadError:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.DownloadError;
                    break;
                case (int)UpdateUtils.EvleviaUpdateStatus.InstallError:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.InstallError;
                    break;
                default:
                    errorDesc = Intel.EVLEVIA.Common.UI.Properties.Resources.InternalError;
                    break;
            }
            return errorDesc;
        }


        /// <summary>
        /// Behaves the same as CancelDownloadCommand: it sets DialogResult and closes the window
        /// given as the parameter, if there is one.
        /// </summary>
        public ICommand OkAfterErrorCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                                                    {
                                                        if (param != null)
                                                        {
                                                            param.DialogResult = true;
                                                            param.Close();
                                                        }
                                                    });
            }
        }

        /// <summary>
        /// Resets the last update date, then installs from the session that the download produced.
        /// Success closes the window. A non-success code, or an exception, switches the dialog to
        /// the error panel and logs the code and its text.
        /// </summary>
        public ICommand InstallCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                                                    {
                                                        try
                                                        {
                                                            // This inner try means a failing ZeroLastUpdateDate
                                                            // is only logged, and the install still goes ahead.
                                                            try
                                                            {
                                                                ServiceManager.Common.ServiceManager serviceManager =
                                                                    new ServiceManager.Common.ServiceManager();
                                                                serviceManager.ZeroLastUpdateDate();
                                                            }
                                                            catch (Exception exception)
                                                            {
                                                                EvleviaLogger.Instance.Error(exception);
                                                            }
                                                            // Uses the handle that DownloadUpdate returned. It
                                                            // is called again on every click, even after the
                                                            // download has finished.
                                                            _updateStatus =
                                                                _updateUtils.InstallUpdate(_updateSessionId);

                                                            if (_updateStatus != (int)UpdateUtils.EvleviaUpdateStatus.Success)
                                                            {
                                                                _downloadState = DownloadState.ErrorOccur;
                                                                EvleviaLogger.Instance.Error(string.Format(
                                                                    SupportInfo.DownloadFailedWithError, _updateStatus,
                                                                    GetErrorString()));
                                                                
                                                                NotifyChanges();
                                                            }
                                                            else
                                                            {
                                                                if (param != null)
                                                                {
                                                                    param.DialogResult = true;
                                                                    param.Close();
                                                                }
                                                            }
                                                        }
                                                        catch (Exception exception)
                                                        {
                                                            _updateStatus = (int)UpdateUtils.EvleviaUpdateStatus.Failure;
                                                            _downloadState = DownloadState.ErrorOccur;
                                                            EvleviaLogger.Instance.Error(exception,
                                                                                     string.Format(
                                                                                         SupportInfo.
                                                                                             DownloadFailedWithError,
                                                                                         _updateStatus,
                                                                                         GetErrorString()));
                                                            NotifyChanges();
                                                        }
                                                    });
            }
        }

        /// <summary>
        /// Callback passed to DownloadUpdate. Only eventCode and statusInformation are read. Code 2
        /// carries progress, code 1 marks the download ready, and every other code is treated as a
        /// download error. It returns 0 in every case, even after catching an exception.
        /// </summary>
        int SetEvent(int eventCode, IntPtr statusInformation, UInt32 dwFiles, IntPtr userData)
        {
            try
            {
                if (eventCode == 2)
                {
                    UpdateUtils.DownloadProgressInfo progressInfo = new UpdateUtils.DownloadProgressInfo();
                    // Copies the data at statusInformation into the new progressInfo object.
                    Marshal.PtrToStructure(statusInformation, progressInfo);

                    // For example, 750 current bytes of 1000 total gives 750 * 100 / 1000 = 75.
                    ProgressBarValue = (int)(progressInfo.currentBytes * 100 / progressInfo.totalByes);
                }
                else if (eventCode == 1)
                {
                    // Sets the ready state and notifies first, then aborts the thread the
                    // constructor started.
                    PrepareToInstall();
                    AbortStratDownloadThread();
                }
                else
                {
                    // Stores DownloadError, so GetErrorString and LearnMoreCommand show the
                    // DownloadError text.
                    _downloadState = DownloadState.ErrorOccur;
                    _updateStatus = (int)UpdateUtils.EvleviaUpdateStatus.DownloadError;
                    NotifyChanges();
                }
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }
            
            return 0;
        }

        /// <summary>
        /// May be called from any thread; the work is run synchronously on the UI dispatcher.
        /// ShowDialog blocks inside that call until the dialog closes, and the lock is taken on the
        /// UI thread. A later call, from any thread, runs in the dialog's nested message loop,
        /// re-enters the same lock, finds _progressView set, and only focuses the dialog.
        /// </summary>
        public static void LaunchProgressWindow(bool launchedFromTray)
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                {
                    lock (SynchProgressWindowLaunch)
                    {
                        if (_progressView == null)
                        {
                            if (_progressViewModel == null)
                            {
                                _progressViewModel = new ProgressViewModel();
                            }


                            _progressView = new ProgressView { DataContext = _progressViewModel, Owner = System.Windows.Application.Current.MainWindow };
                            // When opened from the tray, the dialog sits in the bottom-right
                            // corner of the primary screen's working area. For example, with a
                            // working area of right 1920 and bottom 1040 and a 300 by 200 dialog,
                            // Left is 1620 and Top is 840.
                            if (launchedFromTray)
                            {
                                _progressView.WindowStartupLocation = WindowStartupLocation.Manual;
                                _progressView.Top = SystemParameters.WorkArea.Bottom -
                                    _progressView.Height;
                                _progressView.Left = SystemParameters.WorkArea.Right -
                                    _progressView.Width;
                            }
                            else
                            {
                                _progressView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            }
                            // Clearing the static field on close lets the next launch create a
                            // fresh view while reusing _progressViewModel.
                            _progressView.Closed += CloseProgressWindow;
                            _progressView.ShowDialog();
                        }
                        // Runs after the ShowDialog call returns. If this call just opened and
                        // closed a new dialog, _progressView is already null and nothing happens.
                        // It has an effect only when a dialog was already open.
                        FocusProgressWindow();
                    }
                });
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }
        }

        /// <summary>
        /// Attached to the view's Closed event. It forgets the view so that LaunchedWindowIsActive
        /// returns false and the next launch builds a new one.
        /// </summary>
        public static void CloseProgressWindow(object sender, EventArgs eventArgs)
        {
            _progressView = null;
        }

        public static bool LaunchedWindowIsActive()
        {
            return _progressView != null;
        }

        public static void FocusProgressWindow()
        {
            if (_progressView != null)
            {
                _progressView.WindowState = WindowState.Normal;
                _progressView.Activate();
                // Turning Topmost on and then off brings the window in front of other windows
                // without leaving it pinned above them.
                _progressView.Topmost = true;
                _progressView.Topmost = false;
                _progressView.Focus();
            }
        }

        /// <summary>
        /// Raised after every change to _downloadState, because the three Show properties are
        /// computed from it and have no setters of their own.
        /// </summary>
        private void NotifyChanges()
        {
            NotifyPropertyChanged("ShowDownloadInProgress");
            NotifyPropertyChanged("ShowDownloadSuccessful");
            NotifyPropertyChanged("ShowProblemDuringDownload");
        }

        /// <summary>
        /// Aborts the worker thread started by the constructor. Any exception raised by the call is
        /// logged and swallowed.
        /// </summary>
        private static void AbortStratDownloadThread()
        {
            try
            {
                if (_startDownloadThread != null)
                {
                    _startDownloadThread.Abort();
                }
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }
        }

        /// <summary>
        /// Called from StartDownload when DownloadUpdate already reports Ready, and from SetEvent
        /// on code 1. The state is set first, and a failing ZeroLastUpdateDate is only logged, so
        /// the success panel still appears.
        /// </summary>
        private void PrepareToInstall()
        {
            _downloadState = DownloadState.FinishedSuccessfully;

            try
            {
                ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
                serviceManager.ZeroLastUpdateDate();
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }
            NotifyChanges();

        }

        /// <summary>
        /// Downloading is set only by the constructor. ErrorOccur and FinishedSuccessfully are each
        /// set from several paths, and the last one to run wins.
        /// </summary>
        public enum DownloadState
        {
            Downloading,
            ErrorOccur,
            FinishedSuccessfully
        };
    }
}
