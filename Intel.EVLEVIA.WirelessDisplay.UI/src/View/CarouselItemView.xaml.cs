using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.WirelessDisplay.UI.View
{
  /// <summary>
  /// Interaction logic for CarouselItemView.xaml
  /// </summary>
  [DesignTimeVisible(false)]
  internal partial class CarouselItemView : UserControl
  {
    /// <summary>
    /// Initial the Component
    /// </summary>
    public CarouselItemView()
    {
      InitializeComponent();
    }
  }
}
