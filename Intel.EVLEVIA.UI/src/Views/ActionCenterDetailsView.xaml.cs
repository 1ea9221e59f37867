/*
 * Code-behind for the action center details panel, which builds its markup and sets the starting
 * focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    public partial class ActionCenterDetailsView : UserControl
    {
        public ActionCenterDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focus moves to the save button once the panel is loaded, so keyboard input starts on it;
        /// the markup must name an element saveButton.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.saveButton.Focus();
        }

    }
}
