/*
 * Code-behind for the USB blocker's carousel item control, which only loads its XAML.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.UsbBlocker.UI.View
{
    [DesignTimeVisible(false)]
    internal partial class CarouselItemView : UserControl
    {
        public CarouselItemView()
        {
            InitializeComponent();
        }
    }
}
