/*
 * MEF exports this view model and injects the USB blocker service through its constructor; the
 * view model turns the configured device categories into a list of display rows.
 */
namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  using System.Collections.ObjectModel;
  using System.ComponentModel.Composition;
  using System.Linq;

  using Intel.EVLEVIA.UsbBlocker.Common;

  [Export]
  internal class UsbBlockerTasksViewModel {
    private ObservableCollection<UsbBlockerTaskViewModel> _tasks;

    [ImportingConstructor]
    public UsbBlockerTasksViewModel(IUsbBlocker service) {
      Service = service;
    }

    /// <summary>
    /// Built once on the first read and then cached; later policy changes are not reflected,
    /// because _tasks is never cleared. Each read of UsbDeviceCategories queries the policy again,
    /// so the null check and the loop make separate queries.
    /// </summary>
    public ObservableCollection<UsbBlockerTaskViewModel> Tasks {
      get {
        if (_tasks != null)
          return _tasks;

        var configuration = new UsbBlockerConfiguration(Service);
        if (configuration.UsbDeviceCategories != null) {
          _tasks = new ObservableCollection<UsbBlockerTaskViewModel>();
          foreach (var task in
            from deviceCategory in configuration.UsbDeviceCategories
            select new UsbBlockerTaskViewModel(deviceCategory)) {
            _tasks.Add(task);
          }
        }

        return _tasks;
      }
    }

    private IUsbBlocker Service { get; set; }
  }
}
