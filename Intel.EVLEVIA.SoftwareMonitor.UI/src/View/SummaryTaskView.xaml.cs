/*
 * Code-behind for the summary task view; it only loads the XAML markup.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.View
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    [DesignTimeVisible(false)]
    internal partial class SummaryTaskView
    {
        public SummaryTaskView()
        {
            this.InitializeComponent();
        }
    }
}
