/*
 * Backs the settings window: the constructor builds the details view model from the given view,
 * and the title comes from a resource string. The save and restore-defaults commands do nothing
 * when run. Disposing the object disposes the import/export settings view model held by the
 * details view model, and does so once.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.UI.Views;

namespace Intel.EVLEVIA.UI.ViewModels
{
    public class ApplicationSettingsViewModel : SetupViewModelBase<ApplicationSettingsDetailsViewModel>, IDisposable
    {
        private bool _disposed;

        public ApplicationSettingsViewModel(ApplicationSettingsView applicationSettingsView)
        {
            DetailsViewModel = new ApplicationSettingsDetailsViewModel(applicationSettingsView);
        }

        public string Title
        {
            get { return Resources.ApplicationSettingsView_Settings; }
        }

        public override ICommand RestoreDefaultsCommand
        {
            // A new no-op command is created on each read of the property.
            get { return new RelayCommand<Window>( wnd => {}); }
        }

        public override ICommand SaveCommand
        {
            get { return new RelayCommand<Window>(wnd => {}); }
        }

        /// <summary>
        /// Runs at most once. The finalizer passes false, so only an explicit Dispose reaches the
        /// nested view model, which is not touched during finalization.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                DetailsViewModel.ImportExportSettingsViewModel.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ApplicationSettingsViewModel()
        {
            Dispose(false);
        }
    }
}
