/*
 * Code-behind for the settings import panel; it only builds its markup and sets the starting
 * focus.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for ImportControl.xaml
    /// </summary>
    public partial class ImportControl : UserControl
    {
        public ImportControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focus moves to the file selection button once the panel is loaded, since picking a file
        /// comes first in an import.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.selectFileButton.Focus();
        }
    }
}
