/*
 * Drives the Import/Export screen by keeping one import control and one export control, each with
 * its own view model, and showing one of them through DetailsControl. A static flag records
 * whether export is the selected side, and every image and fallback choice is derived from it.
 * Switching away from an import that is under way asks the user to confirm first. The import view
 * model's RefreshServiceStatus event makes the screen re-read whether the login service is
 * configured. Dispose, which the finalizer also calls, unhooks that event and disposes the import
 * view model.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System;
    using System.Windows.Input;

    using Intel.EVLEVIA.Common.UI;
    using Intel.EVLEVIA.Common.UI.Controls;

    using Intel.EVLEVIA.UI.Views;
    using Intel.EVLEVIA.Common.UI.Properties;

    /// <summary>
    /// Provides functionality of Import/Export UI
    /// </summary>
    public class ImportExportViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so the selected side is shared by every instance and carries over when a new
        /// instance is created; true means export is selected.
        /// </summary>
        private static bool _isExportButtonPressed = true;

        /// <summary>
        /// Stays null until something assigns DetailsControl; until then the getter falls back to
        /// the control that matches the flag.
        /// </summary>
        private object _detailsControl;

        ImportControl _importControl = new ImportControl()
            {
                DataContext = new ImportControlViewModel()
            };

        ExportControl _exportControl = new ExportControl()
            {
                DataContext = new ExportControlViewModel()
            };

        /// <summary>
        /// Creates instance of ImportExportViewModel
        /// </summary>
        public ImportExportViewModel()
        {
            // The starting side comes from whether the login service is configured, so a new
            // screen opens on export only when IsExportEnabled is true.
            _isExportButtonPressed = IsExportEnabled;
            ((ImportControlViewModel)_importControl.DataContext).RefreshServiceStatus += RefreshIsExportEnabled;
        }

        /// <summary>
        /// Handler for the import view model's RefreshServiceStatus event; bindings re-read
        /// IsExportEnabled, which checks the service again, together with both button images.
        /// </summary>
        private void RefreshIsExportEnabled()
        {
            NotifyPropertyChanged("IsExportEnabled");
            NotifyPropertyChanged("ImportButtonImage");
            NotifyPropertyChanged("ExportButtonImage");
        }

        /// <summary>
        /// Shows export button as disabled if cloud support is disabled
        /// </summary>
        public bool IsExportEnabled
        {
            get
            {
                // Every read also re-raises both image notifications, so the images refresh
                // whenever the binding checks export availability.
                NotifyPropertyChanged("ImportButtonImage");
                NotifyPropertyChanged("ExportButtonImage");
                return LoginService.CheckServiceConfigured();
            }
        }

        /// <summary>
        /// Sets/Gets data context for the import export windows
        /// </summary>
        public object DetailsControl
        {
            // An explicitly set control always wins; otherwise the flag decides, for example a
            // flag of false on a fresh instance shows the import control.
            get { return _detailsControl ?? (_isExportButtonPressed ? (object) _exportControl : _importControl); }
            set
            {
                _detailsControl = value;
                NotifyPropertyChanged("DetailsControl");
                NotifyPropertyChanged("ImportButtonImage");
                NotifyPropertyChanged("ExportButtonImage");
            }
        }

        /// <summary>
        /// Returns the image path as per import window mode
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ExportButtonImage
        {
            get
            {
                // Both image getters read the same flag, so one button is always drawn selected
                // and the other at rest, and a new BitmapImage is built on every read.
                var path = _isExportButtonPressed
                               ? "/IntelSmallBusinessAdvantage;component/Views/Images/export_bkgd_selected.png"
                               : "/IntelSmallBusinessAdvantage;component/Views/Images/export_bkgd_restState.png";

                var uri = new Uri(path, UriKind.Relative);
                return new System.Windows.Media.Imaging.BitmapImage(uri);
            }
        }

        /// <summary>
        /// Returns the image path as per export window mode
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ImportButtonImage
        {
            get
            {
                var path = _isExportButtonPressed
                               ? "/IntelSmallBusinessAdvantage;component/Views/Images/import_bkgd_restState.png"
                               : "/IntelSmallBusinessAdvantage;component/Views/Images/import_bkgd_selected.png";

                var uri = new Uri(path, UriKind.Relative);
                return new System.Windows.Media.Imaging.BitmapImage(uri);
            }
        }

        /// <summary>
        /// Provides handling for the import button
        /// </summary>
        public ICommand ImportViewCommand
        {
            get
            {
                // A new RelayCommand is created on every read of the property.
                return new RelayCommand(
                    param =>
                        {
                            // The flag is changed before the notifications so the image getters
                            // read the new side; the DetailsControl setter then raises them again.
                            _isExportButtonPressed = false;
                            NotifyPropertyChanged("ImportButtonImage");
                            NotifyPropertyChanged("ExportButtonImage");
                            DetailsControl = _importControl;
                        });
            }
        }

        /// <summary>
        /// Provides handling for the export button
        /// </summary>
        public ICommand ExportViewCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                        {
                            // A false result means the user declined to leave an import in
                            // progress, so the view stays on import.
                            if (!ShowLeavingWindowMessage())
                            {
                                return;
                            }

                            _isExportButtonPressed = true;
                            NotifyPropertyChanged("ImportButtonImage");
                            NotifyPropertyChanged("ExportButtonImage");
                            ((ExportControlViewModel)_exportControl.DataContext).IsExportEnable = LoginService.CheckServiceConfigured();
                            DetailsControl = _exportControl;
                        });
            }
        }

        /// <summary>
        /// ShowLeavingWindowMessage
        /// </summary>
        public bool ShowLeavingWindowMessage()
        {
            // Stays true unless the confirmation callback sets it from the dialog answer, where a
            // null answer counts as no.
            bool result = true;
            var dataContext = _importControl != null ? _importControl.DataContext as ImportControlViewModel : null;
            // The prompt appears only while the import side is selected and its view model is
            // showing the selection page; in every other case the method returns true.
            if (!_isExportButtonPressed && dataContext != null && dataContext.ShowSelectionPage)
            {
                MessageBoxView.WarnConfirm(Resources.ImportExport_MessageWhenExitingImporting, msgResult => { result = msgResult.HasValue && msgResult.Value; }, false);

                if (result)
                {
                    // A confirmed prompt already marks export as selected here, before the
                    // command sets the flag itself.
                    _isExportButtonPressed = true;
                    return true;
                }
            }

            return result;
        }

        /// <summary>
        /// IsImportInProgress
        /// </summary>
        public bool IsImportInProgress
        {
            get { return ((ImportControlViewModel)_importControl.DataContext).ShowSelectionPage; }
        }

        /// <summary>
        /// IsImportDone
        /// </summary>
        public bool IsImportDone
        {
            get { return ((ImportControlViewModel)_importControl.DataContext).ShowResultPage; }
        }

        /// <summary>
        /// IsExportDone
        /// </summary>
        public bool IsExportDone
        {
            get { return ((ExportControlViewModel)_exportControl.DataContext).IsExportStatusVisible; }
        }

        /// <summary>
        /// SetImportExportAsDefault
        /// </summary>
        public void SetImportExportAsDefault()
        {
            var exportDataContext = _exportControl.DataContext as ExportControlViewModel;
            var importContext = _importControl.DataContext as ImportControlViewModel;
            // The export status panel is hidden and a finished import returns to its initial page,
            // so both sides reopen in their starting state.
            if (exportDataContext != null && exportDataContext.IsExportStatusVisible)
            {
                exportDataContext.IsExportStatusVisible = false;
            }

            if (importContext != null && importContext.ShowResultPage)
            {
                importContext.ShowInitialPage = true;
            }
        }

        /// <summary>
        /// Releases the import view model
        /// </summary>
        public void Dispose()
        {
            // Every failure here is swallowed, including a failed cast or an event that was
            // already removed, so Dispose can run more than once.
            try
            {
                ((ImportControlViewModel)_importControl.DataContext).RefreshServiceStatus -= RefreshIsExportEnabled;
                ((ImportControlViewModel) _importControl.DataContext).Dispose();
            }
            catch
            {
                // Suppress any errors if any
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ImportExportViewModel()
        {
            // Runs on the finalizer, so the event is unhooked and the import view model is
            // disposed even if Dispose was never called directly.
            Dispose();
        }
    }
}
