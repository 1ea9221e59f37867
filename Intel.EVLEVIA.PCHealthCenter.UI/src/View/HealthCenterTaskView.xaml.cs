/*
 * Code-behind for the task row user control; it only loads its XAML and is kept out of the
 * designer toolbox.
 */
using System.Windows.Controls;
using System.ComponentModel;

namespace Intel.EVLEVIA.PCHealthCenter.UI.View
{
    /// <summary>
    /// Interaction logic for HealthCenterTaskView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class HealthCenterTaskView : UserControl
    {
        public HealthCenterTaskView()
        {
            InitializeComponent();
        }
    }
}
