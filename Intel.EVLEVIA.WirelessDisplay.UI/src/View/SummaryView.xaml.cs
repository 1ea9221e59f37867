/*
 * Code-behind for the summary user control, hidden from designer toolboxes; the constructor only
 * loads its XAML layout.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Intel.EVLEVIA.WirelessDisplay.UI.View
{
  /// <summary>
  ///   Interaction logic for Summary</summary>
  [DesignTimeVisible(false)]
  internal partial class SummaryView : UserControl
  {
    public SummaryView()
    {
      InitializeComponent();
    }
  }
}
