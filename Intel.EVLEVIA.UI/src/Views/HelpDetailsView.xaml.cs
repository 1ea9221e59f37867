/*
 * Help details panel that opens its own hyperlinks. Each link's navigate request goes to a shared
 * helper together with the link's URI, instead of WPF navigating within the view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for HelpDetailsView.xaml.
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class HelpDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpDetailsView"/> class.
        /// </summary>
        public HelpDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the RequestNavigate event of the Hyperlink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Handled is set from the helper's result. If the helper returns false, the routed
            // event stays unhandled and keeps bubbling to any RequestNavigate handlers higher in
            // the tree.
            e.Handled = WindowsUtils.NevigateToUrl(e.Uri);
        }
    }
}
