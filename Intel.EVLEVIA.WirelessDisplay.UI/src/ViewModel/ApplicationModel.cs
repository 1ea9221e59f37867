/*
 * Exported model holding the wireless display applet's localized name and short description, an
 * Inactive starting status and a large icon loaded from an image in this assembly; ToString
 * returns a fixed identifier.
 */
using System.ComponentModel.Composition;
using System.Reflection;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.WirelessDisplay.UI.ViewModel
{
  [Export]
  class ApplicationModel : ApplicationModelBase
  {
    public ApplicationModel()
    {
      ApplicationName = LocalizedMessages.GetMessage(MessagesId.WirelessDisplayAppName);
      ShortDescription = LocalizedMessages.GetMessage(MessagesId.WirelessDisplayAppShortDescription);
      Status = ApplicationStatus.Inactive;
      LargeImage = GetType().Assembly.SetBitmap("/View/Images/app-icon_WiDi_120.png");
    }

    public override string ToString()
    {
      return "WirelessDisplay";
    }
  }
}
