/*
 * Code-behind for the status view; hyperlinks in its XAML open their Uri through
 * WindowsUtils.NevigateToUrl.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Navigation;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.WirelessDisplay.UI.View
{
  [DesignTimeVisible(false)]
  internal partial class WirelessStatusView : UserControl
  {
    public WirelessStatusView()
    {
      InitializeComponent();
    }

    private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      // The navigation event is marked handled only when that call returns true.
      e.Handled = WindowsUtils.NevigateToUrl(e.Uri);
    }
  }
}
