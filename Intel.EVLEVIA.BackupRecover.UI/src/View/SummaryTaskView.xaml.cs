/*
 * Code-behind for the summary task view; its constructor only loads the layout defined in XAML.
 */
using System.ComponentModel;

namespace Intel.EVLEVIA.BackupRecover.UI.View
{
    /// <summary>
    /// Interaction logic for SummaryTaskView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class SummaryTaskView
    {   
        public SummaryTaskView()
        {
            InitializeComponent();
        }
    }
}
