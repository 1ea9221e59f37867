/*
 * Drives the hub's main window, which shows tools as a rotating carousel or as 9-item grid pages,
 * and tracks sign-in state, license acceptance and which tool is selected. The constructor loads
 * settings and starts a message watcher. Watcher events are passed to the UI thread, where they
 * add, replace or remove tool entries in Applets. Each list change goes through SetApplets, so
 * bindings on Applets and ListForGrid refresh. A background worker, started only by
 * StartIsvListenerWorker, serves one partner-tool registration client at a time over a per-user
 * named pipe. Static members track a single USB unblock request window that device-detached
 * messages can close.
 */
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ThirdPartyApp.UI.ViewModel;
using Intel.EVLEVIA.ThirdPartyApp.UI.View;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.UsbBlocker.UI;
using Intel.EVLEVIA.UsbBlocker.UI.View;
using Intel.EVLEVIA.UsbBlocker.UI.ViewModel;
using Binding = System.Windows.Data.Binding;
using MessageBox = System.Windows.MessageBox;

namespace Intel.EVLEVIA.UI.ViewModels
{
    [Export]
    public class MainViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Number of applets on one grid page; paging, pager visibility and the page of a selected
        /// item all divide or compare by this value.
        /// </summary>
        private const int pageSize = 9;
        /// <summary>
        /// Command-line switch; the argument after it names the applet to open, or the alert
        /// center.
        /// </summary>
        private const string StartApplicationFlag = "-startapplication";
        private bool _homeViewContentIsVisible = true;
        /// <summary>
        /// Top index from the previous carousel wrap; WrapCarousel compares the new top index with
        /// it to decide which way the applets rotate.
        /// </summary>
        private int _lastTopIndex = 2;
        private readonly LoginService _loginService;
        /// <summary>
        /// Backing list for Applets; it holds ApplicationViewModelBase instances, and the code
        /// casts each entry to that type.
        /// </summary>
        private List<object> _applets;
        private string _authenticateText;
        private bool _carouselViewIsSelected;
        private string _greetings;
        private bool _gridViewIsSelected;
        private bool _isAuthenticated;
        private bool _isEmailConfigured;
        private object _selectedItemViewModel;
        private bool _summaryViewContentIsVisible;
        private bool _useCustomProductName;
        private bool _useIntelProductName;
        private bool _allowCarouselView = true;
        private BitmapImage _customLogo1;
        private bool _useCustomLogo;
        private BitmapImage _customLogo2;
        private bool _showGridPager;
        private bool _downloadMoreAppsIsVisible;
        private bool _showHomeSubContent;
        private string _eula;
        /// <summary>
        /// Runs the pipe accept loop; it is created in the constructor and started separately by
        /// StartIsvListenerWorker.
        /// </summary>
        private BackgroundWorker _isvListernerWorker;
        private MessageEventWatcherImpl _watcher;
        /// <summary>
        /// Per-user pipe name, fixed at construction, so each logged-in user gets a separate pipe.
        /// </summary>
        private readonly string _pipeName;

        public MainViewModel()
        {
            // The watcher is started before the rest of the state is set, so an early event can
            // arrive while Applets is still null; the handlers check _applets for null.
            _watcher = new MessageEventWatcherImpl();
            _watcher.EventArrived += WatcherEventArrived;
            _watcher.Start();
            // Static event: unsigned applets are merged in whenever the settings dialog finishes
            // configuring. Dispose removes this handler so a disposed instance is no longer
            // called.
            ApplicationSettingsDetailsViewModel.ConfigurationEnded += AddUnsignedApplets;
            _heartbeatService = new HeartbeatService();

            CarouselViewIsSelected = true;
            GridViewIsSelected = false;
            _loginService = new LoginService();
            LoginService.LogInEvent += LoginServiceLogInEvent;
            LoginService.LogOutEvent += LoginServiceLogOutEvent;

            // The welcome text and image come from the hybrid settings; the formatted product
            // description and the localized welcome text are the defaults passed to Load.
            var hybridOem = HybridSettingsData.Load(
                string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.MainViewModel_windowDescription, ProductName),
                LocalizedMessages.GetMessage(MessagesId.AboutWelcomeText));

            WindowDescription = hybridOem.WelcomeWindowText;
            WelcomeImage = hybridOem.WelcomeWindowImage;
            var fileNotFound = false;

            var uiData = UiSettingsData.Load(out fileNotFound);
            // A missing settings file, or a license text that is empty or only whitespace, falls
            // back to the localized default EULA.
            _eula = fileNotFound || StringUtils.IsTrimmedStringNullOrEmpty(uiData.LicenseAgreement)
                        ? LocalizedMessages.GetMessage(MessagesId.EulaDefaultText)
                        : uiData.LicenseAgreement;

            UseCustomLogo = GlobalApplicationInfo.LeftLogoExists;
            CustomLogo1 = GlobalApplicationInfo.CustomLogoLeft;
            CustomLogo2 = GlobalApplicationInfo.CustomLogoRight;
            UseCustomProductName = StringUtils.ToLowerReplaceCopyrights(ProductName) !=
                                   StringUtils.ToLowerReplaceCopyrights(LocalizedMessages.GetMessage(
                                       MessagesId.AboutApplicationName));
            ShowHomeSubContent = !fileNotFound && uiData.AppUpStoreDisplayed;
            DownloadMoreAppsIsVisible = !fileNotFound && uiData.AppUpStoreDisplayed;

            MoveToNextPageCommand = new RelayCommand(MoveToNextPageAction);
            MoveToPrevPageCommand = new RelayCommand(MoveToPrevPageAction);
            // Hybrid settings can hide the carousel; the default is to allow it.
            AllowCarouselView = !HybridCommonSettingData.Load().HideCarousel;

            // Raised at construction so the binding reads the current admin state from
            // WindowsUtils.
            NotifyPropertyChanged("IsUserLocalAdmin");
            // The backslash in a DOMAIN\name account becomes an underscore, so the account is
            // appended as one name segment: DOMAIN\name gives a name ending in DOMAIN_name.
            _pipeName = "IntelSmallBusinessAdvantageIsvNamedPipe" +
                        WindowsUtils.GetCurrentLoggedInUser().Replace('\\', '_');
            _isvListernerWorker = new BackgroundWorker();
            _isvListernerWorker.DoWork += IsvPipeWorkerOnDoWork;
            // Cancellation is only requested; the loop checks it between client connections.
            _isvListernerWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Dispatches watcher messages. Only messages whose ApplicationId matches this UI's GUID
        /// are handled, and the event id selects the action.
        /// </summary>
        private void WatcherEventArrived(EvleviaMessage alert)
        {
            // Messages meant for other applications are ignored.
            if (alert.ApplicationId == GlobalApplicationInfo.EvleviaUiGuid)
            {
                switch ((MessagesId)alert.EventId)
                {
                    case MessagesId.IDS_CONSUMER_REMINDER:
                        break;
                    // Changes to the applet list run synchronously on the UI thread through
                    // Dispatcher.Invoke, because bound collections and selection are changed
                    // there.
                    case MessagesId.MsgIsvInstall:
                        Application.Current.Dispatcher.Invoke(new Action(AddUpdatedIsvApplets));
                        break;
                    case MessagesId.MsgIsvUnInstall:
                        Application.Current.Dispatcher.Invoke(
                            new Action(() => RemoveUpdatedIsvApplets(alert.Message)));
                        break;
                    // An added partner tool is treated as pre-bundled, so an entry already in the
                    // list keeps its name and large image.
                    case MessagesId.MsgIsvAdded:
                        Application.Current.Dispatcher.Invoke(
                            new Action(() => UpdateRegisteredIsvApplets(alert.Message, true)));
                        break;
                    case MessagesId.MsgIsvRemove:
                        // Removal checks the saved order to see whether this GUID was a
                        // pre-bundled non-core app. That flag decides whether the entry keeps its
                        // name and large image when it is updated. The message must be a GUID
                        // string; otherwise the Guid constructor throws FormatException.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var localApps = UiAllApplicationsData.LoadOrder().NonIntelApps;
                                var isPre =
                                    localApps.Any(
                                        app => app.Guid == new Guid(alert.Message) && app.IsPreBundle);
                                UpdateRegisteredIsvApplets(alert.Message, isPre);
                            }
                            ));
                        break;
                    case MessagesId.MsgDeviceDetachedEvent:
                        Application.Current.Dispatcher.Invoke(new Action(() => DeviceDetachedEvent(alert.Message)));
                        break;
                    // A locked message signs the user out directly on the watcher's thread; the
                    // LogOutEvent handler then clears IsAuthenticated.
                    case MessagesId.EvleviaUiCcfIsLocked:
                        _loginService.LogOut();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Must be called once; RunWorkerAsync throws InvalidOperationException if the worker is
        /// already busy.
        /// </summary>
        internal void StartIsvListenerWorker()
        {
            _isvListernerWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Serves pipe clients one after another until cancellation is requested. A failure with
        /// one client is logged and the loop goes on with a fresh pipe instance. Because
        /// WaitForConnection blocks, a cancel request takes effect only after the next client
        /// connects.
        /// </summary>
        private void IsvPipeWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var worker = sender as BackgroundWorker;
            if (worker == null)
            {
                return;
            }
            while (!worker.CancellationPending)
            {
                try
                {
                    HandleIsvClient();
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Warning(ex);
                }
            }
        }
        /// <summary>
        /// Serves one registration client. It creates a message-mode duplex pipe instance and waits
        /// for a connection, then reads three strings. It checks that the client runs as an
        /// administrator, and runs the registration dialog flow on the UI thread. The reply is a
        /// status string, followed by the registration info when the check passes.
        /// </summary>
        private void HandleIsvClient()
        {

            var pipeSercurity = new PipeSecurity();
            // Local users get read/write access, so non-elevated user clients can connect. Only
            // this program's own user may create new instances of this pipe, so no other user can
            // stand in as its server.
            pipeSercurity.AddAccessRule(new PipeAccessRule(
                        new SecurityIdentifier("S-1-5-32-545"), //BUILTIN_USERS_SID,
                        PipeAccessRights.ReadWrite | PipeAccessRights.ReadPermissions,
                        AccessControlType.Allow)
                    );
            pipeSercurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.CreateNewInstance, AccessControlType.Allow));

            //Two way stream that runs impersonated in user space.
            var npss = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 10,
                                                 PipeTransmissionMode.Message, PipeOptions.None, 1024, 1024, pipeSercurity);
            npss.WaitForConnection();
            // Reads exactly three values: the application name, the signing company, and the data
            // passed on to the registration call.
            using (var pStream = new StreamReaderAndWriter(npss))
            {
                var args = pStream.Read(3);
                string registrationInfo = null;
                var status = IsvStatus.EVLEVIA_ISV_UNKNOWN_ERROR;
                try
                {
                    // RunAsClient runs the check under the client's identity, so
                    // WindowsUtils.IsUserAdmin sees the caller's rights. Any exception, including
                    // the UnauthorizedAccessException from the check, is answered with
                    // ERROR_REQUIRE_ELEVATION and nothing is registered.
                    npss.RunAsClient(IsClientElevatedAdmin);
                }
                catch (Exception)
                {
                    pStream.Write(new[] { IsvStatus.ERROR_REQUIRE_ELEVATION.ToString() });
                    return;
                }
                // Invoke blocks this worker until the dialogs close, so status and
                // registrationInfo are set before they are written back.
                Application.Current.Dispatcher.Invoke(
                    new Action(() => { status = NewIsvApplicationRequest(args, out registrationInfo); }));

                pStream.Write(new[] { status.ToString(), registrationInfo });

            }
        }

        /// <summary>
        /// Runs as client.
        /// </summary>
        private static void IsClientElevatedAdmin()
        {
            //Assume this is the client requesting to open the pipe connection.
            if (!WindowsUtils.IsUserAdmin())
            {
                // Thrown while impersonating, so the caller gets the elevation error instead of a
                // registration.
                throw new UnauthorizedAccessException();
            }
        }

        public BitmapImage CustomLogo1
        {
            get { return _customLogo1; }
            set
            {
                _customLogo1 = value;
                NotifyPropertyChanged("CustomLogo1");
            }
        }

        /// <summary>
        /// Shows the EULA modally, owned by the main window. It returns true only when the dialog
        /// result is explicitly true; closing without a choice counts as declined.
        /// </summary>
        public bool ShowTermsAndConditions()
        {
            var termsAndConditionsDialog = new TermsAndConditionsView
                {
                    DataContext = new TermsAndConditionsViewModel(_eula),
                    Owner = Application.Current.MainWindow
                };

            termsAndConditionsDialog.ShowDialog();

            return termsAndConditionsDialog.DialogResult != null && termsAndConditionsDialog.DialogResult.Value;
        }

        /// <summary>
        /// Sends the EULA acceptance event at most once. A stored true means it was already sent.
        /// The flag becomes true only when the call returns 0, and it is saved, so a failed send
        /// stays false and ShowLicenses tries again on its next run.
        /// </summary>
        private void SendEulaAcceptanceEvent()
        {
            //sending the license agreement info has not been sent before
            if (AllUsersGuiData.Instance.LicenseEventSent != null)
            {
                if (AllUsersGuiData.Instance.LicenseEventSent.Value)
                {
                    return;
                }
            }
            int retValue;
            retValue = TangoCreekUtil.EulaAcceptanceEvent();
            AllUsersGuiData.Instance.LicenseEventSent = retValue == 0;
            AllUsersGuiData.Instance.Save();
        }

        /// <summary>
        /// Returns true when the license is already accepted or the user accepts it now. On
        /// decline, or on any error while showing it, the app shuts down and false is returned.
        /// First, if an earlier acceptance event is recorded as not sent, it is resent on a
        /// background thread.
        /// </summary>
        internal bool ShowLicenses()
        {
            //send eula accepatance info for the old customers that already accepted licenses but before the release notification was developed
            if (AllUsersGuiData.Instance.LicenseEventSent != null)
            {
                if (!AllUsersGuiData.Instance.LicenseEventSent.Value)
                {
                    var sendThread = new Thread(new ThreadStart(SendEulaAcceptanceEvent));
                    sendThread.Start();
                }
            }

            // Once the license has been handled in this process, later calls return at once.
            if (App.LicenseWasShown)
                return true;

            // A static guard against reentry: a second call while the dialog is open returns false
            // instead of showing another dialog.
            if (_showingLicenses)
                return false;

            _showingLicenses = true;

            if (!AllUsersGuiData.Instance.LicenseAccepted)
            {
                try
                {
                    if (!ShowTermsAndConditions())
                    {
                        if (Application.Current != null && Application.Current.MainWindow != null)
                        {
                            var mainWindow = Application.Current.MainWindow as MainWindow;
                            mainWindow.ShutDownApp(500);
                        }
                        return false;
                    }
                    // The sent flag is set to false before the send thread starts. That marks the
                    // event as pending, so a failed send is retried on the next ShowLicenses run.
                    AllUsersGuiData.Instance.LicenseAccepted = true;
                    AllUsersGuiData.Instance.LicenseEventSent = false;
                    AllUsersGuiData.Instance.Save();
                    var thrd = new Thread(new ThreadStart(SendEulaAcceptanceEvent));
                    thrd.Start();
                }
                catch (Exception)
                {
                    // Any exception while showing or saving the license is treated like a decline.
                    var mainWindow = Application.Current.MainWindow as MainWindow;
                    _showingLicenses = false;
                    mainWindow.ShutDownApp(500);
                    return false;
                }
            }

            App.LicenseWasShown = true;
            _showingLicenses = false;

            return true;
        }

        /// <summary>
        /// Shared by all instances, because license handling is done once per process.
        /// </summary>
        private static bool _showingLicenses = false;

        public bool OpenConfigurationSettings { get; set; }

        /// <summary>
        /// Asks whether to configure the product now. The "never remind me" checkbox binds to
        /// DetailsViewModel.NeverRemindMe on the popup view model. The later and refuse buttons map
        /// to the close-confirm and cancel commands, and the result goes to callback.
        /// </summary>
        public void ShowUnconfigureEvleviaPopup(Action<bool?> callback)
        {
            var applicationName = string.Format(LocalizedMessages.GetMessage(MessagesId.ApplicationName),
                                                ProductName);

            var dataInfo = string.Format(LocalizedMessages.GetMessage(MessagesId.UnconfigurePopUpMessage),
                                         ProductName);

            var viewModel = new UnConfiguredPopUpViewModel();

            var bind = new Binding("DetailsViewModel.NeverRemindMe");
            MessageBoxView.ShowMsg(applicationName, dataInfo,
                                   MessageBoxType.YesNo, true, bind, viewModel, callback, true,
                                   new MessageBoxButtonDefinition(
                                       LocalizedMessages.GetMessage(MessagesId.MessageBoxCwOptionLater),
                                       MessageBoxView.CloseConfirmCommand),
                                   new MessageBoxButtonDefinition(
                                       LocalizedMessages.GetMessage(MessagesId.MessageBoxCwOptionRefuse),
                                       MessageBoxView.CancelCommand, false)
                );
        }

        /// <summary>
        /// Defaults to true (show the popup) unless the common UI settings file exists, loads
        /// without a not-found result, and returns an object.
        /// </summary>
        public bool IsShowUnconfigurePopup()
        {
            if (CommonUiSettingsData.FileExists)
            {
                var fileNotFound = false;
                var commonUiSettingsData = CommonUiSettingsData.Load(out fileNotFound);

                if (commonUiSettingsData != null && !fileNotFound)
                {
                    return commonUiSettingsData.ShowUnconfigurePopup;
                }
            }
            return true;
        }

        public BitmapImage CustomLogo2
        {
            get { return _customLogo2; }
            set
            {
                _customLogo2 = value;
                NotifyPropertyChanged("CustomLogo2");
            }
        }

        private HeartbeatService _heartbeatService;

        /// <summary>
        /// Static, so one USB unblock request window is tracked across all callers; it is set when
        /// a request is launched and read by DeviceDetachedEvent.
        /// </summary>
        private static UsbLocalUnblockWindow _requestUsbUnblockView;

        public bool UseCustomLogo
        {
            get { return _useCustomLogo; }
            set
            {
                _useCustomLogo = value;
                NotifyPropertyChanged("UseCustomLogo");
            }
        }

        public bool DownloadMoreAppsIsVisible
        {
            get { return _downloadMoreAppsIsVisible; }
            set
            {
                _downloadMoreAppsIsVisible = value;
                NotifyPropertyChanged("DownloadMoreAppsIsVisible");
            }
        }

        /// <summary>
        /// Keeps the backing fields of the two product-name flags as opposites, and raises change
        /// notifications for both.
        /// </summary>
        public bool UseCustomProductName
        {
            get { return _useCustomProductName; }
            set
            {
                _useCustomProductName = value;
                _useIntelProductName = !value;
                NotifyPropertyChanged("UseCustomProductName");
                NotifyPropertyChanged("UseIntelProductName");
            }
        }

        /// <summary>
        /// Read-only pass-through of the build condition; it raises no change notification.
        /// </summary>
        public bool IsPreProduction
        {
            get { return Conditions.IsPreProduction; }
        }

        public bool UseIntelProductName
        {
            get { return _useIntelProductName; }
            set
            {
                _useIntelProductName = value;
                _useCustomProductName = !value;
                NotifyPropertyChanged("UseIntelProductName");
                NotifyPropertyChanged("UseCustomProductName");
            }
        }

        public bool HomeViewContentIsVisible
        {
            get { return _homeViewContentIsVisible; }
            set
            {
                _homeViewContentIsVisible = value;
                NotifyPropertyChanged("HomeViewContentIsVisible");
            }
        }

        public bool SummaryViewContentIsVisible
        {
            get { return _summaryViewContentIsVisible; }
            set
            {
                _summaryViewContentIsVisible = value;
                NotifyPropertyChanged("SummaryViewContentIsVisible");
            }
        }

        public bool ShowHomeSubContent
        {
            get { return _showHomeSubContent; }
            set
            {
                _showHomeSubContent = value;
                NotifyPropertyChanged("ShowHomeSubContent");
            }
        }

        public Action<object> OnAutorotateCarousel { get; set; }

        public bool AllowCarouselView
        {
            get { return _allowCarouselView; }
            set
            {
                _allowCarouselView = value;
                NotifyPropertyChanged("AllowCarouselView");
            }
        }

        /// <summary>
        /// Carousel and grid selection are separate flags; the commands set them together so
        /// exactly one is true.
        /// </summary>
        public bool CarouselViewIsSelected
        {
            get { return _carouselViewIsSelected; }
            set
            {
                _carouselViewIsSelected = value;
                NotifyPropertyChanged("CarouselViewIsSelected");
            }
        }

        public bool GridViewIsSelected
        {
            get { return _gridViewIsSelected; }
            set
            {
                _gridViewIsSelected = value;
                NotifyPropertyChanged("GridViewIsSelected");
            }
        }

        /// <summary>
        /// A new command object is built on every get; the same holds for the other command
        /// properties below.
        /// </summary>
        public ICommand SelectCarouselViewCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        CarouselViewIsSelected = true;
                        GridViewIsSelected = false;
                        ShowGridPager = false;
                    });
            }
        }

        public ICommand SelectGridViewCommand
        {
            get { return new RelayCommand(param => SetGridView()); }
        }

        /// <summary>
        /// Evaluated on every read; the constructor raises its change notification once so the
        /// initial binding picks it up.
        /// </summary>
        public bool IsUserLocalAdmin
        {
            get { return WindowsUtils.IsUserAdmin(); }
        }

        /// <summary>
        /// Shared by the grid command; the pager flag is still gated by the applet count in
        /// ShowGridPager.
        /// </summary>
        private void SetGridView()
        {
            CarouselViewIsSelected = false;
            GridViewIsSelected = true;
            ShowGridPager = true;
        }

        /// <summary>
        /// The setter raises ListForGrid too, because the current grid page is derived from this
        /// list.
        /// </summary>
        public List<object> Applets
        {
            get { return _applets; }
            private set
            {
                _applets = value;
                NotifyPropertyChanged("Applets");
                NotifyPropertyChanged("ListForGrid");
            }
        }

        /// <summary>
        /// Always copies into a new list, so callers that pass _applets itself still replace the
        /// reference and refresh bindings. _applets then points to the copy.
        /// </summary>
        public void SetApplets(IEnumerable<object> applets)
        {
            Applets = new List<object>(applets);
        }

        private int _currentPage;

        /// <summary>
        /// Changing the page recomputes the grid slice.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                NotifyPropertyChanged("CurrentPage");
                NotifyPropertyChanged("ListForGrid");
            }
        }

        /// <summary>
        /// Page slice of Applets, 9 items per page. With 20 applets, page 1 skips 9 and takes items
        /// 9 to 17, and page 2 holds only items 18 and 19. It is null while Applets is unset.
        /// </summary>
        public List<object> ListForGrid
        {
            get
            {
                // Return smaller page of applets if the number of applets is different than the regualr page size
                return Applets == null
                           ? null
                           : Applets.Skip(CurrentPage*pageSize).Take(pageSize).ToList();
            }
        }

        public RelayCommand MoveToNextPageCommand { get; set; }

        /// <summary>
        /// Stops at page index 2, so paging reaches at most the third page (items 18 to 26),
        /// whatever the applet count.
        /// </summary>
        private void MoveToNextPageAction(object parameter)
        {
            if (CurrentPage < 2)
            {
                CurrentPage++;
            }
            NotifyPropertyChanged("ListForGrid");
        }

        public RelayCommand MoveToPrevPageCommand { get; set; }

        /// <summary>
        /// Never goes below page 0; the extra ListForGrid notification refreshes the grid even when
        /// the page did not change.
        /// </summary>
        private void MoveToPrevPageAction(object parameter)
        {
            if (CurrentPage > 0)
            {
                CurrentPage--;
            }
            NotifyPropertyChanged("ListForGrid");
        }

        /// <summary>
        /// Setting a value clears every applet's indicator and marks the new one as selected. It
        /// switches to the summary view and moves the grid to the page holding the item. Null only
        /// clears the indicators. Applets must be set first, and a non-null value must be an
        /// ApplicationViewModelBase.
        /// </summary>
        public object SelectedItemViewModel
        {
            get { return _selectedItemViewModel; }
            set
            {
                UnSelectApplets();

                _selectedItemViewModel = value;
                if (value != null)
                {
                    HomeViewContentIsVisible = false;
                    SummaryViewContentIsVisible = true;
                    var appViewModel = SelectedItemViewModel as ApplicationViewModelBase;
                    appViewModel.SelectedItemIndicatorOpacity = 1.0;
                    appViewModel.NonSelectedItemIndicatorOpacity = 0.0;

                    // An item missing from the list has index -1, and -1 / 9 is 0 in C# integer
                    // division, so it falls back to page 0. Index 13 gives page 1.
                    var indexOfItem = Applets.IndexOf(appViewModel);
                    CurrentPage = indexOfItem / pageSize;
                }
                NotifyPropertyChanged("SelectedItemViewModel");
            }
        }

        /// <summary>
        /// Each change recomputes the sign-in button text, so the label follows the login and
        /// logout events.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
            set
            {
                _isAuthenticated = value;
                NotifyPropertyChanged("IsAuthenticated");
                AuthenticateText = CalcAuthText();
            }
        }

        public string AuthenticateText
        {
            get { return _authenticateText; }
            set
            {
                _authenticateText = value;
                NotifyPropertyChanged("AuthenticateText");
            }
        }

        public bool IsEmailConfigured
        {
            get { return _isEmailConfigured; }
            set
            {
                _isEmailConfigured = value;
                NotifyPropertyChanged("IsEmailConfigured");
            }
        }

        public string Greetings
        {
            get { return _greetings; }
            set
            {
                _greetings = value;
                NotifyPropertyChanged("Greetings");
            }
        }

        /// <summary>
        /// Going home hides the summary and clears the selection, which resets every applet's
        /// indicators.
        /// </summary>
        public ICommand HomeCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        HomeViewContentIsVisible = true;
                        SummaryViewContentIsVisible = false;
                        SelectedItemViewModel = null;
                    });
            }
        }

        public ICommand AlertCenterCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        //start the alert center
                        var viewModel = new AlertCenterViewModel(string.Empty);

                        var alerts = new AlertCenterView { DataContext = viewModel, Owner = Application.Current.MainWindow };
                        alerts.ShowDialog();
                    });
            }
        }

        /// <summary>
        /// Settings open without a password when the service is not configured; otherwise the
        /// password prompt must succeed. The view model is disposed after the modal dialog closes.
        /// </summary>
        public ICommand SettingsCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        System.Security.SecureString pass;

                        if (!LoginService.CheckServiceConfigured() || _loginService.GetPassword(out pass))
                        {
                            //must be called from the main thread
                            CcfOperationsMng.Instance.InitCCF();

                            var applicationSettingsView = new ApplicationSettingsView();
                            var applicationSettingsViewModel = new ApplicationSettingsViewModel(applicationSettingsView);

                            applicationSettingsView.DataContext = applicationSettingsViewModel;

                            applicationSettingsView.Owner = Application.Current.MainWindow;
                            applicationSettingsView.ShowDialog();
                            ((IDisposable)applicationSettingsView.DataContext).Dispose();
                        }
                    });
            }
        }

        public ICommand AboutCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        var aboutWindow = new AboutView
                            {DataContext = new AboutViewModel(UseCustomProductName), Owner = Application.Current.MainWindow};
                        aboutWindow.ShowDialog();
                    });
            }
        }

        public ICommand UpdateCommand
        {
            get { return new RelayCommand(param => UpdateViewModel.LaunchUpdateWindow()); }
        }

        public ICommand HelpCommand
        {
            get
            {
                return new RelayCommand(param => new HelpView
                    {DataContext = new HelpViewModel(), Owner = Application.Current.MainWindow}.ShowDialog());
            }
        }

        /// <summary>
        /// Toggles sign-in: an authenticated user is logged out. A failed login sends the user to
        /// the set-password flow when configuration requires it.
        /// </summary>
        public ICommand AuthenticateCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        if (IsAuthenticated)
                        {
                            _loginService.LogOut();
                            return;
                        }
                        if (!_loginService.LogIn())
                        {
                            var appSettings = new ApplicationSettings();
                            appSettings.CheckConfiguredAndDirectToSetPasswordDialog();
                        }
                    });
            }
        }

        private List<BottomAppViewModel> _bottomApps;

        /// <summary>
        /// An unset list reads as a new empty list, which is not stored; ShowBottomApps reads the
        /// field, so it stays false until the list is set.
        /// </summary>
        public List<BottomAppViewModel> BottomApps
        {
            get { return _bottomApps ?? new List<BottomAppViewModel>(); }
            private set
            {
                _bottomApps = value;
                NotifyPropertyChanged("BottomApps");
                NotifyPropertyChanged("ShowBottomApps");
            }
        }

        public void SetBottomApps(IEnumerable<BottomAppViewModel> bottomApps)
        {
            BottomApps = new List<BottomAppViewModel>(bottomApps);
        }

        public bool ShowBottomApps
        {
            get { return _bottomApps != null && _bottomApps.Count > 0; }
        }

        private void LoginServiceLogOutEvent(object sender, EventArgs e)
        {
            IsAuthenticated = false;
        }

        private void LoginServiceLogInEvent(object sender, EventArgs e)
        {
            IsAuthenticated = true;
        }

        /// <summary>
        /// Switches to the summary view, finds the page that holds the item, and selects the item.
        /// The carousel is rotated only when the item or the page actually changes. A null Applets
        /// list throws, is caught, and gives page 0. OnAutorotateCarousel must be assigned before
        /// any item is selected.
        /// </summary>
        public void OnItemSelected(object selectedItem)
        {
            HomeViewContentIsVisible = false;
            SummaryViewContentIsVisible = true;
            int selectedItemPage;
            try
            {
                var tempIndexOfItem = Applets.IndexOf(selectedItem);
                selectedItemPage = tempIndexOfItem / pageSize;
            }
            catch
            {
                selectedItemPage = 0;
            }
            
            // Also reselects an item that is already selected when it sits on another page, so the
            // grid moves to that page.
            if (SelectedItemViewModel != selectedItem || CurrentPage != selectedItemPage)
            {
                SelectedItemViewModel = selectedItem;
                // Rotate the carousel
                OnAutorotateCarousel(SelectedItemViewModel);
            }
            
        }

        /// <summary>
        /// Wrap the carousel.
        /// This code is not in the CarouselControl library since the bindings
        /// are one way only and hold references to the applets list.
        /// If the sorting would change the references, it wont be possible/really hard
        /// to return the data through the bindings to the applets list.
        /// </summary>
        /// <param name="topIndex">The top index.</param>
        public void WrapCarousel(int topIndex)
        {
            // Assumes the SortOrder values are 0 to Count-1. When the top index grew, every order
            // drops by one and 0 wraps to Count-1: with 5 applets, orders 0,1,2,3,4 become
            // 4,0,1,2,3, so the first applet moves to the end. Otherwise every order rises by one
            // and Count-1 wraps to 0, so the last applet moves to the front.
            if (topIndex > _lastTopIndex)
            {
                foreach (var applet in Applets.Cast<ApplicationViewModelBase>())
                {
                    if (applet.SortOrder - 1 < 0)
                    {
                        applet.SortOrder = Applets.Count() - 1;
                    }
                    else
                    {
                        applet.SortOrder = applet.SortOrder - 1;
                    }
                }
            }
            else
            {
                foreach (var applet in Applets.Cast<ApplicationViewModelBase>())
                {
                    if (applet.SortOrder + 1 > Applets.Count() - 1)
                    {
                        applet.SortOrder = 0;
                    }
                    else
                    {
                        applet.SortOrder = applet.SortOrder + 1;
                    }
                }
            }
            // Re-sorting builds a new list, which raises Applets and ListForGrid notifications for
            // the carousel.
            Applets = Applets.OrderBy(a => (a as ApplicationViewModelBase).SortOrder).ToList();
            _lastTopIndex = topIndex;
        }

        private void UnSelectApplets()
        {
            foreach (var appViewModel in Applets.Cast<ApplicationViewModelBase>())
            {
                appViewModel.SelectedItemIndicatorOpacity = 0.0;
                appViewModel.NonSelectedItemIndicatorOpacity = 1.0;
            }
        }

        public void LoadConfiguration()
        {
            AuthenticateText = CalcAuthText();
        }

        /// <summary>
        /// Returns the login label by default and the logout label when authenticated. It returns
        /// null when the service is configured with an empty password. A WMI NotFound error is
        /// logged and the login label kept; other management errors are rethrown.
        /// </summary>
        private string CalcAuthText()
        {
            var authenticateText = Intel.EVLEVIA.Common.UI.Properties.Resources.MainViewModel_Login;
            try
            {
                if (LoginService.CheckServiceConfigured() && LoginService.CheckEmptyPassword())
                {
                    authenticateText = null;
                }
                else if (IsAuthenticated)
                {
                    authenticateText = Intel.EVLEVIA.Common.UI.Properties.Resources.MainViewModel_Logout;
                }
            }
            catch (ManagementException ex)
            {
                if (ex.ErrorCode == ManagementStatus.NotFound)
                {
                    EvleviaLogger.Instance.Error(ex, SupportInfo.LoadConfigurationError);
                }
                else
                {
                    throw;
                }
            }
            return authenticateText;
        }

        private string _windowDescription;

        public string WindowDescription
        {
            get { return _windowDescription; }
            set
            {
                _windowDescription = value;
                NotifyPropertyChanged("WindowDescription");
            }
        }

        private BitmapImage _welcomeImage;

        public BitmapImage WelcomeImage
        {
            get { return _welcomeImage; }
            set
            {
                _welcomeImage = value;
                NotifyPropertyChanged("WelcomeImage");
            }
        }

        public string PoweredByString
        {
            get { return LocalizedMessages.GetMessage(MessagesId.AboutPoweredBy); }
        }

        /// <summary>
        /// True only when the pager was requested and there are more than 9 applets; with exactly 9
        /// it stays hidden. Reading it needs Applets to be set.
        /// </summary>
        public bool ShowGridPager
        {
            get { return _showGridPager && Applets.Count > pageSize; }
            set
            {
                _showGridPager = value;
                NotifyPropertyChanged("ShowGridPager");
            }
        }

        /// <summary>
        /// Only the first flag that has a value after it is handled. The arguments
        /// -startapplication alertcenter open the alert center on the UI thread. Any other value
        /// picks the applet whose CommandLineIdentifier matches it, ignoring case, and an unknown
        /// identifier does nothing. A flag as the last argument is skipped.
        /// </summary>
        public void SelectItemFromCommandLine(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (!args[i].Equals(StartApplicationFlag, StringComparison.InvariantCultureIgnoreCase) ||
                    (i + 1) >= args.Length) continue;

                var hlpCheckGuid = args[i + 1];
                // An empty value after the flag ends the scan.
                if (String.IsNullOrEmpty(hlpCheckGuid)) return;

                if (hlpCheckGuid.Equals("alertcenter", StringComparison.InvariantCultureIgnoreCase))
                {
                    Application.Current.Dispatcher.Invoke(new Action(OpenAlertCenter));
                    return;
                }

                object appletFound = Applets.Find(
                    a => hlpCheckGuid.Equals(((ApplicationViewModelBase) a).Application.CommandLineIdentifier,
                                             StringComparison.InvariantCultureIgnoreCase));

                if (appletFound != null)
                {
                    OnItemSelected(appletFound);
                }

                return;
            }
        }

        private void OpenAlertCenter()
        {
            AlertCenterCommand.Execute(null);
        }

        /// <summary>
        /// Handles the request for new isv application
        /// </summary>

        public IsvStatus NewIsvApplicationRequest(string[] args, out string registrationInfo)
        {
            // Handles one registration request on the UI thread. It needs at least three
            // arguments, then brings the window back from the tray and asks the user to accept the
            // tool. Registration uses the password from the login prompt, or the prompt that
            // follows password setup. The returned status tells which step failed.
            bool? userAcceptAgreement = null;
            registrationInfo = String.Empty;
            if (args == null || (args.Length < 3))
            {
                return IsvStatus.ERROR_UNABLE_TO_VERIFY_SIGNATURE;
            }


            var main = Application.Current.MainWindow as MainWindow;
            if (main != null) main.RestoreFromSysTray();

            var loginService = new LoginService();
            var appSettings = new ApplicationSettings();

            // Starts as false, so if the agreement callback does not set true before the check
            // below, the request is treated as declined.
            userAcceptAgreement = false;
            ShowIsvAgreement(agreementResponse => userAcceptAgreement = agreementResponse, args[0], args[1]);

            if (userAcceptAgreement.HasValue && userAcceptAgreement.Value)
            {
                System.Security.SecureString psw;
                // On the first try the user enters the password. If that fails, the configuration
                // check may send the user to set a password, and then the password is asked for
                // again.
                if (loginService.GetPassword(out psw) ||
                    (appSettings.CheckConfiguredAndDirectToSetPasswordDialog() && loginService.GetPassword(out psw)))
                {
                    var service = new ServiceManager.Common.ServiceManager();
                    return service.RegisterIsvApplication(psw, args[2], out registrationInfo);
                }

                // Without a password, the error depends on whether the service was ever
                // configured.
                if (!LoginService.CheckServiceConfigured())
                {
                    return IsvStatus.ERROR_ISV_REGISTRATION_WITHOUT_CW_SETUP;
                }
                return IsvStatus.ERROR_ISV_USER_NOT_AUTHENTICATED;


            }
            return IsvStatus.ERROR_ISV_USER_NOT_AUTHORIZED_TO_INVITE;

        }

        /// <summary>
        /// Syncs one tool entry with the latest ISV application data. The entry is removed when the
        /// data no longer lists the GUID. Otherwise an entry that passes validation is added, or it
        /// replaces the existing one. A pre-bundled entry keeps its displayed name and large image.
        /// All exceptions are swallowed, so a bad GUID or data error leaves the list unchanged.
        /// </summary>
        private void UpdateRegisteredIsvApplets(string guid, bool isPreBundle)
        {
            try
            {
                var isvApplications = AppletsManager.GetIsvApplicationsData();
                // Nothing is done until the applet list exists.
                if (isvApplications == null || _applets == null)
                {
                    return;
                }
                var index = _applets.FindIndex(tmpApp => (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == new Guid(guid)));

                //Get the info from the registry about the specific application
                var isvApplication = isvApplications.FirstOrDefault(tmpApp => (tmpApp != null && tmpApp.Guid == new Guid(guid)));

                //Remove the applet from UI
                if (isvApplication == null)
                {
                    if (index != -1)
                    {
                        _applets.RemoveAt(index);
                        SetApplets(_applets);
                    }

                    return;
                }

                if (index != -1)
                {
                    // Pre-bundled tools keep the name and image already shown, instead of those
                    // from the new data.
                    if (isPreBundle)
                    {
                        isvApplication.ApplicationName = ((ApplicationViewModelBase)_applets[index]).Application.ApplicationName;
                        isvApplication.LargeImage = ((ApplicationViewModelBase)_applets[index]).Application.LargeImage;
                    }
                }
                //adding the app to the bottom apps or to the carousel
                if (AppletsManager.ValidateApp(isvApplication))
                {
                    var applicationViewModel = AppletsManager.CreateNewAppletViewModel(isvApplication);
                    applicationViewModel.ItemSelected = OnItemSelected;
                    if (index == -1)
                    {
                        _applets.Add(applicationViewModel);
                        SetApplets(_applets);
                        return;
                    }
                    // Selection is checked before the slot is replaced, so the new view model can
                    // be reselected afterwards.
                    bool selected = (SelectedItemViewModel == _applets[index]);

                    _applets[index] = applicationViewModel;
                    if (selected)
                    {
                        OnItemSelected(Applets.FirstOrDefault(tmpApp => (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == new Guid(guid))));
                    }
                    SetApplets(_applets);
                }
            }
            catch (Exception)
            {
                // ignore
            }

        }

        /// <summary>
        /// Handles an uninstall. If the signed UI application list from the service still has the
        /// GUID, the entry is rebuilt from that data. Otherwise the entry is removed, and if it was
        /// selected, selection moves to the previous applet, or to the last one when the first was
        /// removed. The tray icon is refreshed, and the pager is hidden once 9 or fewer applets
        /// remain.
        /// </summary>
        private void RemoveUpdatedIsvApplets(string guid)
        {
            try
            {
                var isvApplications = AppletsManager.GetIsvApplicationsData();
                var updatedIsvApplications = new List<ApplicationModelBase>();
                if (isvApplications != null && _applets != null && !String.IsNullOrEmpty(guid))
                {
                    var index = _applets.FindIndex(tmpApp => (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == new Guid(guid)));
                    bool selected = (SelectedItemViewModel == _applets[index]);
                    //get the UI app info
                    try
                    {
                        var serviceManager = new ServiceManager.Common.ServiceManager();
                        // A failure here is logged and leaves the list empty, so the entry is
                        // removed below.
                        updatedIsvApplications = serviceManager.GetAllUiApplications().Where(app => app.IsSigned).ToList();
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
                    }
                    //app is pre bundled, add the server app info
                    if (updatedIsvApplications.Any(app => app.Guid == new Guid(guid)))
                    {
                        var app = updatedIsvApplications.FirstOrDefault(app => app.Guid == new Guid(guid));

                        _applets[index] = AppletsManager.CreateNewAppletViewModel(app);
                        (_applets[index] as ApplicationViewModelBase).ItemSelected = OnItemSelected;

                        SetApplets(_applets);
                        if (selected)
                        {
                            OnItemSelected(Applets[index]);
                        }
                    }
                    else//pre isn't bundled, remove the app
                    {

                        _applets.RemoveAt(index);
                        SetApplets(_applets);
                        if (selected)
                        {
                            // At index 0 the selection falls to the last applet, or to null when
                            // the list is now empty.
                            OnItemSelected(index > 0 ? Applets[index - 1] : Applets.LastOrDefault());
                        }

                    }
                    var mainWindow = Application.Current.MainWindow as MainWindow;
                    if (mainWindow != null)
                    {
                        mainWindow.RefeshNotificationIcon();
                    }

                    // The pager flag is cleared when one page is enough.
                    if (Applets.Count <= pageSize)
                    {
                        ShowGridPager = false;
                    }
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }
        }

        /// <summary>
        /// Adds every non-null ISV application whose GUID is not yet listed, and wires each new
        /// entry's ItemSelected to this view model. It refreshes the list once at the end, and
        /// shows the pager in grid mode when there are more than 9 applets. Errors are logged.
        /// </summary>
        private void AddUpdatedIsvApplets()
        {
            try
            {
                var isvApplications = AppletsManager.GetIsvApplicationsData();
                if (isvApplications != null && _applets != null)
                {
                    foreach (
                        var app in
                            isvApplications.Where(app => !(app == null)).Where(app => !_applets.Any(tmpApp=> (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == app.Guid))))
                    {
                        // _applets is passed as both arguments here, while AddUnsignedApplets
                        // passes the default applet list and a separate target list.
                        AppletsManager.AddApplicationToAppletsIfNeeded(app, _applets, _applets);
                        var index = _applets.FindIndex(tmpApp => (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == app.Guid));
                        if (index != -1)
                        {
                            (_applets[index] as ApplicationViewModelBase).ItemSelected = OnItemSelected;
                        }
                    }
                    SetApplets(_applets);
                    if (GridViewIsSelected)
                    {
                        if (Applets.Count > pageSize)
                        {
                            ShowGridPager = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }
        }

        /// <summary>
        /// The dialog title is the product name and the message includes the tool name and signing
        /// company. This view model is the dialog's data context, with no checkbox binding. The yes
        /// and no buttons map to the close-confirm and cancel commands, and the result goes to
        /// callback.
        /// </summary>
        public void ShowIsvAgreement(Action<bool?> callback, string appName, string signedCompany)
        {
            var applicationName = string.Format(ProductName);

            var dataInfo = string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.EvleviaIsvInstallationAgreement, appName, signedCompany,
                                         ProductName);
            MessageBoxView.ShowMsg(applicationName, dataInfo,
                                   MessageBoxType.YesNo, true, null, this, callback, false,
                                   new MessageBoxButtonDefinition(
                                       Intel.EVLEVIA.Common.UI.Properties.Resources.YES,
                                       MessageBoxView.CloseConfirmCommand),
                                   new MessageBoxButtonDefinition(
                                       Intel.EVLEVIA.Common.UI.Properties.Resources.NO,
                                       MessageBoxView.CancelCommand, false)
                );
        }

        /// <summary>
        /// Load the unsigned apps and add them to the Applets list
        /// </summary>
        private void AddUnsignedApplets()
        {
            // Runs after configuration ends. It gets the unsigned UI applications from the service
            // manager and builds view models for any GUIDs not already listed or in this batch,
            // using the default applets list. It appends them and re-sorts the whole list with the
            // applet manager's sort. Errors are logged and leave the list unchanged.
            try
            {
                var serviceManager = new ServiceManager.Common.ServiceManager();
                var unsignedApplications =
                    serviceManager.GetAllUiApplications().Where(app => !app.IsSigned).ToList();

                if (_applets != null)
                {
                    var applications = new List<object>();
                    foreach (var app in unsignedApplications.Where(app => !(app == null)))
                    {
                        // Skips entries already in _applets or in this batch.
                        if (_applets.Concat(applications).Any(tmpApp => (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == app.Guid)))
                            continue;
                        AppletsManager.AddApplicationToAppletsIfNeeded(app, AppletsManager.DefaultApplets, applications);
                        var index = applications.FindIndex(tmpApp => (tmpApp != null && ((ApplicationViewModelBase)tmpApp).Guid == app.Guid));
                        if (index != -1)
                        {
                            (applications[index] as ApplicationViewModelBase).ItemSelected = OnItemSelected;
                        }
                    }
                    _applets.AddRange(applications);
                    applications =
                        AppletsManager.SortApplications(
                            _applets.Cast<ApplicationViewModelBase>().ToList());
                    _applets = applications;
                    SetApplets(_applets);
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LoadingAppsFails);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Indicates whether the instance has been disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Disposes the instance; irrelevant if the instance is within the IoC container,
        /// since the container will dispose it automatically.
        /// We call the virtual Dispose method by which derived classes can clean-up instance-specific
        /// resources via overriding this method without having to implement the finalizer pattern.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Cleanup runs once; a second call, or the finalizer after Dispose, does nothing.
            if (_disposed)
                return;

            if (disposing)
            {
                // Unhooks the static event first, so a configuration-ended signal cannot reach a
                // disposed instance.
                ApplicationSettingsDetailsViewModel.ConfigurationEnded -= AddUnsignedApplets;
                if (_isvListernerWorker != null)
                {
                    // Cancellation is only requested; a worker blocked waiting for a pipe client
                    // stays blocked until one connects.
                    _isvListernerWorker.CancelAsync();
                    _isvListernerWorker.Dispose();
                    _isvListernerWorker = null;
                }
                if (_watcher != null)
                {
                    // The watcher is stopped before its handler is removed, so no more messages
                    // arrive during teardown.
                    _watcher.Stop();
                    _watcher.EventArrived -= WatcherEventArrived;
                    _watcher.Dispose();
                    _watcher = null;
                }
                if (_heartbeatService != null)
                {
                    _heartbeatService.Dispose();
                    _heartbeatService = null;
                }
            }
            // Free any unmanaged objects here.
            _disposed = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose' method.
            Dispose(true);
            // Managed cleanup is done, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        // Use C# destructor syntax for finalization code.
        ~MainViewModel()
        {
            // Simply call 'Dispose' in it.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Device id for the open unblock request window, set from deviceInfo[1] and cleared when
        /// the window closes; it is empty when no window is open.
        /// </summary>
        static string _usbUnblockRequestingDeviceId = string.Empty;

        /// <summary>
        /// Opens one USB unblock request window for the device given as two strings, with
        /// deviceInfo[1] used as the device id. A request for another device while the window is
        /// open shows a warning. A repeat request for the same device returns without a message.
        /// Fewer than two strings are logged and ignored.
        /// </summary>
        public static void LaunchUsbUnblockRequest(string[] deviceInfo)
        {
            if (deviceInfo == null || (deviceInfo.Length < 2))
            {
                EvleviaLogger.Instance.Error("Unable to open USB Unblock Request invalid parameters");
                return;
            }

            if (IsRequestWindowOpen)
            {
                //In case the device is the same, and the window is open, exit without opening another instance
                if (_usbUnblockRequestingDeviceId != deviceInfo[1])
                {
                    MessageBoxView.Warn(Intel.EVLEVIA.Common.UI.Properties.Resources.CCFUnblock_Usb_unblock_request, Intel.EVLEVIA.Common.UI.Properties.Resources.CCFUsbUnblock_Request_in_process_error, false);
                }

                return;
            }
            //must be called from the main thread
            CcfOperationsMng.Instance.InitCCF();
            // The window is shown modeless, so this method returns at once and the open state is
            // tracked through the static flag and the Closed handler.
            _requestUsbUnblockView = new UsbLocalUnblockWindow { DataContext = new UsbLocalUnblockWindowViewModel(deviceInfo[0], deviceInfo[1]) };

            // Closing the window for any reason resets the tracking, so a new request can open.
            _requestUsbUnblockView.Closed += (sender, e) =>
            {
                IsRequestWindowOpen = false;
                _usbUnblockRequestingDeviceId = string.Empty;
            };

            IsRequestWindowOpen = true;
            _usbUnblockRequestingDeviceId = deviceInfo[1];

            _requestUsbUnblockView.Show();
        }

        /// <summary>
        /// Shared with the static launcher; set when the window is shown and cleared by its Closed
        /// handler.
        /// </summary>
        private static bool IsRequestWindowOpen = false;

        /// <summary>
        /// Closes the open unblock window when the detached device is the one it was opened for. If
        /// the window's data context is a UsbUnblockViewModel, the conversation is ended first.
        /// Other device ids are ignored.
        /// </summary>
        private void DeviceDetachedEvent(string deviceId)
        {
            if (_requestUsbUnblockView == null)
                return;

            if ((_usbUnblockRequestingDeviceId.Equals(deviceId)))
            {
                if (_requestUsbUnblockView.DataContext is UsbUnblockViewModel)
                {
                    var modelRef = _requestUsbUnblockView.DataContext as UsbUnblockViewModel;
                    modelRef.CloseConversation();
                }

                _requestUsbUnblockView.Close();
            }
        }

        /// <summary>
        /// Launch an USB unblock wizard with an unblock request message from Evlevia Ccf conversation
        /// </summary>
        public static void LaunchEvleviaConversation(EvleviaCcfConversation conversation)
        {
            var ccfActionWatcher = new EvleviaConversation(conversation);
        }

        public bool IsNoReminderOnDrvierUpdateCheckBoxVhecked { get; set; }

        /// <summary>
        /// Shows an OK dialog with the driver version in the message and a "don't remind me"
        /// checkbox bound to IsNoReminderOnDrvierUpdateCheckBoxVhecked on this view model. The
        /// callback copies the checkbox value into the local that is returned.
        /// </summary>
        public bool ShowNeedDriverUpdateMessage(string driverVersion)
        {
            var applicationName = string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.DriverUpdateRequired_title);

            var dataInfo = string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.DriverUpdateRequired_message, driverVersion);

            var checkBoxChecked = false;
            var bind = new Binding("IsNoReminderOnDrvierUpdateCheckBoxVhecked");
            MessageBoxView.ShowMsg(applicationName, dataInfo,
                                   MessageBoxType.Ok,
                                  true,
                                  bind,
                                  this,
                                  (result) =>
                                  {
                                      checkBoxChecked = IsNoReminderOnDrvierUpdateCheckBoxVhecked;
                                      Console.WriteLine("User clicked ok on the Update Driver message. The \"Don't remind me\" value is: " + checkBoxChecked);
                                  },
                                  true,
                                  new MessageBoxButtonDefinition(Intel.EVLEVIA.Common.UI.Properties.Resources.OK, MessageBoxView.CloseConfirmCommand));
            return checkBoxChecked;
        }

        /// <summary>
        /// Exposes the static request-window flag to other code in the same assembly.
        /// </summary>
        internal bool GetIsUSBRequestWindowOpen()
        {
            return IsRequestWindowOpen;
        }
    }
}
