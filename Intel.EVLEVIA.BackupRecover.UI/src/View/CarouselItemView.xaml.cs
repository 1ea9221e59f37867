/*
 * Code-behind for the carousel item view; its constructor only loads the layout defined in XAML.
 */
using System.ComponentModel;

namespace Intel.EVLEVIA.BackupRecover.UI.View
{
    /// <summary>
    /// Interaction logic for CarouselItemView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class CarouselItemView
    {      
        public CarouselItemView()
        {
            InitializeComponent();
        }
    }
}
