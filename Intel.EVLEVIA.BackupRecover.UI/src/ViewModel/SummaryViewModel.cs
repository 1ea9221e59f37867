/*
 * Summary-page view model for the backup application, exported through MEF and built from the
 * IBackupRecover service and the application settings. The constructor copies the application's
 * name and description into the summary text, subscribes to the service's PropertyChanged event,
 * and sets the button texts. ChangeSummaryViewButtons derives the configured state, the restore
 * button's visibility and the setup text from BackupSettings, and it runs again on every service
 * property change. The setup and secondary commands first obtain a password or a passing
 * configured check, and only then call the service.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.Controls;
using System.Security;

namespace Intel.EVLEVIA.BackupRecover.UI.ViewModel
{
    [Export]
    class SummaryViewModel : StatusViewModelBase<BackupAndRestoreTasksViewModel>
    {
        private readonly IApplicationSettings _applicationSettings;

        /// <summary>
        /// MEF picks this constructor and supplies both the service and the settings.
        /// </summary>
        [ImportingConstructor]
        public SummaryViewModel(IBackupRecover service, IApplicationSettings applicationSettings)
        {
            _applicationSettings = applicationSettings;
            Service = service;
            // With no service, the summary texts stay unset and the view starts unconfigured, with
            // the restore button hidden.
            if (Service != null)
            {
                SummaryTitleText = Service.Application.ApplicationName;
                SummaryText = Service.Application.ShortDescription;
                Service.PropertyChanged += ServicePropertyChanged;
                ShowSecondarySummaryViewButton = false;
                if (Service.BackupSettings != null)
                {
                    IsConfigured = Service.BackupSettings.IsConfigured;
                }
            }
            else
            {
                IsConfigured = false;
                ShowSecondarySummaryViewButton = false;
            }
            SummaryViewSecondaryButtonText = Resources.SummaryViewModel_Energyl_Restore_Files;
            SecondaryButtonToolTipText = Resources.SummaryViewModel_Energy_Launch_Windows_Restore;
            SummaryViewTertiaryButtonText = Resources.SummaryViewModel_Energy_Log;              //display logs is hidden at this time, tertiary button text is set but not enabled
            
            // Applies the settings-driven button state at startup; it returns early when the
            // service or its settings are null, so the defaults above remain.
            ChangeSummaryViewButtons();
            ShowTertiarySummaryViewButton = false;
        }

        /// <summary>
        /// Ignores which property changed; any change re-evaluates every button.
        /// </summary>
        void ServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChangeSummaryViewButtons();
        }

        private void ChangeSummaryViewButtons()
        {
            // When either value is null, the previous button state is kept rather than reset.
            if (Service == null || Service.BackupSettings == null)
                return;
            IsConfigured = Service.BackupSettings.IsConfigured;
            ShowSecondarySummaryViewButton = Service.BackupSettings.RestoreOptionAvailable;
            // For example, configured settings show the edit-settings text, while unconfigured
            // ones show the launch-backup text.
            SetupEditSettingsText = IsConfigured ? Resources.SummaryViewModel_EditSettings : Resources.SummaryViewModel_Launch_Microsoft_Backup;
        }

        public override bool ShowApplicationSummary { get { return true; } }

        public override bool IsAdminRequired { get { return true; } }

        /// <summary>
        /// MEF injects the tasks view model after construction; the override only forwards to the
        /// base property.
        /// </summary>
        [Import]
        public override BackupAndRestoreTasksViewModel TasksViewModel
        {
            get { return base.TasksViewModel; }
            set
            {
                base.TasksViewModel = value;
            }
        }

        /// <summary>
        /// A new RelayCommand is built on every read of this property.
        /// </summary>
        public override ICommand SetupCommand
        {
            get
            {
                return new RelayCommand(param =>
                                            {
                                                LoginService loginService = new LoginService();
                                                SecureString password;
                                                // The settings check runs only when GetPassword
                                                // returns false, and LaunchBackup then receives
                                                // whatever value the out parameter holds.
                                                if (loginService.GetPassword(out password) || _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                                                {
                                                    Service.LaunchBackup(password);
                                                }
                                            }
                            );
            }
        }

        public override ICommand SecondaryButtonCommand
        {
            get
            {
                return new RelayCommand(param =>
                                            {
                                                LoginService loginService = new LoginService();
                                                SecureString password;
                                                // Applies the same gate as the setup command, but it
                                                // opens the restored files instead.
                                                if (loginService.GetPassword(out password) || _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                                                {
                                                    Service.BrowseRetoredFiles();
                                                }
                                            }
                            );
            }
        }

        public override ICommand TertiaryButtonCommand
        {
            get
            {
                return new RelayCommand(param => MessageBoxView.Inform("Implement callback to display logs."));
            }
        }

        /// <summary>
        /// Assigned only in the constructor, and null when no service is supplied.
        /// </summary>
        private IBackupRecover Service { get; set; }
    }
}
