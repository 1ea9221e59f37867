/*
 * Code-behind for a partner application's carousel item, which only loads its XAML.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.ThirdPartyApp.UI.View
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
