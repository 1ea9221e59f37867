/*
 * Lets the user review and save the device-blocking setup: which USB devices are whitelisted and
 * which device categories are blocked. The constructor builds a details view model and hooks its
 * tab-change and help-topic events, so the right pane switches between device instructions,
 * exception info and a category help view. On save, the category checkboxes become a UsbPolicy.
 * The command then checks the password or configuration and may turn off driver-update searching.
 * It refuses to save if a newly blocked device is attached, and writes the whitelist and then the
 * policy through the IUsbBlocker service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Utils;
using Status = Intel.EVLEVIA.ServiceManager.Common.Status;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    internal class SetupViewModel : SetupViewModelBase<SetupDetailsViewModel>
    {
        /// <summary>
        /// Marker inside the device info resource text; FirstLine and SecondLine split the text
        /// around it.
        /// </summary>
        private const string QuestionMark = "(?)";
        
        private readonly IApplicationSettings _applicationSettings;

        #region Ctor

        public SetupViewModel(IUsbBlocker service, IApplicationSettings applicationSettings)
          {
            _applicationSettings = applicationSettings;
            Service = service;

            DetailsViewModel = new SetupDetailsViewModel(Service)
                                            {
                                                SelectedTabChanged = (arg) =>
                                                                         {
                                                                             // The tab title passed in is kept only for tabs
                                                                             // other than 0 and 1; those two replace it with
                                                                             // their own subtitle and information pane.
                                                                             SetupSubTitle2 = arg;
                                                                             if (DetailsViewModel.TabsSelectedIndex == 0)
                                                                             {
                                                                                 SetupSubTitle2 = Resources.DEVICES;
                                                                                 SetUsbSetupInformation();
                                                                             }
                                                                             if (DetailsViewModel.TabsSelectedIndex == 1)
                                                                             {
                                                                                 SetupSubTitle2 = Resources.EXCEPTIONS;
                                                                                 SetupInformation = SetupExceptionInfoText;
                                                                                 AppletIconIsVisible = true;
                                                                             }
                                                                         }
                                            };

            // The help handler replaces the information pane with category help; the finalizer
            // removes this subscription.
            DetailsViewModel.HelpTopic += DetailsViewModelHelpTopic;

            SetupTitle = SetupTitleText;
            SetupSubTitle2 = Resources.DEVICES;
            SetUsbSetupInformation();
            AppletIcon = GetType().Assembly.SetBitmap(AppImageIcon);
            RestoreDefaultsIsVisible = true;
            // Load runs after the title, subtitle and information pane are set.
            DetailsViewModel.Load();
            SaveEnabled = true;
        }

        #endregion Ctor

        #region Properties

        private IUsbBlocker Service { get; set; }

        #endregion Properties

        #region UI infos

        private string SetupDeviceInfoText = Resources.SetupViewModel_SetupDeviceInfoText;
        private string SetupExceptionInfoText = Resources.SetupViewModel_SetupExceptionInfo;
        private const string AppImageIcon = @"/View/Images/app-icon_USBblocker_120.png";
        private string SetupTitleText = Resources.USB_Blocker;

        #endregion

        #region Command
        public override ICommand SaveCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                {
                    var ls = new LoginService();
                    SecureString pass;
                    bool isLogOn = ls.GetPassword(out pass);
                    // Saving goes ahead only if a stored password is found or the settings check
                    // returns true; otherwise nothing is saved and the window stays open. The
                    // password from GetPassword is passed to every service call below.
                    if (isLogOn || _applicationSettings.CheckConfiguredAndDirectToSetPasswordDialog())
                    {
                        // Save all the content
                        var list = new List<UsbDevice>(DetailsViewModel.WhiteList != null ? DetailsViewModel.WhiteList.Count : 0);
                        // Each policy flag means "blocked", so it is the negation of the matching
                        // category's allowed checkbox; a category with no match leaves its flags
                        // at their default values.
                        var usbPolicy = new UsbPolicy();
                        if (DetailsViewModel.WhiteList != null)
                        {
                            // Only the underlying UsbDevice of each whitelist entry is sent to the
                            // service.
                            list.AddRange(DetailsViewModel.WhiteList.Select(usbDevice => usbDevice.Device));
                        }
                        if (DetailsViewModel.DevicesAllowedCategories != null)
                        {
                            foreach (var deviceAllowedCategories in DetailsViewModel.DevicesAllowedCategories)
                            {
                                // Categories are matched by localized display name, and one
                                // checkbox can drive several policy flags. For example,
                                // StorageDevices unchecked (allowed = false) sets both MassStorage
                                // and SmartCard to true.
                                if (deviceAllowedCategories.Name == Resources.AudioVideoDevices)
                                {
                                    usbPolicy.Audio = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.Video = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                }
                                else if (deviceAllowedCategories.Name == Resources.Entertainment)
                                {
                                    usbPolicy.Image = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.PhysicalInterfaceDev = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                }
                                else if (deviceAllowedCategories.Name == Resources.StorageDevices)
                                {
                                    usbPolicy.MassStorage = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.SmartCard = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                }
                                else if (deviceAllowedCategories.Name == Resources.OfficeDevices)
                                {
                                    usbPolicy.Printer = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.Communications = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.WirelessController = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.ApplicationSpecific = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                }
                                else if (deviceAllowedCategories.Name == Resources.OtherDevices)
                                {
                                    usbPolicy.Miscellaneous = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.PersonalHealthcare = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                    usbPolicy.ContentSecurity = !deviceAllowedCategories.IsDeviceCategoryAllowed;
                                }
                            }
                        }

                        // Only when usbPolicy.None is false does the driver-search check run; if
                        // the user declines or disabling fails, the save stops and the window
                        // stays open.
                        if (!usbPolicy.None)
                        {
                            if (!CheckDriverSearcingStatus(pass))
                            {
                                return;
                            }
                        }

                        // Check if a new-blocked device is in the whitelist
                        if (Service.CheckUsbDeviceInstalled(usbPolicy, list))
                        {
                            // A newly blocked device that is attached stops the save before
                            // anything is written, so neither the whitelist nor the policy
                            // changes.
                            MessageBoxView.Warn(Resources.SetupViewModel_blockAtachedDevice);
                            EvleviaLogger.Instance.SupportInfo(SupportInfo.BlockAttachedDevice);
                            return;
                        }

                        // The whitelist is written first, and the policy is written only if that
                        // succeeds, so a failed whitelist write leaves the policy unchanged.
                        var status = Service.SetWhiteList(list,pass);
                        if (status != Status.Success)
                        {
                            // The USB firewall status is cast into Status, so both enums share one
                            // numeric range. Each missing-password status picks its own message,
                            // with localized text shown and unlocalized text logged.
                            if (status == Status.NoPasswordConfigured || status == (Status)UsbFwStatus.UsbFwNoPasswordConfigured)
                            {
                                var messageId = status == Status.NoPasswordConfigured
                                    ? MessagesId.NoPasswordConfigured
                                    : MessagesId.NoPasswordConfiguredForUsbbFw;
                                MessageBoxView.Error(
                                    string.Format(LocalizedMessages.GetMessage(messageId), GlobalApplicationInfo.ProductName));
                                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(messageId), GlobalApplicationInfo.NonLocalizedProductName));
                            }
                            else
                            {
                                MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.UsbSaveConfigurationFail), ProductName));
                                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.UsbSaveConfigurationFail), GlobalApplicationInfo.NonLocalizedProductName));
                            }
                        }
                        else
                        {
                            var statusPolicy = Service.SetPolicy(usbPolicy,pass);
                            if (statusPolicy != Status.Success)
                            {
                                MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.UsbSaveConfigurationFail), ProductName));
                                EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.UsbSaveConfigurationFail), GlobalApplicationInfo.NonLocalizedProductName));
                            }
                        }

                        // The window closes whether or not the service calls succeeded; only the
                        // two early returns above keep it open.
                        if (param != null)
                        {
                            param.Close();
                        }
                    }
                });
            }
        }

        public override ICommand RestoreDefaultsCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                {
                    DetailsViewModel.RestoreWhiteList();
                    // Restoring defaults resets the whitelist and marks every category allowed,
                    // which turns every policy flag off on the next save. Nothing is saved until
                    // Save runs.
                    foreach (var deviceAllowedCategories in DetailsViewModel.DevicesAllowedCategories)
                    {
                        deviceAllowedCategories.IsDeviceCategoryAllowed = true;
                    }
                });
            }
        }

        #endregion

        #region  Private functions

        private void  DetailsViewModelHelpTopic(object sender, Intel.EVLEVIA.Common.EventArgs<string> e)
        {
            // An existing help view model is reused and only its title changes, so HelpClose is
            // subscribed once per help instance and not once per topic.
            if (!(SetupInformationViewModel is UsbDeviceHelpViewModel))
            {
                SetupInformationViewModel = new UsbDeviceHelpViewModel()
                {
                    CategoryTitle = e.Value
                };
                (SetupInformationViewModel as UsbDeviceHelpViewModel).HelpClose += SetupViewModelCloseHelp;
            }
            else
            {
                ((UsbDeviceHelpViewModel)SetupInformationViewModel).CategoryTitle = e.Value;
            }
            AppletIconIsVisible = false;
        }

        private void SetupViewModelCloseHelp(object sender, EventArgs e)
        {
            // The help view model is unsubscribed before SetUsbSetupInformation replaces it, so
            // the old instance holds no reference back to this view model.
            if ((SetupInformationViewModel != null) && (SetupInformationViewModel is UsbDeviceHelpViewModel))
            {
                (SetupInformationViewModel as UsbDeviceHelpViewModel).HelpClose -= SetupViewModelCloseHelp;
            }
            SetUsbSetupInformation();
            AppletIconIsVisible = true;
        }

        /// <summary>
        /// Removes both event subscriptions if they are still present and drops the service
        /// reference.
        /// </summary>
        ~SetupViewModel()
        {
            if (DetailsViewModel != null)
            {
                DetailsViewModel.HelpTopic -= DetailsViewModelHelpTopic;
            }
            if ((SetupInformationViewModel != null) && (SetupInformationViewModel is UsbDeviceHelpViewModel))
            {
                (SetupInformationViewModel as UsbDeviceHelpViewModel).HelpClose -= SetupViewModelCloseHelp;
            }
            Service = null;
        }


        string _firstLine;
        /// <summary>
        /// Lazily caches the device info text before the "(?)" marker. For example, "Click (?) for
        /// help" gives "Click ". The resource must contain the marker, because IndexOf would return
        /// -1 and Substring(0, -1) throws.
        /// </summary>
        private string FirstLine
        {
            get
            {
                if (_firstLine == null)
                {
                    int index = SetupDeviceInfoText.IndexOf(QuestionMark, StringComparison.Ordinal);
                    _firstLine = SetupDeviceInfoText.Substring(0, index);
                }
                return _firstLine;
            }
        }

        string _secondLine;
        /// <summary>
        /// Lazily caches the text after the marker, with the marker dropped. "Click (?) for help"
        /// gives " for help".
        /// </summary>
        private string SecondLine
        {
            get
            {
                if (_secondLine == null)
                {
                    int index = SetupDeviceInfoText.IndexOf(QuestionMark, StringComparison.Ordinal);
                    _secondLine = SetupDeviceInfoText.Substring(index + QuestionMark.Length);
                }
                return _secondLine;
            }
        }

        /// <summary>
        /// Builds a new device instruction pane each time, with the help icon between the two
        /// halves of the info text.
        /// </summary>
        private void SetUsbSetupInformation()
        {
            SetupInformationViewModel = new USBSetupInformationViewModel
            {
                Instructions = FirstLine,
                Icon = "/Intel.EVLEVIA.Common.UI;component/Controls/Images/help.png",
                Instructions2 = SecondLine
            };
        }

        /// <summary>
        /// Returns true if driver-update searching is off or was just turned off after the user
        /// confirmed. It returns false if the user declines or any call throws, and the exception
        /// is logged instead of passed on.
        /// </summary>
        private bool CheckDriverSearcingStatus(SecureString password)
        {
            try
            {
                string message;
                if (Service.IsSearchForDriversUpdatesEnabled)
                {
                    message = string.Format(Resources.SummaryViewModel_ChangeDevRegState_, GlobalApplicationInfo.ProductName);
                    bool result = true;
                    // The callback clears result unless the answer is an explicit true, so a null
                    // answer (dialog dismissed) counts as declining.
                    MessageBoxView.WarnConfirm(message, msgResult => { if (!(msgResult.HasValue && msgResult.Value)) result = false; }, false);
                    if (!result)
                    {
                        return false;
                    }
                    try
                    {
                        // Runs only after the user confirms. A failure here is logged and stops
                        // the save.
                        Service.DisableSearchForDriversUpdates(password);
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex, SupportInfo.DisableSearchForDriversUpdateFailed);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.DisableSearchForDriversUpdateFailed);
                return false;
            }
        }
        #endregion
    }
}
