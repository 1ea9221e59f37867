/*
 * Code-behind for the main software-monitor view; it only loads its XAML markup and adds no
 * behavior.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.View
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using Intel.EVLEVIA.Common.UI.ViewModels;

    [DesignTimeVisible(false)]
    internal partial class SoftwareMonitorView
    {
        public SoftwareMonitorView()
        {
            this.InitializeComponent();
        }
    }
}
