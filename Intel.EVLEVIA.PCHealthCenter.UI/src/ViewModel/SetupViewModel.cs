/*
 * Drives the setup dialog around a SetupDetailsViewModel. It builds the details model with its own
 * tasks list, sets the title, subtitles and explanatory text, and switches those texts as the user
 * changes tabs. Saving first validates the alerts, then runs the password check and both saves
 * inside a progress dialog, and closes the setup window afterwards. Restoring defaults only resets
 * the tasks list; nothing is stored until Save runs.
 */
using System;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;

using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.UI.View;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    internal class SetupViewModel : SetupViewModelBase<SetupDetailsViewModel>
    {
        private static readonly string SetupAlertText = Resources.SetupViewModel_SetupAlertText_;
        private readonly IApplicationSettings _applicationSettings;

        public SetupViewModel(IHealthCenterService healthCenterService, IApplicationSettings applicationSettings)
        {
            _applicationSettings = applicationSettings;
            var setupDetailsVM = new SetupDetailsViewModel(applicationSettings);
            setupDetailsVM.TasksViewModel = new HealthCenterTasksViewModel(healthCenterService, false);
            // The handler reads DetailsViewModel, which is assigned just below, so no tab change
            // may fire before that assignment. On the tasks tab, the subtitle just set from the
            // label is replaced by the schedule title. The alerts tab keeps the label and hides
            // the restore button.
            setupDetailsVM.SelectedTabChanged = arg =>
            {

                SetupSubTitle2 = arg;
                if (DetailsViewModel.TabsSelectedIndex == 0)
                {
                    SetSetupTitle();
                    RestoreDefaultsIsVisible = true;
                    SetupInformation = string.Format(Resources.SetupViewModel_SetupTasksText,
                                                     GlobalApplicationInfo.PcHealthAppName);
                }

                if (DetailsViewModel.TabsSelectedIndex == 1)
                {
                    RestoreDefaultsIsVisible = false;
                    SetupInformation =
                        SetupAlertText;
                }
            };
            DetailsViewModel = setupDetailsVM;
            SetSetupTitle();
            SetupTitle = GlobalApplicationInfo.PcHealthAppName;
            SetupInformation = string.Format(Resources.SetupViewModel_SetupTasksText,
                                             GlobalApplicationInfo.PcHealthAppName);
            AppletIcon =
                GetType().Assembly.SetBitmap("/View/Images/app-icon_HeathMonitor_120.png");
            SaveEnabled = true;
            RestoreDefaultsIsVisible = true;
        }

        /// <summary>
        /// Splits the schedule title resource at spaces. A single word leaves SetupSubTitle1
        /// untouched and sets SetupSubTitle2 to the schedule resource. Otherwise the first word
        /// becomes SetupSubTitle1, and the remaining words, minus any equal to the first word
        /// ignoring case, are joined with single spaces. For example, "Setup Weekly Schedule" gives
        /// "Setup" and "Weekly Schedule", with Substring cutting the trailing space.
        /// </summary>
        private void SetSetupTitle()
        {

            var split = Resources.SetupViewModel_Setup_Schedule.Split(' ');
            if (split.Length == 1)
            {
                SetupSubTitle2 = Resources.SetupDetailsView_Schedule;
            }
            else if (split.Length > 1)
            {
                SetupSubTitle1 = split[0];
                var aggregate = split.Where(str => !str.Equals(SetupSubTitle1, StringComparison.InvariantCultureIgnoreCase))
                                      .Aggregate(string.Empty, (current, str) => current + (str + " "));
                SetupSubTitle2 = aggregate.Substring(0, aggregate.Length - 1);
            }
        }

        public string WindowTitle
        {
            get { return GlobalApplicationInfo.PcHealthAppName; }
        }

        public override ICommand RestoreDefaultsCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                        {
                            DetailsViewModel.TasksViewModel.RestoreDefaults();
                        });
            }
        }

        public override ICommand SaveCommand
        {
            get
            {
                // The command is enabled only while the alerts are valid. On execution it
                // refreshes validation with InvalidateFields and stops, leaving the window open,
                // if the alerts are then invalid.
                return new RelayCommand<Window>(param =>
                {
                    var thatWindow = param;
                    Action<Window> act = (wnd) =>
                        {
                            var loginSrv = new LoginService();
                            SecureString password;
                            // Saving stops here unless the login service supplies a password or
                            // CheckConfiguredAndDirectToSetPasswordDialog returns true.
                            if (!loginSrv.GetPassword(out password) &&
                                !_applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                            {
                                return;
                            }

                            // Alerts are saved only after the tasks save reports success, so a
                            // failed tasks save also skips the alerts.
                            if (DetailsViewModel.TasksViewModel.Save(password))
                            {
                                DetailsViewModel.AlertsViewModel.Save(password);
                            }
                        };
                    try
                    {
                        DetailsViewModel.AlertsViewModel.InvalidateFields();
                        if (!DetailsViewModel.AlertsViewModel.IsValid)
                            return;

                        // The save action is handed to a modal progress dialog owned by the setup
                        // window. Once that dialog returns, the setup window is closed; an
                        // exception is logged instead and leaves the window open.
                        var p = new ProgressBarDialogView(act, thatWindow)
                                    {
                                        DataContext = new ProgressBarDialogViewModel(),
                                        Owner = thatWindow
                                    };
                        p.ShowDialog();
                        p.Close();

                        if (param != null)
                        {
                            param.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex);
                    }
                }, param => DetailsViewModel.AlertsViewModel.IsValid);
            }
        }
    }
}
