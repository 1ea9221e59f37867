/*
 * Adapts one UsbDeviceCategory into a read-only display row. The row shows the category's icon,
 * its name, a localized Yes or No for whether it is allowed, and a matching green or red brush.
 * Every getter reads the wrapped category live and raises no change notification.
 */
namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  using System.Windows.Media;

  using Intel.EVLEVIA.Common.UI;

  using Intel.EVLEVIA.Common.UI.Properties;

  internal class UsbBlockerTaskViewModel : ViewModelBase {
    public UsbBlockerTaskViewModel(UsbDeviceCategory deviceCategory) {
      DeviceCategory = deviceCategory;
    }

    public ImageSource DeviceCategoryImage {
      get {
        return DeviceCategory.Icon;
      }
    }

    public string UsbDeviceCategory {
      get {
        return DeviceCategory.Name;
      }
    }

    public string Allowed {
      get {
        return !DeviceCategory.IsDeviceCategoryBlocked ? Resources.YES : Resources.NO;
      }
    }

    public SolidColorBrush AllowedColor {
      get {
        // A new brush is created on each read; allowed maps to green and blocked to red.
        return !DeviceCategory.IsDeviceCategoryBlocked ? new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Red);
      }
    }

    public UsbDeviceCategory DeviceCategory { get; set; }

    public string AutomationId {
      get {
        return DeviceCategory.AutomationId;
      }
    }
  }
}
