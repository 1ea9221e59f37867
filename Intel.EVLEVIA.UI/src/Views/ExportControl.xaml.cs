/*
 * Code-behind for the settings export panel; it only builds its markup and sets the starting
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
    /// Interaction logic for ExportControl.xaml
    /// </summary>
    public partial class ExportControl : UserControl
    {
        public ExportControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focus moves to the export button once the panel is loaded, so keyboard users can start
        /// an export straight away.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.exportButton.Focus();
        }
    }
}
