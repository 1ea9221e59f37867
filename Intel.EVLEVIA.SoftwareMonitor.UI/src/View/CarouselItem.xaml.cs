/*
 * Code-behind for the carousel item view; it only loads its XAML markup and is hidden from the
 * designer toolbox.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.View
{
    using System.ComponentModel;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel;

    [DesignTimeVisible(false)]
    internal partial class CarouselItemView
    {
        public CarouselItemView()
        {
            this.InitializeComponent();
        }
    }
}
