/*
 * Turns the USB blocker service's current policy into five display categories for the
 * configuration screens. The UsbDeviceCategories getter calls IUsbBlocker.GetPolicy on every read.
 * It folds the policy's per-class flags into coarser groups, so callers get a fresh snapshot each
 * time rather than a cached one. Each UsbDeviceCategory carries localized text from Resources, an
 * icon from USBIconsExtrator and a fixed automation id. The two device-list properties are plain
 * settable properties that this class neither fills nor reads.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.UsbBlocker.Common;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  using Intel.EVLEVIA.Common.UI;

  using Intel.EVLEVIA.Common.UI.Properties;

  internal class UsbBlockerConfiguration {
    public UsbBlockerConfiguration(IUsbBlocker service) {
      Service = service;
    }

    /// <summary>
    /// Kept so that each read of UsbDeviceCategories can ask the service again; nothing from the
    /// policy is stored on this object.
    /// </summary>
    private IUsbBlocker Service { get; set; }

    /// <summary>
    /// Builds a new list on every access. The list is never null and always has five entries in a
    /// fixed order: audio/video, entertainment, storage, office, other. Reading the property twice
    /// gives two separate lists from two policy queries. Changing IsDeviceCategoryBlocked on a
    /// returned item does not write back to the service.
    /// </summary>
    public IEnumerable<UsbDeviceCategory> UsbDeviceCategories {
      get {
        // The policy is dereferenced without a null check below, so a null result from GetPolicy
        // throws here.
        var usbPolicy = Service.GetPolicy();
        var deviceCategories = new List<UsbDeviceCategory> {
                                                             new UsbDeviceCategory {
                                                                                     // A group counts as blocked when any class in it is
                                                                                     // blocked: with Audio false and Video true, the
                                                                                     // audio/video row shows as blocked. Every group
                                                                                     // below uses the same OR rule, so a row shown as
                                                                                     // allowed means all of its classes are allowed.
                                                                                     IsDeviceCategoryBlocked = usbPolicy.Audio || usbPolicy.Video,
                                                                                     Name = Resources.AudioVideoDevices,
                                                                                     Description =
                                                                                       Resources.UsbBlockerConfiguration_AudioDevicesVideoDevices
                                                                                     ,
                                                                                     Icon = USBIconsExtrator.VideoCameraImage,
                                                                                     AutomationId = "AudioVideoDevices"
                                                                                   },
                                                             new UsbDeviceCategory {
                                                                                     IsDeviceCategoryBlocked =
                                                                                       usbPolicy.Image ||
                                                                                       usbPolicy.PhysicalInterfaceDev,
                                                                                     Name = Resources.Entertainment,
                                                                                     Description =
                                                                                       Resources.UsbBlockerConfiguration_DigitalCameraJoystick,
                                                                                     Icon = USBIconsExtrator.GamingcontrollerImage,
                                                                                     AutomationId = "EntertainmentDevices"
                                                                                   },
                                                             new UsbDeviceCategory {
                                                                                     IsDeviceCategoryBlocked =
                                                                                       usbPolicy.MassStorage ||
                                                                                       usbPolicy.SmartCard,
                                                                                     Name = Resources.StorageDevices,
                                                                                     Description =
                                                                                       Resources
                                                                                       .UsbBlockerConfiguration_MassStorageSmart_Card,
                                                                                     Icon = USBIconsExtrator.StorageDevicesImage,
                                                                                     AutomationId = "StorageDevices"
                                                                                   },
                                                             new UsbDeviceCategory {
                                                                                     IsDeviceCategoryBlocked =
                                                                                       usbPolicy.Printer ||
                                                                                       usbPolicy.Communications ||
                                                                                       usbPolicy.WirelessController ||
                                                                                       usbPolicy.ApplicationSpecific,
                                                                                     Name = Resources.OfficeDevices,
                                                                                     Description = Resources.OfficeDevicesDescription,
                                                                                     Icon = USBIconsExtrator.OfficeDevicesImage,
                                                                                     AutomationId = "OfficeDevices"
                                                                                   },
                                                             new UsbDeviceCategory {
                                                                                     IsDeviceCategoryBlocked =
                                                                                       usbPolicy.Miscellaneous ||
                                                                                       usbPolicy.PersonalHealthcare ||
                                                                                       usbPolicy.ContentSecurity,
                                                                                     Name = Resources.OtherDevices,
                                                                                     Description =
                                                                                       Resources
                                                                                       .UsbBlockerConfiguration_UsbDeviceCategoriesPersonalHealthcar,
                                                                                     Icon = USBIconsExtrator.OtherDevicesImage,
                                                                                     AutomationId = "OtherDevices"
                                                                                   }
                                                           };

        return deviceCategories;
      }
    }

    /// <summary>
    /// Auto-property with no change notification, like ExceptionUsbDevices below; neither is
    /// assigned or read anywhere in this class.
    /// </summary>
    public IEnumerable<UsbDetectedDevicesViewModel> DetectedUsbDevices { get; set; }

    public IEnumerable<UsbDetectedDevicesViewModel> ExceptionUsbDevices { get; set; }

    /// <summary>
    /// Builds a relative pack path into this assembly's component resources and loads a BitmapImage
    /// from it. For example, "Images/x.png" becomes
    /// "/Intel.EVLEVIA.UsbBlocker.UI;component/Images/x.png"; the given path is inserted unchanged.
    /// </summary>
    private static BitmapImage SetImageSource(string resourcePath) {
      var packUriString = string.Format("/Intel.EVLEVIA.UsbBlocker.UI;component/{0}", resourcePath);
      // The string starts with a slash and has no scheme, so it must be created as
      // UriKind.Relative; WPF resolves such pack paths against the application pack base.
      return new BitmapImage(new System.Uri(packUriString, System.UriKind.Relative));
    }
  }
}
