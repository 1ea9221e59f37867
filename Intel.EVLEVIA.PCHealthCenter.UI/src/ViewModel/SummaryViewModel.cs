/*
 * Supplies the health application's summary tile through MEF. The service and the settings arrive
 * through the importing constructor, and the tasks list arrives through an imported property.
 * Assigning a tasks list hooks its property changes, so the troubleshoot button follows NeedRepair
 * and IsConfigured changes are passed on. The setup command opens the setup dialog behind the
 * password check and then swaps in a fresh tasks list with its watcher running.
 */
using System;
using System.ComponentModel.Composition;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.UI.View;

namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    [Export]
    class SummaryViewModel : StatusViewModelBase<HealthCenterTasksViewModel>
    {
        private readonly IApplicationSettings _applicationSettings;


        [ImportingConstructor]
        public SummaryViewModel(IHealthCenterService service, IApplicationSettings applicationSettings)
        {
            _applicationSettings = applicationSettings;
            Service = service;
            SummaryTitleText = Service.Application.ApplicationName;
            SummaryText = Service.Application.ShortDescription;
            ShowSetupButton = true;
            SummaryViewSecondaryButtonText = Resources.Troubleshoot;
        }

        public override bool IsAdminRequired
        {
            get { return true; }
        }

        public override bool CanUserEdit
        {
            get { return true; }
        }

        [Import]
        public override HealthCenterTasksViewModel TasksViewModel
        {
            get { return base.TasksViewModel; }
            set
            {
                base.TasksViewModel = value;
                ChangeSummaryViewButtons();

                // Any property change on the tasks list refreshes the secondary button. An
                // IsConfigured change also clears SetupEditSettingsText and re-raises IsConfigured
                // on this model. The handler is attached to each newly assigned instance.
                TasksViewModel.PropertyChanged += (o, args) =>
                {
                    if (args.PropertyName.Equals("IsConfigured"))
                    {
                        SetupEditSettingsText = null;
                        NotifyPropertyChanged("IsConfigured");
                    }
                    ChangeSummaryViewButtons();
                };
            }
        }

        public override ICommand SetupCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        var loginSrv = new LoginService();
                        SecureString password;
                        // The dialog opens only if the login service supplies a password or
                        // CheckConfiguredAndDirectToSetPasswordDialog returns true.
                        if (loginSrv.GetPassword(out password) || _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                        {
                            // The watcher is stopped while the dialog is open. Afterwards the
                            // tasks list is rebuilt through the property setter, so it is hooked
                            // again before its watcher starts.
                            TasksViewModel.StopWatcher();
                            var setupView = new SetupView
                            {
                                DataContext = new SetupViewModel(Service,_applicationSettings),
                                Owner = Application.Current.MainWindow
                            };
                            setupView.ShowDialog();
                            TasksViewModel = new HealthCenterTasksViewModel(Service, true);
                            TasksViewModel.StartWatcher();
                        }
                    });
            }
        }


        public override bool IsConfigured
        {
            get { return TasksViewModel.IsConfigured; }
            set
            {
                TasksViewModel.IsConfigured = value;
                SetupEditSettingsText = null;
                NotifyPropertyChanged("IsConfigured");
            }
        }

        /// <summary>
        /// The application summary shows only until the tasks list reports that it is configured.
        /// </summary>
        public override bool ShowApplicationSummary
        {
            get { return !IsConfigured; }
        }

        private IHealthCenterService Service { get; set; }

        private void ChangeSummaryViewButtons()
        {
            ShowSecondarySummaryViewButton = TasksViewModel.NeedRepair;
        }

        public bool NeedRepair { get; set; }

        /// <summary>
        /// The secondary button takes its text from the Troubleshoot resource and opens the alert
        /// center for this application's name. It is shown only while the tasks list reports
        /// NeedRepair.
        /// </summary>
        public override ICommand SecondaryButtonCommand
        {
            get
            {
                return
                    new RelayCommand(
                        param =>
                        {
                            _applicationSettings.OpenAlertCenter(Service.Application.ApplicationName);
                        });
            }
        }

    }
}
