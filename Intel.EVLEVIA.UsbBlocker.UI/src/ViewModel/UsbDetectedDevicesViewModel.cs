/*
 * Presents one detected USB device for a list: a display name with a fallback, a prefixed instance
 * id, and a category label derived from the device class. The labels use groups that mirror the
 * five configuration categories. Removal from the whitelist is delegated: the owner assigns
 * RemoveFromWhiteListAction, and the command hands it the device of the row passed as the command
 * parameter. The small font size is cached in a static field and shared by every instance.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.UsbBlocker.Common;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  using Intel.EVLEVIA.Common.UI.Properties;

  internal class UsbDetectedDevicesViewModel : ViewModelBase {
    private bool _availableForWhiteList;

    private bool _isChecked;

    private string _name;

    /// <summary>
    /// The device is dereferenced without a check, so a null device throws. Name is set through its
    /// setter, so a missing name gets the fallback already at construction.
    /// </summary>
    public UsbDetectedDevicesViewModel(UsbDevice device) {
      Device = device;
      Name = device.DeviceName;
      // The resource label is concatenated directly in front of the instance id, so any separator
      // has to be part of the label text.
      DeviceId = Resources.UsbDetectedDevicesViewModel_DeviceID + device.DeviceInstanceId;
      Description = MapDeviceToType(device.DeterminedId);
    }

    public string Name {
      get {
        return _name;
      }
      set {
        // Null or empty names become the localized unknown-device text; whitespace-only names are
        // kept as they are.
        _name = string.IsNullOrEmpty(value) ? Resources.UnknownDevice : value;
      }
    }

    public string Description { get; set; }

    public string DeviceId { get; set; }

    public BitmapImage Icon { get; set; }

    public bool IsAvailableForWhiteList {
      get {
        return _availableForWhiteList;
      }
      set {
        _availableForWhiteList = value;
        NotifyPropertyChanged("IsAvailableForWhiteList");
      }
    }

    public bool IsChecked {
      get {
        return _isChecked;
      }
      set {
        _isChecked = value;
        NotifyPropertyChanged("IsChecked");
      }
    }

    public Action<UsbDevice> RemoveFromWhiteListAction { get; set; }

    public ICommand RemoveFromWhiteListCommand {
      get {
        // A new command object is created on every read. The parameter is cast with as, so a
        // parameter of any other type reaches RemoveFromWhiteList as null and nothing happens.
        return new RelayCommand(param => RemoveFromWhiteList(param as UsbDetectedDevicesViewModel));
      }
    }

    internal UsbDevice Device { get; private set; }

    /// <summary>
    /// Uses this row's callback but the device of the parameter row, which need not be the row that
    /// owns the command.
    /// </summary>
    private void RemoveFromWhiteList(UsbDetectedDevicesViewModel param) {
      if (param == null || RemoveFromWhiteListAction == null) {
        return;
      }

      var device = param.Device;
      RemoveFromWhiteListAction(device);
    }

    /// <summary>
    /// Groups device classes the same way UsbBlockerConfiguration groups policy flags. CDC data
    /// devices join communications devices in the office group. Any class not listed here gets the
    /// unknown-device label.
    /// </summary>
    private static string MapDeviceToType(UsbDevice.DeviceClassId type) {
      switch (type) {
        case UsbDevice.DeviceClassId.USBAudioDevice:
        case UsbDevice.DeviceClassId.USBVideoDevice:
            return Resources.UsbDetectedDevicesViewModel_AudioVideoDevice;

        case UsbDevice.DeviceClassId.USBJoystick:
        case UsbDevice.DeviceClassId.USBImageDevice:
            return Resources.Entertainment;

        case UsbDevice.DeviceClassId.USBStorageDevice:
        case UsbDevice.DeviceClassId.USBSmartCardDevice:
            return Resources.StorageDevice;

        case UsbDevice.DeviceClassId.USBCommnDevice:
        case UsbDevice.DeviceClassId.USBCdcDataDevice:
        case UsbDevice.DeviceClassId.USBPrinterDevice:
        case UsbDevice.DeviceClassId.USBWirelessControllerDevice:
        case UsbDevice.DeviceClassId.USBApplicationSpecificDevice:
            return Resources.OfficeDevice;

        case UsbDevice.DeviceClassId.USBMiscellaneousDevice:
        case UsbDevice.DeviceClassId.USBHealthCareDevice:
        case UsbDevice.DeviceClassId.USBContentSecurityDevice:
            return Resources.OtherDevice;

        default:
          return Resources.UnknownDevice;
      }
    }

    public int SmallFontSize {
      get {
        if (_smallFontSize.HasValue) {
          return _smallFontSize.Value;
        }
        // Computed once per process. A current culture whose parent name starts with "zh" gets 12,
        // and any other culture gets 10. For example, a parent of "zh-Hans" gives 12, while the
        // invariant parent of a neutral culture such as "en" gives 10.
        _smallFontSize = CultureInfo.CurrentCulture.Parent.Name.StartsWith("zh", StringComparison.InvariantCultureIgnoreCase) ? 12 : 10;
        return _smallFontSize.Value;
      }
      // The backing field is static, so assigning on any instance changes the size that every
      // instance returns.
      set {
        _smallFontSize = value;
      }
    }
    private static int? _smallFontSize;
  }
}
