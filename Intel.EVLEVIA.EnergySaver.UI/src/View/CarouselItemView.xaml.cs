/*
 * Code-behind for a carousel item control that only loads its XAML, and the DesignTimeVisible
 * attribute hides it from designer toolboxes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intel.EVLEVIA.EnergySaver.UI.View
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
