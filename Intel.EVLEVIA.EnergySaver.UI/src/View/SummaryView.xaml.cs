/*
 * Code-behind for the summary tab control, which only loads its XAML layout.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.EnergySaver.UI.View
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
