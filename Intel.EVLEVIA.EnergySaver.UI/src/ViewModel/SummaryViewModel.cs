/*
 * Backs the summary tab by showing the application's name and short description, reading whether
 * the service is already configured, and exposing a setup command that opens the setup dialog. A
 * message watcher keyed to the Energy Saver GUID starts in the constructor and calls HandleAlert,
 * which rebuilds the task list on a plain notification. The setup command also rebuilds the task
 * list after the dialog closes, and both paths share the same Service instance. The watcher runs
 * until Dispose detaches and releases it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.EnergySaver.UI.View;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.EnergySaver.UI.ViewModel
{
    /// <summary>
    /// Summary Tab View Model
    /// </summary>
    [Export]
    internal class SummaryViewModel : StatusViewModelBase<EnergySaverTasksViewModel>, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SummaryViewModel class.
        /// </summary>
        [ImportingConstructor]
        public SummaryViewModel(IEnergySaverService service, ApplicationModel application,
                                IApplicationSettings applicationSettings)
        {
            // Kept for the setup command, which consults it only when the service is not already
            // configured.
            _applicationSettings = applicationSettings;
            Service = service;
            ApplicationModel = application;
            // A null application leaves the title and description unset instead of throwing.
            if (application != null)
            {
                SummaryTitleText = application.ApplicationName;
                SummaryText = application.ShortDescription;
            }

            // Starts IsConfigured from the saved service state; with a null service it keeps its
            // default value.
            if (Service != null)
            {
                IsConfigured = Service.Load().IsConfigured;
            }
            //Specify what button should be appear in Status Tab
            ShowSetupButton = true;

            // Only messages for the Energy Saver GUID are watched, and the handler is attached
            // before Start so it is in place for the first event.
            _watcher = new MessageEventWatcherImpl(GlobalApplicationInfo.EnergySaverGuid.ToString());
            _watcher.EventArrived += HandleAlert;
            _watcher.Start();
        }

        /// <summary>
        /// Handles the alert.
        /// </summary>
        /// <param name="alert">The alert.</param>
        private void HandleAlert(EvleviaMessage alert)
        {
            // Only a notification with no message text and an event id of zero counts as a refresh
            // signal, so a message with text, or one with event id 5, is ignored. The task list is
            // replaced by a new view model built from the service, not updated in place.
            if (alert.Message.IsNullOrEmpty() && alert.EventId == 0)
            {
                TasksViewModel = new EnergySaverTasksViewModel(Service);
            }
        }

        #endregion Constructors

        #region Private Properties

        private ApplicationModel ApplicationModel { get; set; }

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the tasks view model
        /// </summary>
        [Import]
        public override EnergySaverTasksViewModel TasksViewModel
        {
            // The override exists only to carry the MEF Import attribute, and storage stays in the
            // base class.
            get { return base.TasksViewModel; }
            set { base.TasksViewModel = value; }
        }

        /// <summary>
        /// Setup Command
        /// </summary>
        public override ICommand SetupCommand
        {
            get
            {
                // Each read of the property builds a new command.
                return new RelayCommand(param =>
                                            {
                                                LoginService ls = new LoginService();
                                                // Short-circuits, so the settings check is never
                                                // called when the service is already configured. If
                                                // neither check passes, no dialog is shown, but the
                                                // configured state is still reloaded below.
                                                if (LoginService.CheckServiceConfigured() || _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                                                {
                                                    SetupView dialog = new SetupView
                                                    {
                                                        DataContext = new SetupViewModel(Service, ApplicationModel),
                                                        Owner = Application.Current.MainWindow
                                                    };
                                                    // ShowDialog blocks until the dialog closes, so the
                                                    // task list rebuilt next reflects whatever the setup
                                                    // view model saved.
                                                    dialog.ShowDialog();
                                                    TasksViewModel = new EnergySaverTasksViewModel(Service);
                                                }
                                                // Reloaded on every run of the command, whether or
                                                // not the dialog was shown.
                                                IsConfigured = Service.Load().IsConfigured;
                                                //Update SummaryViewModel and EnergySaverMainWindowViewModel 
                                                if (IsConfigured)
                                                {
                                                    // The edit text is cleared and the IsConfigured and
                                                    // ShowApplicationSummary notifications are raised
                                                    // only when setup ends configured.
                                                    SetupEditSettingsText = string.Empty;
                                                    NotifyPropertyChanged("IsConfigured");
                                                    NotifyPropertyChanged("ShowApplicationSummary");
                                                }
                                            });

            }
        }

        /// <summary>
        /// Gets a value indicating whether [is admin required].
        /// </summary>
        public override bool IsAdminRequired
        {
            get
            {
                // Always true; IsUserLocalAdmin below also accepts a configured service.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is user local admin].
        /// </summary>
        public override bool IsUserLocalAdmin
        {
            get
            {
                // A user without local admin rights still counts as admin here once the service is
                // configured.
                return base.IsUserLocalAdmin || LoginService.CheckServiceConfigured();
            }
        }

        #endregion Public Properties

        #region Private Properties

        private IEnergySaverService Service { get; set; }

        #endregion Private Properties

        #region Private Data

        private readonly IApplicationSettings _applicationSettings;

        private MessageEventWatcherImpl _watcher;
        private bool _disposed;
        #endregion Private Data

        #region Private Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // Calls after the first one do nothing.
            if (_disposed)
            {
                return;
            }
            // The watcher is touched only on an explicit Dispose, because other managed objects
            // may already be finalized when the finalizer runs.
            if (disposing)
            {

                if (_watcher != null)
                {
                    // Stopped and unhooked before disposal so HandleAlert is not called on a
                    // torn-down view model.
                    _watcher.Stop();
                    _watcher.EventArrived -= HandleAlert;
                    _watcher.Dispose();
                    _watcher = null;
                }
            }

            _disposed = true;
        }

        #endregion Private Methods

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SummaryViewModel"/> class.
        /// </summary>
        ~SummaryViewModel()
        {
            // Only marks the instance disposed and leaves the watcher alone on this path.
            Dispose(false);
        }
        #endregion IDisposable Members
    }
}
