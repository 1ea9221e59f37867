/*
 * The start and end of the settings window's view model: its tabs, and the constructor that loads
 * the password and e-mail pages from the service, the mail providers' presets and the
 * import/export page; it forwards the shield's changes (ShieldSource) to its view. Disposing it
 * disposes the import/export page.
 */
using System.Security;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.Views;

namespace Intel.EVLEVIA.UI.ViewModels
{
    public partial class ApplicationSettingsDetailsViewModel
    {
        /// <summary>
        /// The tabs of the settings window, by their index (SelectedTabIndex).
        /// </summary>
        public enum SelectedTab
        {
            General = 0,
            Email = 1,
            ImportExport = 2
        }

        public ApplicationSettingsDetailsViewModel(ApplicationSettingsView applicationSettingsView)
        {
            _applicationSettingsView = applicationSettingsView;
            // The password setters compare both new-password boxes, so both exist from the start.
            _password = new SecureString();
            _passwordConfirm = new SecureString();
            _mailProvidersData = MailProvidersData.Load();
            ImportExportSettingsViewModel = new ImportExportViewModel();
            resetPasswordSettingPage();
            resetEmailSettingPage();
            ShieldSource.PropertyChanged += NotifyPropertyChanged;
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            ShieldSource.PropertyChanged -= NotifyPropertyChanged;
            if (disposing && ImportExportSettingsViewModel != null)
            {
                ImportExportSettingsViewModel.Dispose();
            }
            _disposed = true;
        }
    }
}
