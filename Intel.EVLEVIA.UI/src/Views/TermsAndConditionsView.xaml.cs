/*
 * Top-level terms acceptance window based on the scaling window. Once the window has loaded, it
 * checks the application's run-minimized flag and, if that flag is set, hides itself by minimizing
 * and dropping its taskbar button.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for TermsAndConditionsView.xaml.
    /// </summary>
    internal partial class TermsAndConditionsView : ScalingWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TermsAndConditionsView"/> class.
        /// </summary>
        public TermsAndConditionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle the loading of the window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Start minimized if the switch was passed to EVLEVIA
            if (App.RunMinimized)
            {
                // This runs from the Loaded handler, so it acts on a window that has already been
                // created and shown.
                MinimizeToSysTray();
            }
        }

        /// <summary>
        /// Minimizes EVLEVIA to the system tray.
        /// </summary>
        private void MinimizeToSysTray()
        {
            // Minimizing alone would still leave a taskbar button. Clearing ShowInTaskbar as well
            // keeps the window out of sight until something restores it.
            WindowState = WindowState.Minimized;
            ShowInTaskbar = false;
        }
    }
}
