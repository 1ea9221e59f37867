/*
 * Plain mutable record for one device category: display texts, icon, automation id and a blocked
 * flag.
 */
using System.Windows.Media.Imaging;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  internal class UsbDeviceCategory {
    public string Name { get; set; }

    public string Description { get; set; }

    public BitmapImage Icon { get; set; }

    public bool IsDeviceCategoryBlocked { get; set; }

    public string AutomationId { get; set; }
  }
}
