/*
 * Code-behind for the setup details view; it only loads its XAML markup.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.View
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    [DesignTimeVisible(false)]
    internal partial class SetupDetailsView
    {
        public SetupDetailsView()
        {
            this.InitializeComponent();
        }
    }
}
