/*
 * Drives the dashboard tile for the USB blocker. The constructor fills the title and description
 * from the injected service. It then starts a watcher on the blocker's message channel, and
 * qualifying alerts rebuild the tasks view model. The setup command opens the settings dialog only
 * after a password check, and rebuilds the tasks view model the same way once the modal dialog
 * closes. The view model owns the watcher: Dispose stops it, unhooks it and releases it once,
 * while the finalizer only marks the object disposed.
 */
using System;
using System.ComponentModel.Composition;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.UsbBlocker.UI.View;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common.UI.Contracts;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    /// <summary>
    /// Exported through MEF so hosts can import the tile; the ImportingConstructor attribute below
    /// picks the constructor MEF fills.
    /// </summary>
    [Export]
    
    /// <summary>
    /// Summary of the USB blocker
    /// </summary>
    internal class SummaryViewModel : StatusViewModelBase<UsbBlockerTasksViewModel>, IDisposable
    {
        #region Private Fields

        private readonly IApplicationSettings _applicationSettings;
        /// <summary>
        /// Created in the constructor and released only on the Dispose(true) path, then set to null
        /// so later passes skip it.
        /// </summary>
        private MessageEventWatcherImpl _watcher;
        private bool _disposed;
        #endregion

        #region Constructors

        [ImportingConstructor]
        public SummaryViewModel(IUsbBlocker service, IApplicationSettings applicationSettings)
        {
            _applicationSettings = applicationSettings;
            Service = service;

            // Without a service, the title and description keep their defaults, but the watcher
            // below is still started.
            if (Service != null)
            {
                SummaryTitleText = Service.Application.ApplicationName;
                SummaryText = Service.Application.ShortDescription;
            }

            SetupEditSettingsText = Intel.EVLEVIA.Common.UI.Properties.Resources.SummaryViewModel_EditSettings;
            IsConfigured = false;
            // The watcher is keyed by the blocker's GUID string, and the handler is attached
            // before Start so alerts raised after starting reach HandleAlert.
            _watcher = new MessageEventWatcherImpl(GlobalApplicationInfo.UsbBlockerGuid.ToString());
            _watcher.EventArrived += HandleAlert;
            _watcher.Start();
        }
        /// <summary>
        /// Handles the alert.
        /// </summary>
        /// <param name="alert">The alert.</param>
        private void HandleAlert(EvleviaMessage alert)
        {
            // Only an alert with empty message text and event id 0 triggers a refresh; an alert
            // with EventId 3, or with any text, is ignored.
            if (StringUtils.IsNullOrEmpty(alert.Message) && alert.EventId == 0)
            {
                TasksViewModel = new UsbBlockerTasksViewModel(Service);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Always true, so the base class treats opening this tile's settings as needing
        /// administrator rights.
        /// </summary>
        public override bool IsAdminRequired { get { return true; } }

        /// <summary>
        /// Gets or sets the tasks view model.
        /// </summary>
        /// <value>The tasks view model.</value>
        [Import]
        public override UsbBlockerTasksViewModel TasksViewModel
        {
            // Both accessors forward to the base property; the override exists to carry the Import
            // attribute so MEF supplies the tasks view model.
            get { return base.TasksViewModel; }
            set { base.TasksViewModel = value; }
        }

        #region Commands

        /// <summary>
        /// Gets the setup command.
        /// </summary>
        /// <value>Setup command.</value>
        public override ICommand SetupCommand
        {
            get
            {
                return new RelayCommand(param =>
                {

                    LoginService loginService = new LoginService();
                    SecureString passWord;
                    bool canRun = loginService.GetPassword(out passWord);
                    // Settings open when GetPassword returns true, or failing that when
                    // CheckConfiguredAndDirectToSetPasswordDialog returns true; because ||
                    // short-circuits, the second call runs only after the first fails.
                    if (canRun || _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                    {
                        // ShowDialog blocks until the setup window closes, so the rebuild below
                        // always sees any setting saved in it.
                        SetupView view = new SetupView{ DataContext = new SetupViewModel(Service, _applicationSettings), Owner = Application.Current.MainWindow };
                        view.ShowDialog();
                        // After SetupView window is closed, update TasksViewModel to reflect
                        // a possible change in Access Control setting
                        TasksViewModel = new UsbBlockerTasksViewModel(Service);
                    }
                });
            }
        }

        #endregion

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets or sets the USB blocker service.
        /// </summary>
        private IUsbBlocker Service { get; set; }

        #endregion

        #region Disposable Support

        /// <summary>
        /// Handles disposing this object.
        /// </summary>
        /// <param name="disposing">True when Dispose has been called, false when called by the finalizer.</param>
        private void Dispose(bool disposing)
        {
            // A second Dispose call returns here without touching the watcher again.
            if (_disposed)
                return;

            // The watcher is released only on the explicit Dispose path; the finalizer path leaves
            // other managed objects alone.
            if (disposing)
            {
                if (_watcher != null)
                {
                    _watcher.Stop();
                    // Unhooking the handler removes the watcher's reference back to this view
                    // model.
                    _watcher.EventArrived -= HandleAlert;
                    _watcher.Dispose();
                    _watcher = null;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks when freeing, 
        /// releasing or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor for SummaryViewModel
        /// </summary>
        ~SummaryViewModel()
        {
            // Passes false, so only the disposed flag is set.
            Dispose(false);
        }
        #endregion
    }
}
