/*
 * Code-behind for a carousel item user control; it only loads its XAML and is hidden from the
 * designer toolbox.
 */
using System.Windows.Controls;
using System.ComponentModel;

namespace Intel.EVLEVIA.PCHealthCenter.UI.View
{
    /// <summary>
    /// Interaction logic for CarouselItemView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class CarouselItemView : UserControl
    {
        public CarouselItemView()
        {
            InitializeComponent();
        }
    }
}
