/*
 * Drives the software monitor setup window. The constructor creates the SetupDetailsViewModel,
 * wires its tab callback to the subtitle, info text and Restore Defaults visibility, and may apply
 * stored defaults to the task selection. SaveCommand validates the alert fields, then runs a
 * worker inside a progress dialog. The worker checks the password, limits the selection count,
 * compares the selection with the service's current list, and sends a changed list before saving
 * alerts. The window is closed afterwards unless the worker cleared the close flag. The static
 * _setupChanged flag is shared by every instance and suppresses automatic defaults once a changed
 * list has been saved successfully.
 */
using Intel.EVLEVIA.Common.UI.Extentions;
using System.Linq;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;
using Intel.EVLEVIA.Common.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel;
using Intel.EVLEVIA.Utils;
using System;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.Configuration;
using System.Security;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
namespace Intel.EVLEVIA.SoftwareMonitor.UI
{
    internal class SetupViewModel : SetupViewModelBase<SetupDetailsViewModel>
    {
        private static readonly string SetupMonitoringInfoText =
            Intel.EVLEVIA.Common.UI.Properties.Resources.swiNFOtEXT;

        private static readonly string SetupAlertsInfoText =
            Intel.EVLEVIA.Common.UI.Properties.Resources.SetupAlertsInfoText;

        /// <summary>
        /// A save with more selected entries than this, for example 16, shows a warning, logs it,
        /// and keeps the window open.
        /// </summary>
        private const int MaxSupportedSwToMonitor = 15;
        public ISoftwareMonitor Service { get; set; }
        private readonly IApplicationSettings _applicationSettings;
        /// <summary>
        /// Because the field is static, one successful save of a changed list affects every later
        /// SetupViewModel in the process: none of them reapplies defaults in its constructor.
        /// </summary>
        private static bool _setupChanged;
        // Constructor/s:
        public SetupViewModel(ISoftwareMonitor service, IApplicationSettings applicationSettings)
        {
            _applicationSettings = applicationSettings;
            Service = service;
            DetailsViewModel = new SetupDetailsViewModel(Service, applicationSettings)
            {
                SelectedTabChanged = (arg) =>
                {
                    // Update the status text
                    SetupSubTitle2 = arg;
                    // SetupSubTitle2 is first set to the passed tab name and is then overridden
                    // for indexes 0 and 1. For any other index the passed name stays, and
                    // SetupInformation and RestoreDefaultsIsVisible keep their earlier values.
                    if (DetailsViewModel.TabsSelectedIndex == 0)
                    {
                        SetupSubTitle2 = Resources.MONITORING_;
                        SetupInformation = SetupMonitoringInfoText;
                        RestoreDefaultsIsVisible = true;
                    }
                    if (DetailsViewModel.TabsSelectedIndex == 1)
                    {
                        SetupSubTitle2 = Resources.ALERTS_;
                        SetupInformation = SetupAlertsInfoText;
                        RestoreDefaultsIsVisible = false;
                    }
                }
            };
            SetupTitle = Resources.Software_Monitor;
            SetupSubTitle2 = Resources.MONITORING_;
            SetupInformation = SetupMonitoringInfoText;
            AppletIcon = ViewModelExtensions.SetBitmap(GetType().Assembly, "/View/Images/app-icon_security_120.png");
            SaveEnabled = true;

            // Reading Tasks here is the first access, so it triggers the service query in
            // SetupDetailsViewModel. Defaults are applied when every task is NotMonitored or the
            // service reports no user configuration, but only if no save in this process has
            // changed the list.
            if ((Tasks != null) && (Tasks.Count > 0))
            {
                bool monitorDefault = Tasks.All(softwareMonitorTaskViewModel => softwareMonitorTaskViewModel.Status == SoftwareState.NotMonitored);
                if (monitorDefault || !Service.UserConfiguredSoftwareMonitor)
                {
                    if (!_setupChanged)
                    {
                        RestoreDefaults();
                    }
                }
            }
        }

        #region Properties
        public ObservableCollection<SoftwareMonitorTaskViewModel> Tasks
        {
            get
            {
                return DetailsViewModel.Tasks;
            }


        }
        #endregion Properties

        /// <summary>
        /// Check for Software change
        /// </summary>
        private bool HasSWChanged(IEnumerable<Software> monitoredSw, IEnumerable<Software> prevMonitoredSw)
        {            
            // After the count check, entries are compared position by position, so order matters.
            // For example, [A, B] against [B, A] returns true even though the set is the same.
            if (monitoredSw.Count() != prevMonitoredSw.Count())
            {
                return true;
            }

            for (int i = 0; i < monitoredSw.Count(); i++)
            {
                // Only ExecutableName, Type and ApplicationName are compared here. Differences in
                // any other property do not count as a change.
                if (monitoredSw.ElementAt(i).ExecutableName != prevMonitoredSw.ElementAt(i).ExecutableName ||
                    monitoredSw.ElementAt(i).Type != prevMonitoredSw.ElementAt(i).Type ||
                    monitoredSw.ElementAt(i).ApplicationName != prevMonitoredSw.ElementAt(i).ApplicationName)
                {
                    return true;
                }

                // Adding fhsvc check explicitly to make sure service takes care of downloading other cab that is not part cab for action cab application does not include configuration
                if (monitoredSw.ElementAt(i).ExecutableName.Contains("fhsvc")
                    && prevMonitoredSw.ElementAt(i).State == SoftwareState.Unknown)
                {
                    // The entry counts as changed even when its names and type match the previous
                    // one. This happens whenever the previous entry's State is Unknown.
                    return true;
                }
            }

            return false;
        }

        #region ICommand Members

        /// <summary>
        /// A new RelayCommand is created on every read of this property.
        /// </summary>
        public override ICommand SaveCommand
        {
            get
            {
                return new RelayCommand<System.Windows.Window>(
                                 (param) =>
                                 {
                                     System.Windows.Window current = param;
                                     // The worker closure captures this flag and clears it on the
                                     // too-many or service-failure paths. It is read only after
                                     // ShowDialog returns.
                                     bool closesetupDetailsView = true;
                                     Action<System.Windows.Window> workerAction =
                                         (wnd) =>
                                         {
                                             var loginService = new LoginService();
                                             SecureString passwd;
                                             // If the password cannot be obtained and the
                                             // configuration check also returns false, nothing is
                                             // saved. The flag stays true, so the window still
                                             // closes.
                                             if (loginService.GetPassword(out passwd) ||
                                                 _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                                             {
                                                 
                                                 // A null IsSelected counts as not selected. The list
                                                 // keeps the order of Tasks, which HasSWChanged
                                                 // depends on.
                                                 var monitoredSw = Tasks.Where(softwareMonitorTaskViewModel => softwareMonitorTaskViewModel.SoftwareModel.IsSelected != null && softwareMonitorTaskViewModel.SoftwareModel.IsSelected.Value)
                                                    .Select(softwareMonitorTaskViewModel => softwareMonitorTaskViewModel.SoftwareModel).ToList();
                                                 if (monitoredSw.Count > MaxSupportedSwToMonitor)
                                                 {
                                                     MessageBoxView.Warn(LocalizedMessages.GetMessage(MessagesId.TooManySW));
                                                     EvleviaLogger.Instance.SupportInfo(MessagesId.TooManySW);
                                                     closesetupDetailsView = false;
                                                     // This return leaves only the worker. Closing is
                                                     // decided after the dialog returns, based on the
                                                     // cleared flag.
                                                     return;
                                                 }

                                                 IEnumerable<Software> prevMonitoredSw;
                                                 // The previous list is fetched from the service
                                                 // right before the comparison, not taken from the
                                                 // values cached in Tasks.
                                                 Service.GetMonitoredSoftwares(out prevMonitoredSw);
                                                 if (HasSWChanged(monitoredSw, prevMonitoredSw))
                                                 {
                                                     // Only a Status.Ok result saves the alerts and sets
                                                     // the shared _setupChanged flag. Any other result
                                                     // keeps the window open and skips the alert save.
                                                     var status = Service.SetMonitoredSoftwares(passwd, monitoredSw);
                                                     if (status != Status.Ok)
                                                     {
                                                         closesetupDetailsView = false;
                                                         if (status == Status.NoFreeDiskSpace ||
                                                             status == Status.MaxLimitOfMonitoredSelected)
                                                         {
                                                             // Only these two statuses get specific messages.
                                                             // Every other non-Ok status falls through to the
                                                             // generic settings-failure message.
                                                             var errMsg = (status == Status.NoFreeDiskSpace)
                                                                 ? MessagesId.NoFreeDiskSpaceForConfigurationMenu
                                                                 : MessagesId.MaxLimitMonitoredSelectedMenu;

                                                             MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(errMsg),
                                                            GlobalApplicationInfo.ProductName));

                                                             EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(errMsg),
                                                            GlobalApplicationInfo.NonLocalizedProductName));

                                                         }
                                                         else
                                                         {
                                                             MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(
                                                                 MessagesId.SwMonitorSettingsFails), ProductName));
                                                             EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(
                                                                 MessagesId.SwMonitorSettingsFails), GlobalApplicationInfo.NonLocalizedProductName));
                                                         }
                                                     }
                                                     else
                                                     {
                                                         DetailsViewModel.AlertsViewModel.Save(passwd);
                                                         _setupChanged = true;
                                                     }
                                                 }
                                                 else
                                                 {
                                                     // With an unchanged list only the alerts are saved,
                                                     // the service list is not written, and _setupChanged
                                                     // is left as it was.
                                                     DetailsViewModel.AlertsViewModel.Save(passwd);
                                                 }
                                             }

                                         };
                                     // Exceptions from validation, the dialog or closing are
                                     // logged and not rethrown. If one occurs before Close, the
                                     // window stays open.
                                     try
                                     {
                                         // execute validation
                                         DetailsViewModel.AlertsViewModel.InvalidateFields();
                                         // no error on any control
                                         if (DetailsViewModel.AlertsViewModel.IsValid)
                                         {
                                             // open dialog
                                             var uc = new ProgressBarDialogView(workerAction, current)
                                             {
                                                 DataContext = new ProgressBarDialogViewModel(),
                                                 Owner = current
                                             };
                                             // ShowDialog blocks until the dialog ends. The
                                             // explicit Close follows it before the close flag is
                                             // checked.
                                             uc.ShowDialog();
                                             uc.Close();
                                             // close parent window
                                             if (current != null)
                                             {
                                                 // Check if we need to close
                                                 if (closesetupDetailsView)
                                                 {
                                                     current.Close();
                                                 }
                                             }
                                         }
                                     }
                                     catch (Exception ex)
                                     {
                                         EvleviaLogger.Instance.Error(ex, SupportInfo.SwMonitorSettingsFails);
                                     }
                                 },
                                 // can execute?
                                  (param) => { return (DetailsViewModel.AlertsViewModel.IsValid); });
            }
        }

        /// <summary>
        /// A new RelayCommand is created on each read. It has no can-execute check, so restoring
        /// defaults is always allowed.
        /// </summary>
        public override ICommand RestoreDefaultsCommand
        {
            get
            {
                return new RelayCommand(
                    (param) =>
                    {
                        RestoreDefaults();
                    });
            }
        }

        #endregion

        /// <summary>
        /// Loads the stored priority and default list and, for each stored item, sets IsSelected on
        /// the first task with the same Guid to that item's DefaultToMonitor. Stored items with no
        /// matching task are ignored, and tasks missing from the list keep their current selection.
        /// For example, with stored items {G1: true, G3: false} and tasks G1 and G2, G1 becomes
        /// selected and G2 is untouched. Any exception, including one from loading, is logged and
        /// the selection is left partly updated.
        /// </summary>
        private void RestoreDefaults()
        {
            try
            {                                        
                // Order Software Priroity and Default to Monitor               
                var orderAndDefault = SoftwareMonitorOrderAndDefaultData.Load();
                if (orderAndDefault.SoftwarePriorityAndDefaultToMonitor != null && orderAndDefault.SoftwarePriorityAndDefaultToMonitor.Count > 0)
                {
                    foreach (var item in orderAndDefault.SoftwarePriorityAndDefaultToMonitor)
                    {
                        bool done = false;
                        // The done flag stops the scan at the first matching task, so if two tasks
                        // share a Guid only the first is updated. If the stored list repeats a
                        // Guid, its last entry wins.
                        for(int leftIdx = 0; leftIdx < Tasks.Count && !done; leftIdx++)
                        {
                            var task = Tasks[leftIdx];
                            if(task.Guid == item.ApplicationGUID)
                            {
                                task.IsSelected = item.DefaultToMonitor;
                                done = true;
                            }
                        }
                    }

                }

            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }
        }
    }
}
