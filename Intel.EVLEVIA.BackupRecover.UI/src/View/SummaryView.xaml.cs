/*
 * Code-behind for the summary view; its constructor only loads the layout defined in XAML.
 */
using System.ComponentModel;

namespace Intel.EVLEVIA.BackupRecover.UI.View
{
    /// <summary>
    /// Interaction logic for SummaryView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class SummaryView
    {    
        public SummaryView()
        {
            InitializeComponent();
        }
    }
}
