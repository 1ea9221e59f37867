/*
 * View model for the energy saver setup screen. It builds the details view model from the service,
 * sets titles, icon and button state, and provides restore-defaults and save commands. Save copies
 * every task into a new configuration, passes it to the service inside a progress dialog, and then
 * closes the calling window. Communication, Win32 and other errors are shown in a message box and
 * logged, and the window stays open.
 */
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IntelResources = Intel.EVLEVIA.Common.UI.Properties.Resources;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Intel.EVLEVIA.EnergySaver.UI.ViewModel
{
    class SetupViewModel : SetupViewModelBase<SetupDetailsViewModel>
    {
        /// <summary>
        /// Status value checked in the save error path to show a dedicated not-supported message.
        /// </summary>
        private const int COMMS_E_FEATURE_NOT_SUPPORTED = -2146893807;

        private IEnergySaverService _service;

        #region [ Constructors ]

        public SetupViewModel(IEnergySaverService service, ApplicationModel application)
        {
            // Both details view models share the same service instance, which is also kept for
            // saving.
            DetailsViewModel = new SetupDetailsViewModel(service);
            DetailsViewModel.TasksViewModel = new EnergySaverTasksViewModel(service);
           
            SetupTitle = application.ApplicationName;
            // Splits the localized schedule title into the two subtitle parts.
            SetSetupTitle();
            SetupInformation = IntelResources.SetupViewModel_EnergySaver_Note;
            AppletIcon = this.GetType().Assembly.SetBitmap("/View/Images/app-icon_energy_120.png");
            SaveEnabled = true;
            RestoreDefaultsIsVisible = true;
            _service = service;
        }

        #endregion
        
        #region [ Methods ]

        [SuppressMessage("Microsoft.Globalization", "CA1303:doNotPassLiteralsAsLocalizedParameters")]  
        private void SetSetupTitle()
        {
            // With a single word, subtitle 1 is left unset and subtitle 2 comes from a separate
            // resource string.
            string[] words = Intel.EVLEVIA.Common.UI.Properties.Resources.SetupViewModel_Setup_Schedule.Split(' ');
            if (words.Length == 1)
            {
                this.SetupSubTitle2 = Intel.EVLEVIA.Common.UI.Properties.Resources.SetupDetailsView_Schedule;
            }
            else if (words.Length > 1)
            {
                this.SetupSubTitle1 = words[0];
                // Every word equal to the first, ignoring case, is removed, and the rest are
                // joined with trailing spaces; the last space is then cut off. For example, "Setup
                // Energy Schedule" gives subtitle 1 "Setup" and "Energy Schedule " trimmed to
                // "Energy Schedule".
                var subTitleResult = words.Where(str => !str.Equals(this.SetupSubTitle1, StringComparison.InvariantCultureIgnoreCase))
                    .Aggregate(string.Empty, (current, str) => current + str + " ");

                this.SetupSubTitle2 = subTitleResult.Substring(0, subTitleResult.Length - 1);
            }
        }

        #endregion
        
        #region [ SetupViewModelBase Commands ]

        public override ICommand RestoreDefaultsCommand
        {
            get
            {
                // Only the details list is reset; the service sees nothing until save.
                return new RelayCommand((param) =>
                        {
                            DetailsViewModel.RestoreDefaults();
                        });
            }
        }

        public override ICommand SaveCommand
        {
            get
            {
                // The command parameter is the setup window. It owns the progress dialog and is
                // closed after a save. A null window is allowed and is simply not closed.
                return new RelayCommand<Window>((param) =>
                {
                    // Runs through the progress dialog and builds a fresh configuration from the
                    // tasks' current values instead of saving the wrapped items themselves.
                    Action<Window> saveAction = wnd =>
                                                    {
                                                        var settings = new EnergySaverConfiguration();

                                                        var items = new List<EnergySaverConfigurationItem>();
                                                        foreach (var task in DetailsViewModel.Tasks)
                                                        {
                                                            var configurationItem = new EnergySaverConfigurationItem();
                                                            configurationItem.DayOfWeek = task.ConfigurationItem.DayOfWeek;
                                                            configurationItem.IsSelected = task.IsSelected;
                                                            configurationItem.SleepTime = task.SleepTime;
                                                            configurationItem.WakeTime = task.WakeTime;
                                                            
                                                            // A selected day with neither time set is saved as
                                                            // unselected. For example, a ticked Monday with both
                                                            // times empty is stored with IsSelected false.
                                                            if (configurationItem.IsSelected && configurationItem.SleepTime == null && configurationItem.WakeTime == null)
                                                            {
                                                                configurationItem.IsSelected = false;
                                                            }

                                                            items.Add(configurationItem);
                                                        }

                                                        // Only Items is filled; every other setting keeps
                                                        // the value of a new EnergySaverConfiguration.
                                                        settings.Items = items;

                                                        _service.Save(settings);
                                                    };

                    try
                    {
                        // The progress dialog is given the save action and the window, and is
                        // owned by that window.
                        var progressView = new ProgressBarDialogView(saveAction, param)
                        {
                            DataContext = new ProgressBarDialogViewModel(),
                            Owner = param
                        };

                        // Blocks until the dialog closes; the setup window is closed only if no
                        // exception reaches the handlers below.
                        progressView.ShowDialog();
                        progressView.Close();

                        if (param != null)
                        {
                            param.Close();
                        }
                    }
                    
                    catch(CommunicationLayerException ex)
                    {
                        MessagesId message;
                        // Display a message about the service that cannot be run
                        if (ViewModelBase.MapStatusToMessage.TryGetValue(ex.Status, out message))
                        {
                            MessageBoxView.Error(String.Format(LocalizedMessages.GetMessage(message), GlobalApplicationInfo.ProductName));
                            EvleviaLogger.Instance.Error(String.Format(LocalizedMessages.GetUnlocalizedMessage(message), GlobalApplicationInfo.NonLocalizedProductName));
                        }
                        else if ((int)ex.Status == COMMS_E_FEATURE_NOT_SUPPORTED)
                        {
                            // The not-supported status gets its own localized message and support
                            // log entry.
                            MessageBoxView.Error(IntelResources.SuspendNotSupported);
                            EvleviaLogger.Instance.Error(SupportInfo.SuspendNotSupported);
                        }
                        else
                        {
                            // Any other status falls back to the generic procedure-failed message.
                            MessageBoxView.Error(String.Format(LocalizedMessages.GetMessage(MessagesId.IPC_ProcedureFailed), this.ProductName));
                            EvleviaLogger.Instance.Error(String.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.IPC_ProcedureFailed), GlobalApplicationInfo.NonLocalizedProductName));
                        }
                        // The exception itself is logged in every communication-layer case.
                        EvleviaLogger.Instance.Error(ex, SupportInfo.EnergySaverSettingsFails);
                    } 
                    catch(Win32Exception ex)
                    {
                        // Win32 failures get the generic procedure-failed message and logging.
                        MessageBoxView.Error(String.Format(LocalizedMessages.GetMessage(MessagesId.IPC_ProcedureFailed), this.ProductName));
                        EvleviaLogger.Instance.Error(String.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.IPC_ProcedureFailed), GlobalApplicationInfo.NonLocalizedProductName));
                        EvleviaLogger.Instance.Error(ex, SupportInfo.EnergySaverSettingsFails);
                    }
                    catch(Exception ex)
                    {
                        // Any remaining exception is handled the same way as a Win32 failure, so
                        // the setup window stays open after every failed save.
                        MessageBoxView.Error(String.Format(LocalizedMessages.GetMessage(MessagesId.IPC_ProcedureFailed), this.ProductName));
                        EvleviaLogger.Instance.Error(String.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.IPC_ProcedureFailed), GlobalApplicationInfo.NonLocalizedProductName));
                        EvleviaLogger.Instance.Error(ex, SupportInfo.EnergySaverSettingsFails);
                    }
                });
            }
        }


        #endregion 
    }

}
