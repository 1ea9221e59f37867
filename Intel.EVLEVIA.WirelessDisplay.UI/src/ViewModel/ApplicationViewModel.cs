/*
 * Applet view model built by the composition container from the exported ApplicationModel; it
 * reuses the model's large image as its icon, takes a fixed Guid, and receives SummaryViewModel by
 * property import.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.ViewModels;

namespace Intel.EVLEVIA.WirelessDisplay.UI.ViewModel
{
  [ApplicationViewModel]
  internal class ApplicationViewModel : ApplicationViewModelBase
  {
    [ImportingConstructor]
    public ApplicationViewModel(ApplicationModel application)
    {
      Application = application;
      AppletIcon = Application.LargeImage;
      Guid = GlobalApplicationInfo.WirelessDisplayGuid;
    }

    [Import]
    public SummaryViewModel SummaryViewModel { get; set; }
  }
}
