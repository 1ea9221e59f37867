/*
 * Code-behind for the Energy Saver task control, which only loads its XAML layout.
 */
using System.Windows.Controls;
using System.ComponentModel;

namespace Intel.EVLEVIA.EnergySaver.UI.View
{
    [DesignTimeVisible(false)]
    internal partial class EnergySaverTaskView : UserControl
    {
        public EnergySaverTaskView()
        {
            InitializeComponent();
        }
    }
}
