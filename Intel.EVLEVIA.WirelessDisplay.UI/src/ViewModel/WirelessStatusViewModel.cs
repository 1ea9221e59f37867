/*
 * Empty exported view model, imported as SummaryViewModel's TasksViewModel.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.WirelessDisplay.UI.ViewModel
{
  [Export]
  internal class WirelessStatusViewModel : ViewModelBase
  {
    public WirelessStatusViewModel()
    {
    }
  }
}
