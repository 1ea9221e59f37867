/*
 * What the applets ask of the main program (025 IApplicationSettings), exported through MEF: the
 * settings window, opened on one of its tabs, the lead to setting the password while the service
 * is not configured, and the alert center filtered to one application. The settings window opens
 * without a password while the service is not configured; otherwise the password prompt must
 * succeed first.
 */
using System;
using System.ComponentModel.Composition;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.UI.Views;

namespace Intel.EVLEVIA.UI.Services
{
    [Export(typeof(IApplicationSettings))]
    public class ApplicationSettings : IApplicationSettings
    {
        public bool CheckConfiguredAndDirectToSetPasswordDialog()
        {
            if (LoginService.CheckServiceConfigured())
            {
                return true;
            }
            ShowApplicationSettingsView((int)ApplicationSettingsDetailsViewModel.SelectedTab.General);
            return LoginService.CheckServiceConfigured();
        }

        public Action GenerateNewApplicationSettingsView()
        {
            return () => ShowApplicationSettingsView((int)ApplicationSettingsDetailsViewModel.SelectedTab.General);
        }

        public void OpenAlertCenter(string applicationName)
        {
            var alerts = new AlertCenterView { DataContext = new AlertCenterViewModel(applicationName), Owner = Application.Current.MainWindow };
            alerts.ShowDialog();
        }

        /// <summary>
        /// Opens a new settings window on the tab that was clicked in a closed one.
        /// </summary>
        public void DirectToSpecificApplicationSettingsTab(TabItem tabItem)
        {
            var tabControl = tabItem.Parent as TabControl;
            ShowApplicationSettingsView(tabControl == null ? 0 : tabControl.Items.IndexOf(tabItem));
        }

        private static void ShowApplicationSettingsView(int tabIndex)
        {
            SecureString password;
            if (LoginService.CheckServiceConfigured() && !new LoginService().GetPassword(out password))
            {
                return;
            }

            //must be called from the main thread
            CcfOperationsMng.Instance.InitCCF();

            var applicationSettingsView = new ApplicationSettingsView { Owner = Application.Current.MainWindow };
            using (var applicationSettingsViewModel = new ApplicationSettingsViewModel(applicationSettingsView))
            {
                applicationSettingsViewModel.DetailsViewModel.SelectedTabIndex = tabIndex;
                applicationSettingsView.DataContext = applicationSettingsViewModel;
                applicationSettingsView.ShowDialog();
            }
        }
    }
}
