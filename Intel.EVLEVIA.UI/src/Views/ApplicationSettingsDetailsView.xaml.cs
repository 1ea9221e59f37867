/*
 * Code-behind for the application settings tab area: it catches mouse clicks on tab headers and
 * decides itself whether the tab may change. Before switching it asks the user to drop changed or
 * invalid password or e-mail edits, lets an import in progress stop the switch, and resets a
 * finished export. After an import it reopens the whole settings window at the clicked tab instead
 * of switching in place. On load it asks the view model to run CheckIsManager.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.UI.Services;
using System.ComponentModel;

namespace Intel.EVLEVIA.UI.Views
{
    [DesignTimeVisible(false)]
    partial class ApplicationSettingsDetailsView : UserControl
    {
        public ApplicationSettingsDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs in the preview phase, before the tab control acts on the click, and expects the
        /// DataContext to be an ApplicationSettingsDetailsViewModel.
        /// </summary>
        private void TabItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ApplicationSettingsDetailsViewModel applicationSettingsDetailsViewModel = this.DataContext as ApplicationSettingsDetailsViewModel;
            TabItem clickTabItem = FindFirstParent<TabItem>(sender as FrameworkElement);
            // A click on the tab that is already selected falls through untouched.
            if (clickTabItem != this.tabControl.SelectedItem)
            {
                // Marking the click handled stops the tab control from switching on its own; the
                // only switch is the explicit assignment at the end, so every early return keeps
                // the current tab.
                e.Handled = true;

                // Because && binds tighter than ||, this reads: changed, non-empty passwords on
                // the General tab, or invalid password settings on any tab, or changed e-mail
                // settings on the E-mail tab.
                if (applicationSettingsDetailsViewModel.SelectedTabIndex == (int)ApplicationSettingsDetailsViewModel.SelectedTab.General
                    && applicationSettingsDetailsViewModel.PasswordSettingHasChanged
                    && !applicationSettingsDetailsViewModel.IsAllInputPasswordsEmpty
                    || !applicationSettingsDetailsViewModel.IsPasswordSettingsValid
                    || applicationSettingsDetailsViewModel.SelectedTabIndex == (int)ApplicationSettingsDetailsViewModel.SelectedTab.Email
                    && applicationSettingsDetailsViewModel.EmailSettingHasChanged)
                {
                    bool result = true;
                    // result is read right after this call, so the callback must already have run;
                    // only an explicit true answer from the confirmation lets the switch go on.
                    Common.UI.Controls.MessageBoxView.WarnConfirm(Common.UI.Properties.Resources.SettingTab_MessageWhenChangesToSave, (msgResult) =>
                    {
                        result = msgResult.HasValue && msgResult.Value;
                    }, false);
                    if (!result)
                        return;

                    // Field validation is turned off, then the page of the tab being left is
                    // reset; any tab other than General resets the e-mail page, even when the
                    // prompt came only from invalid password settings.
                    applicationSettingsDetailsViewModel.NeedToValidateFields = false;

                    if (applicationSettingsDetailsViewModel.SelectedTabIndex == (int)ApplicationSettingsDetailsViewModel.SelectedTab.General)
                        applicationSettingsDetailsViewModel.resetPasswordSettingPage();
                    else
                        applicationSettingsDetailsViewModel.resetEmailSettingPage();
                }

                // An import still running can stop the switch: any answer other than true from the
                // leaving message keeps the current tab.
                if (applicationSettingsDetailsViewModel.ImportExportSettingsViewModel.IsImportInProgress)
                {
                    // show warning
                    bool inProgressMessageBoxResult = applicationSettingsDetailsViewModel.ImportExportSettingsViewModel.ShowLeavingWindowMessage();
                    if (inProgressMessageBoxResult != true)
                    {
                        return;
                    }
                }

                // A finished export is put back to its default state, and the switch then goes
                // ahead.
                if (applicationSettingsDetailsViewModel.ImportExportSettingsViewModel.IsExportDone)
                {
                   applicationSettingsDetailsViewModel.ImportExportSettingsViewModel.SetImportExportAsDefault();                    
                }

                if (applicationSettingsDetailsViewModel.ImportExportSettingsViewModel.IsImportDone)
                {
                    // After an import the tab is not switched in place: closing runs
                    // ApplicationSettingsView.OnClosing, which calls ShowLeavingWindowMessage and
                    // may cancel the close, and a new ApplicationSettings service is then asked to
                    // open the clicked tab.
                    ApplicationSettingsView oldAppsettingswindow = applicationSettingsDetailsViewModel._applicationSettingsView;
                    oldAppsettingswindow.Close();
                    ApplicationSettings appSetting = new Intel.EVLEVIA.UI.Services.ApplicationSettings();
                    appSetting.DirectToSpecificApplicationSettingsTab(clickTabItem);
                }
                else
                {
                    // Go ahread for tab change
                    this.tabControl.SelectedItem = clickTabItem;
                }
            }
        }

        /// <summary>
        /// Climbs the logical Parent chain and returns control itself when it is already a T; for
        /// example, a header TextBlock inside a TabItem yields that TabItem. Returns null when
        /// control is null, or when the chain ends or reaches a parent that is not a
        /// FrameworkElement before any T is found.
        /// </summary>
        public static T FindFirstParent<T>(FrameworkElement control) where T : FrameworkElement
        {
            if (control == null)
            {
                return default(T);
            }

            if (control is T)
            {
                return (T)control;
            }

            return FindFirstParent<T>(control.Parent as FrameworkElement);
        }

        /// <summary>
        /// CheckIsManager runs only once the view has loaded, and only when the DataContext is the
        /// expected view model.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ApplicationSettingsDetailsViewModel applicationSettingsDetailsViewModel = this.DataContext as ApplicationSettingsDetailsViewModel;
            if (applicationSettingsDetailsViewModel != null)
            {
                applicationSettingsDetailsViewModel.CheckIsManager();
            }
        }
    }
}
