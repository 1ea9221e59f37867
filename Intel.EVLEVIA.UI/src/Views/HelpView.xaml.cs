/*
 * Top-level help window based on the scaling window; the constructor only builds the element tree
 * from its markup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for HelpView.xaml.
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class HelpView : ScalingWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpView"/> class.
        /// </summary>
        public HelpView()
        {
            // This loads the window's markup, which hosts the help content and its links.
            InitializeComponent();
        }
    }
}
