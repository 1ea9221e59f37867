/*
 * Code-behind for the USB blocker's summary tab control, which only loads its XAML.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.UsbBlocker.UI.View
{
    [DesignTimeVisible(false)]
    internal partial class SummaryView : UserControl
    {
        public SummaryView()
        {
            InitializeComponent();
        }
    }
}
