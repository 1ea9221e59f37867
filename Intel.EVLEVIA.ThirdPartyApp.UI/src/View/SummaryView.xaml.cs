/*
 * Code-behind for a partner application's summary, which only loads its XAML.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.ThirdPartyApp.UI.View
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
