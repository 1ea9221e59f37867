/*
 * Code-behind for the update dialog window; it only loads its markup, while the launch methods set
 * its DataContext and placement.
 */
using System.ComponentModel;
using System.Windows;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for CheckUpdatesView.xaml
    /// </summary>
    ///
    [DesignTimeVisible(false)]
    public partial class CheckUpdatesView : ScalingWindow
    {
        public CheckUpdatesView()
        {
            InitializeComponent();
        }
    }
}
