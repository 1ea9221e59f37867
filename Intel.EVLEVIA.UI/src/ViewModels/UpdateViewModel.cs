/*
 * Opens the software update dialog and keeps at most one of it open at a time, tracking it in a
 * static field that the Closed handler clears. LaunchUpdateWindow runs on the application
 * dispatcher, builds the view with a fresh UpdateViewModel as its data context, and shows it
 * modally. A call made while the dialog is already open only brings that window forward. Any
 * exception raised on the way is logged and not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ViewModels
{
    class UpdateViewModel : DialogViewViewModel<UpdateDetailsViewModel>
    {
        private static UpdateView _updateView;

        public UpdateViewModel()
        {
            DetailsViewModel = new UpdateDetailsViewModel();
            Title = Resources.SoftwareUpdate;
        }

        public static void LaunchUpdateWindow()
        {
            try
            {
                // Invoke runs synchronously on the UI thread, and ShowDialog blocks until the
                // dialog closes, so the caller waits for that whole time.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (_updateView == null)
                    {
                        _updateView = new global::Intel.EVLEVIA.UI.Views.UpdateView
                        {
                            // If the main window is minimized, centering on it would misplace the
                            // dialog, so Manual placement is chosen and the Loaded handler sets
                            // the position.
                            DataContext = new UpdateViewModel(),
                            Owner = Application.Current.MainWindow,
                            WindowStartupLocation = (Application.Current.MainWindow.WindowState == WindowState.Minimized) ? WindowStartupLocation.Manual : WindowStartupLocation.CenterOwner
                        };
                        _updateView.Loaded += (e, o) =>
                        {
                            if (_updateView.WindowStartupLocation == WindowStartupLocation.Manual)
                            {
                                // Centers the dialog in the work area: a work-area bottom of 1040
                                // and a height of 400 give Top = 520 - 200 = 320.
                                _updateView.Top = SystemParameters.WorkArea.Bottom / 2 - _updateView.Height / 2;
                                _updateView.Left = SystemParameters.WorkArea.Right / 2 - _updateView.Width / 2;
                            }
                        };
                        // Clearing the field on close lets the next launch create a new window.
                        _updateView.Closed += CloseUpdateWindow;
                        _updateView.ShowDialog();
                    }
                    // Also reached after the dialog closes, when the field is already null, so in
                    // that case the call does nothing.
                    FocusUpdateWindow();
                }));
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, SupportInfo.CheckForSWUpdateFails);
            }
        }
        public static void CloseUpdateWindow(object sender, EventArgs eventArgs)
        {
            _updateView = null;
        }

        public static bool LaunchedWindowIsActive()
        {
            return _updateView != null;
        }

        public static void FocusUpdateWindow()
        {
            if (_updateView != null)
            {
                _updateView.WindowState = WindowState.Normal;
                _updateView.Activate();
                // Setting Topmost on and then off raises the window above the others without
                // leaving it pinned on top.
                _updateView.Topmost = true;
                _updateView.Topmost = false;
                _updateView.Focus();
            }
        }
    }
}
