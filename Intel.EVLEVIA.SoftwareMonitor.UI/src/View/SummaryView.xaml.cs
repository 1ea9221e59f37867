/*
 * Code-behind for the summary view, loading only its XAML markup.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.View
{
    using System.ComponentModel;
    using System.Windows.Controls;

    [DesignTimeVisible(false)]
    internal partial class SummaryView
    {
        public SummaryView()
        {
            this.InitializeComponent();
        }
    }
}
