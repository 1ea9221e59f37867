/*
 * Binds one device category to an allow/block choice, exposed as two complementary boolean
 * properties over the same IsDeviceCategoryBlocked flag, and forwards help requests as an event.
 * Changes are written straight into the wrapped UsbDeviceCategory object; nothing here saves them
 * to the service.
 */
using System;
using System.Windows;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  internal class UsbDeviceAllowedCategoriesViewModel : ViewModelBase {
    /// <summary>
    /// Per-instance lock that serializes the two setters below on the same object.
    /// </summary>
    private object sync = new object();

    public UsbDeviceAllowedCategoriesViewModel(UsbDeviceCategory deviceCategory) {
      DeviceCategory = deviceCategory;
    }

    public event EventHandler<EventArgs<string>> HelpTopic;

    public string Name {
      get {
        return DeviceCategory.Name;
      }
    }

    public string Name2 {
      get {
        // Appends the literal "2" to the display name, e.g. "Storage" becomes "Storage2".
        return DeviceCategory.Name + "2";
      }
    }

    public string Description {
      get {
        return DeviceCategory.Description;
      }
    }

    public bool IsDeviceCategoryAllowed {
      get {
        return !DeviceCategory.IsDeviceCategoryBlocked;
      }
      // Allowed is the negation of blocked, so equal values mean a change is requested. With
      // blocked true, setting true flips blocked to false and notifies both properties. With
      // blocked true, setting false changes nothing and only re-raises IsDeviceCategoryAllowed, so
      // bindings re-read the current value.
      set {
        lock (sync) {
          if (DeviceCategory.IsDeviceCategoryBlocked == value) {
            DeviceCategory.IsDeviceCategoryBlocked = !value;
            NotifyPropertyChanged("IsDeviceCategoryNotAllowed");
            NotifyPropertyChanged("IsDeviceCategoryAllowed");
          } else {
            NotifyPropertyChanged("IsDeviceCategoryAllowed");
          }
        }
      }
    }

    public bool IsDeviceCategoryNotAllowed {
      get {
        return DeviceCategory.IsDeviceCategoryBlocked;
      }
      // Mirror of the allowed setter: a real change flips the flag and notifies both properties; a
      // no-op only re-notifies this property.
      set {
        lock (sync) {
          if (DeviceCategory.IsDeviceCategoryBlocked != value) {
            DeviceCategory.IsDeviceCategoryBlocked = value;
            NotifyPropertyChanged("IsDeviceCategoryNotAllowed");
            NotifyPropertyChanged("IsDeviceCategoryAllowed");
          } else {
            NotifyPropertyChanged("IsDeviceCategoryNotAllowed");
          }
        }
      }
    }

    public System.Windows.Input.ICommand HelpCommand {
      get {
        // A null parameter is ignored; any other object is converted with ToString and raised as
        // the topic through HelpTopic.
        return new RelayCommand(param => {
                                  if (param == null) return;
                                  var parameter = param.ToString();
                                  OnHelpTopic(new EventArgs<string>(parameter));
                                });
      }
    }

    private UsbDeviceCategory DeviceCategory { get; set; }

    protected void OnHelpTopic(EventArgs<string> e) {
      // Invoking an event with no subscribers would throw a NullReferenceException, hence the
      // check.
      if (HelpTopic != null) {
        HelpTopic(this, e);
      }
    }

    public string AutomationId {
      get {
        // The only getter here that tolerates a missing category; the other getters would throw on
        // null.
        if (DeviceCategory == null)
          return null;

        return DeviceCategory.AutomationId;
      }
    }
  }
}
