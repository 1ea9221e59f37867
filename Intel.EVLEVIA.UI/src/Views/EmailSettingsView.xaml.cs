/*
 * Mail settings panel. When the address box loses focus, it asks the application settings details
 * view model to recompute whether the SMTP group is visible, so its DataContext must be that view
 * model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for EmailSettingsView.xaml.
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class EmailSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailSettingsView"/> class.
        /// </summary>
        public EmailSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the LostFocus event of the EmailAdrress control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void EmailAdrress_LostFocus(object sender, RoutedEventArgs e)
        {
            // The explicit cast throws if DataContext is some other type; only a null context,
            // such as before binding supplies one, is skipped.
            var viewModel = (ApplicationSettingsDetailsViewModel) this.DataContext;
            if (viewModel != null)
            {
            viewModel.SetSmptGroupVisible();
        }
    }
}
}
