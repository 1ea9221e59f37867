/*
 * Drives the software monitor's summary tile. The constructor fills the tile text and starts a
 * worker thread. That thread compares the service's monitored applications with the stored monitor
 * data and posts a balloon to the UI thread on a mismatch. The balloon callback and the setup
 * command both open the modal setup dialog, then replace the tasks view model, whose setter keeps
 * the Troubleshoot button tied to its repair state.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Security;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    using Intel.EVLEVIA.Common.UI;
    using Intel.EVLEVIA.Common.UI.Contracts;
    using Intel.EVLEVIA.Common.UI.Controls;
    using Intel.EVLEVIA.Common.UI.ViewModels;
    using Intel.EVLEVIA.SoftwareMonitor.Common;
    using Intel.EVLEVIA.SoftwareMonitor.UI.View;
    using Intel.EVLEVIA.Utils;

    using Properties = Intel.EVLEVIA.Common.UI.Properties;

    [Export]
    internal class SummaryViewModel : StatusViewModelBase<SoftwareMonitorTasksViewModel>
    {
        private readonly IApplicationSettings _applicationSettings;

        private readonly ApplicationModel _applicationModel;

        [ImportingConstructor]
        public SummaryViewModel(ISoftwareMonitor service, ApplicationModel application, IApplicationSettings applicationSettings)
        {
            this._applicationSettings = applicationSettings;
            // Service must be assigned before UpdateSettings, because the worker thread reads it.
            this.Service = service;
            this._applicationModel = application;
            if (application != null)
            {
                this.SummaryTitleText = application.ApplicationName;
                this.SummaryText = application.ShortDescription;
            }

            this.SummaryViewSecondaryButtonText = Properties.Resources.Troubleshoot;
            
            this.UpdateSettings();
        }

        private void UpdateSettings()
        {
            // MainWindow must be read on the UI thread, so it is captured here, and its Dispatcher
            // later returns the worker to that thread.
            Window mainwindow = Application.Current.MainWindow;
            var sw = new Thread(() =>
            {
                // Until the service is configured nothing is checked and the thread just ends.
                if (!LoginService.CheckServiceConfigured())
                {
                    return;
                }

                IEnumerable<Software> monApps;
                this.Service.GetMonitoredSoftwares(out monApps);
                var monitoredApps = IntelSoftwareMonitorData.Load().SoftwareData;

                bool missConfigured = false;
                foreach (var swApp in monApps)
                {
                    // For each application the service watches, the first stored entry sharing any
                    // executable name is its counterpart. Applications without one are skipped,
                    // and a counterpart failing ContainsAll against the service's names marks a
                    // mismatch.
                    var monApp = monitoredApps.Find(data => data.ExecutableName.ContainsAny(swApp.ExecutableName));
                    if (monApp != null && !monApp.ExecutableName.ContainsAll(swApp.ExecutableName))
                    {
                        missConfigured = true;
                        break;
                    }
                }

                if (missConfigured)
                {
                    // Only administrators get a callback that opens setup; other users see a
                    // message with no follow-up action.
                    if (WindowsUtils.IsUserAdmin())
                    {
                        // Invoke runs the balloon on the UI thread and blocks this worker until it
                        // returns.
                        mainwindow.Dispatcher.Invoke(() =>
                        {
                            MessageBoxView.ShowBallonMessage(Properties.Resources.Software_Monitor, Properties.Resources.UpdateSoftwareMonitorSettings, MessageBoxType.OkCancel, null, this.OpenSwMonitorSettings);
                        });
                    }
                    else
                    {
                        mainwindow.Dispatcher.Invoke(() =>
                        {
                            MessageBoxView.ShowBallonMessage(Properties.Resources.Software_Monitor, Properties.Resources.UpdateSoftwareMonitorSettings_NonAdmin, MessageBoxType.OkCancel, null, null);
                        });
                    }
                }
            });

            sw.Start();
        }

        private void OpenSwMonitorSettings(bool? result)
        {
            // The setup dialog opens only after the password prompt succeeds.
            LoginService login = new LoginService();
            SecureString securePassword;
            if (login.GetPassword(out securePassword))
            {
                SetupView setup = new SetupView
                {
                    DataContext = new SetupViewModel(this.Service, this._applicationSettings),
                    Owner = Application.Current.MainWindow
                };
                setup.ShowDialog();

                // Replacing the tasks view model after the dialog closes makes the summary read
                // the new settings and recompute the Troubleshoot button.
                this.TasksViewModel = new SoftwareMonitorTasksViewModel(this.Service, this._applicationModel);

                result = true;
                return;
            }

            result = false;
        }

        public override bool IsAdminRequired
        {
            get { return true; }
        }

        public override bool CanUserEdit
        {
            get { return true; }
        }

        /// <summary>
        /// MEF sets the first instance after construction, and the setup flows assign later ones.
        /// The value must not be null, because the setter reads it.
        /// </summary>
        [Import]
        public override SoftwareMonitorTasksViewModel TasksViewModel
        {
            get
            {
                return base.TasksViewModel;
            }

            set
            {
                base.TasksViewModel = value;
                this.ChangeSummaryViewButtons();

                // Any property change on the tasks view model re-evaluates the button, so it
                // follows NeedRepair as repairs happen.
                this.TasksViewModel.PropertyChanged += (o, args) =>
                {
                    this.ChangeSummaryViewButtons();
                };
            }
        }

        private void ChangeSummaryViewButtons()
        {
            // The Troubleshoot button shows only while the tasks view model reports that a repair
            // is needed.
            this.ShowSecondarySummaryViewButton = this.TasksViewModel.NeedRepair;
        }

        public override bool IsConfigured
        {
            get { return false; }
        }

        public override ICommand SetupCommand
        {
            get
            {
                return new RelayCommand(param =>
                    {
                        LoginService login = new LoginService();
                        SecureString securePasswordd;
                        // The settings check runs only when the password prompt fails, because ||
                        // short-circuits. Either one succeeding opens the same setup dialog as the
                        // balloon callback.
                        if (login.GetPassword(out securePasswordd) || this._applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                        {
                            SetupView setup = new SetupView
                                                  {
                                                      DataContext = new SetupViewModel(this.Service, this._applicationSettings),
                                                      Owner = Application.Current.MainWindow
                                                  };
                            setup.ShowDialog();

                            this.TasksViewModel = new SoftwareMonitorTasksViewModel(this.Service, this._applicationModel);
                        }
                    });
            }
        }

        public override ICommand SecondaryButtonCommand
        {
            get
            {
                // Opens the alert center for this application, behind the button labelled
                // Troubleshoot in the constructor.
                return new RelayCommand(
                    param => this._applicationSettings.OpenAlertCenter(this._applicationModel.ApplicationName));
            }
        }

        public ICommand LogCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                });
            }
        }

        /// <summary>
        /// Set once by the constructor and shared by the worker thread, the setup dialogs and each
        /// new tasks view model.
        /// </summary>
        private ISoftwareMonitor Service { get; set; }
    }
}
