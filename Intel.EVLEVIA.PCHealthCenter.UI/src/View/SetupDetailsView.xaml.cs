/*
 * Code-behind for the setup details user control; it only loads its XAML and stays out of the
 * designer toolbox.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.PCHealthCenter.UI.View
{
    /// <summary>
    /// Interaction logic for SetupDetailsView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class SetupDetailsView : UserControl
    {
        public SetupDetailsView()
        {
            InitializeComponent();
        }
    }
}
