/*
 * Backs the settings screen by holding three collections loaded from the IUsbBlocker service: the
 * exception list, the connected devices and the allowed categories. Connected devices that already
 * have an exception entry are not flagged as available, and a filter on the default collection
 * view hides them, so the device list shows only candidates. Approving, removing or restoring
 * exceptions changes these collections, then raises IsWhiteListEmpty and refreshes the view. A WMI
 * device-change watcher started during Load reloads the connected devices on the UI thread, and
 * Dispose or the finalizer tears it down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.UsbBlocker.Common;

using Intel.EVLEVIA.UsbBlocker.UI.Properties;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;
using System.Collections.ObjectModel;
using System.Management;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    internal class SetupDetailsViewModel : ViewModelBase, IDisposable
    {
        #region attributes
        /// <summary>
        /// Backing field for TabsSelectedIndex, whose setter maps it to a tab name.
        /// </summary>
        private int _tabsSelectedIndex;
        /// <summary>
        /// Created by StartDeviceChangesMonitor and set back to null by UnsubscribeToDeviceEvent.
        /// </summary>
        private ManagementEventWatcher _deviceChangedManagementEventWatcher;
        #endregion

        /// <summary>
        /// Everything is loaded and the watcher is started during construction, so the service must
        /// already be usable when it is passed in.
        /// </summary>
        public SetupDetailsViewModel(IUsbBlocker service)
        {
            Service = service;
            Load();
        }

        #region properties

        /// <summary>
        /// This is a plain auto-property, so RefreshConnectedDevices raises the change notification
        /// for it by hand.
        /// </summary>
        public string SearchMessage
        {
            get;
            set;
        }

        public Action<string> SelectedTabChanged { get; set; }

        public event EventHandler<Intel.EVLEVIA.Common.EventArgs<string>> HelpTopic;

        public ObservableCollection<UsbDetectedDevicesViewModel> WhiteList { get; set; }

        public ObservableCollection<UsbDetectedDevicesViewModel> ConnectedDevices { get; set; }

        public ListCollectionView ConnectedDevicesCollectionView { get; set; }

        /// <summary>
        /// DeviceChecked becomes true only if some device is both checked and still available, so a
        /// checked device that is already an exception does not count.
        /// </summary>
        private void IsCheckedDeviceExist()
        {
            bool isDeviceChecked = false;
            foreach (UsbDetectedDevicesViewModel p in ConnectedDevices)
            {
                if (p.IsChecked && p.IsAvailableForWhiteList)
                {
                    isDeviceChecked = true;
                }
            }
            DeviceChecked = isDeviceChecked;
        }

        public ObservableCollection<UsbDeviceAllowedCategoriesViewModel> DevicesAllowedCategories { get; set; }

        public ICommand AllowDevicesCommand
        {
            get
            {
                // A new command is built on every read, and no can-execute condition is given.
                return new RelayCommand(param => AppendWhiteLists());
            }
        }
      
        private bool _deviceChecked;
        public bool DeviceChecked
        {
            get { return _deviceChecked; }
            set { _deviceChecked = value; NotifyPropertyChanged("DeviceChecked"); }
        }

        /// <summary>
        /// This value is computed, so every method that changes WhiteList raises the notification
        /// for it explicitly.
        /// </summary>
        public bool IsWhiteListEmpty
        {
            get
            {
                return WhiteList == null || WhiteList.Count == 0;
            }
        }

        public int TabsSelectedIndex
        {
            get { return _tabsSelectedIndex; }
            // Index 0 maps to DEVICES and 1 to EXCEPTIONS, while any other value, such as 2 or -1,
            // maps to SETUP; the name is only computed when a callback is attached.
            set
            {
                _tabsSelectedIndex = value;
                if (SelectedTabChanged != null)
                {
                    string selectedTab = string.Empty;
                    switch (_tabsSelectedIndex)
                    {
                        case 0:
                            selectedTab = Resources.DEVICES;
                            break;
                        case 1:
                            selectedTab = Resources.EXCEPTIONS;
                            break;
                        default:
                            selectedTab = Resources.SETUP;
                            break;
                    }
                    SelectedTabChanged(selectedTab);
                }
            }
        }
        #endregion

        #region property objects

        private IUsbBlocker Service { get; set; }

        #endregion

        #region Event Handlers

        protected void OnHelpTopic(Intel.EVLEVIA.Common.EventArgs<string> e)
        {
            // The delegate is copied to a local first, so it cannot become null between the check
            // and the call.
            var handler = HelpTopic;
            if (handler != null) handler(this, e);
        }

        #endregion

        #region helper methods

        /// <summary>
        /// The exception list must load before the connected devices, because LoadConnectedDevices
        /// matches against WhiteList and subscribes to its CollectionChanged, which would fail on a
        /// null list.
        /// </summary>
        internal void Load()
        {
            LoadWhiteList();
            LoadConnectedDevices();
            LoadAllowedCategories();
            StartDeviceChangesMonitor();
            NotifyPropertyChanged("IsWhiteListEmpty");
        }

        private void StartDeviceChangesMonitor()
        {
            // The query matches Win32_DeviceChangeEvent, which fires for any device change, not
            // only storage, so every such event triggers a full reload.
            _deviceChangedManagementEventWatcher = new ManagementEventWatcher("Select * from win32_DeviceChangeEvent");
            _deviceChangedManagementEventWatcher.EventArrived += OnDeviceChangedEvent;
            _deviceChangedManagementEventWatcher.Start();
        }

        private void OnDeviceChangedEvent(object sender, EventArrivedEventArgs args)
        {
            // WMI raises EventArrived on a background thread, so the reload is run synchronously
            // on the dispatcher because the collections are bound to the UI.
            Application.Current.Dispatcher.Invoke(new Action(RefreshConnectedDevices));
        }

        private void UnsubscribeToDeviceEvent()
        {
            // Because the field is null after the first call, later calls do nothing.
            if (_deviceChangedManagementEventWatcher != null)
            {
                _deviceChangedManagementEventWatcher.EventArrived -= OnDeviceChangedEvent;
                _deviceChangedManagementEventWatcher.Stop();
                _deviceChangedManagementEventWatcher.Dispose();
                _deviceChangedManagementEventWatcher = null;
            }
        }
        /// <summary>
        /// Empties the exception list and reloads the connected devices, which with no exceptions
        /// all become available, then moves every one of them into the list. Only the in-memory
        /// collections change here.
        /// </summary>
        internal void RestoreWhiteList()
        {
            if (WhiteList == null)
            {
                WhiteList = new ObservableCollection<UsbDetectedDevicesViewModel>();
            }
            else
            {
                WhiteList.Clear();
            }

            LoadConnectedDevices();

            AddConnectedDevicesToWhiteList();

            NotifyPropertyChanged("IsWhiteListEmpty");

            ConnectedDevicesCollectionView.Refresh();
        }
        /// <summary>
        /// Before clearing, HelpTopic is detached from the old items so that discarded view models
        /// stop forwarding. Each new category's help requests are routed through ExecuteHelpTopic
        /// to this class's HelpTopic.
        /// </summary>
        private void LoadAllowedCategories()
        {
            UsbBlockerConfiguration config = new UsbBlockerConfiguration(Service);

            if (DevicesAllowedCategories == null)
            {
                DevicesAllowedCategories = new ObservableCollection<UsbDeviceAllowedCategoriesViewModel>();
            }
            else
            {
                foreach (UsbDeviceAllowedCategoriesViewModel da in DevicesAllowedCategories)
                {
                    da.HelpTopic -= ExecuteHelpTopic;
                }

                DevicesAllowedCategories.Clear();
            }

            foreach (UsbDeviceCategory udc in config.UsbDeviceCategories)
            {
                var allowedCategory = new UsbDeviceAllowedCategoriesViewModel(udc);
                allowedCategory.HelpTopic += ExecuteHelpTopic;

                DevicesAllowedCategories.Add(allowedCategory);
            }
        }

        /// <summary>
        /// Each entry gets RemoveFromWhiteListAction so that its own remove request calls back into
        /// RemoveFromWhiteList. If the service returns null, the list is left empty.
        /// </summary>
        private void LoadWhiteList()
        {
            if (WhiteList == null)
            {
                WhiteList = new ObservableCollection<UsbDetectedDevicesViewModel>();
            }
            else
            {
                WhiteList.Clear();
            }

            IEnumerable<UsbDevice> devices = Service.GetWhiteList();

            if (devices != null)
            {
                foreach (UsbDevice device in devices)
                {
                    var usbDetectedDevicesViewModel = new UsbDetectedDevicesViewModel(device)
                                                          {
                                                              RemoveFromWhiteListAction = RemoveFromWhiteList
                                                          };

                    WhiteList.Add(usbDetectedDevicesViewModel);
                }
            }
        }

        /// <summary>
        /// Filter for ConnectedDevicesCollectionView: objects that are not device view models are
        /// hidden, and device view models are shown only while IsAvailableForWhiteList is true.
        /// </summary>
        private bool filterConnectedDevices(object o)
        {
            UsbDetectedDevicesViewModel u = o as UsbDetectedDevicesViewModel;
            bool ret = false;
            if (u!=null)
            {
                ret = u.IsAvailableForWhiteList;
            }
            return ret;
        }
        private void RefreshConnectedDevices()
        {
            SearchMessage = Resources.DeviceExceptionsView_DeviceSearch;
            NotifyPropertyChanged("SearchMessage");

            LoadConnectedDevices();
            // The count is taken from the filtered view, so with three connected devices that are
            // all exceptions, the count is 0 and the not-found message is shown.
            SearchMessage = (ConnectedDevicesCollectionView.Count == 0) ? Resources.DeviceExceptionsView_DeviceNoFound : Resources.DeviceExceptionsView_DeviceSearchCompleted;
            NotifyPropertyChanged("SearchMessage");
        }
        private void LoadConnectedDevices()
        {
            // The collection and its filtered view are created once; later calls clear and refill
            // the same instance so that bindings and the filter stay attached.
            if (ConnectedDevices == null)
            {
                ConnectedDevices = new ObservableCollection<UsbDetectedDevicesViewModel>();
                ConnectedDevicesCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(ConnectedDevices);
                ConnectedDevicesCollectionView.Filter = filterConnectedDevices;
            }
            else
            {
                ConnectedDevices.Clear();
            }

            ConnectedDevices.CollectionChanged -= OnCollectionChanged;
            ConnectedDevices.CollectionChanged += OnCollectionChanged;
            WhiteList.CollectionChanged -= WhiteList_CollectionChanged;
            WhiteList.CollectionChanged += WhiteList_CollectionChanged;

            IEnumerable<UsbDevice> devices = Service.GetConnectedDevices();
            // The list is rebuilt from new view models, so the flag is reset until an item's
            // property change recomputes it.
            DeviceChecked = false;
            if (devices != null)
            {
                foreach (UsbDevice device in devices)
                {
                    if (device != null)
                    {
                        var usbDetectedDevicesViewModel = new UsbDetectedDevicesViewModel(device);
                        usbDetectedDevicesViewModel.RemoveFromWhiteListAction = RemoveFromWhiteList;

                        // An exception entry's DeviceId is the resource prefix followed by the
                        // instance id, so the prefix is added before comparing;
                        // RemoveFromWhiteList instead compares DeviceInstanceId directly.
                        var wd =
                            WhiteList.FirstOrDefault(
                                d => d.DeviceId == Resources.UsbDetectedDevicesViewModel_DeviceID + device.DeviceInstanceId);
                        if (wd == null)
                        {
                            // Only devices without an exception entry are flagged as available.
                            usbDetectedDevicesViewModel.IsAvailableForWhiteList = true;
                        }
                        else
                        {
                            // A matching exception entry takes the connected device's current
                            // name.
                            wd.Name = device.DeviceName;
                        }
                        ConnectedDevices.Add(usbDetectedDevicesViewModel);
                    }
                }
            }
        }

        private void WhiteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("IsWhiteListEmpty");
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled, and it hooks each new item so that any property change on it
            // recomputes DeviceChecked.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (UsbDetectedDevicesViewModel item in e.NewItems)
                {
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }



        private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsCheckedDeviceExist();
        }

        /// <summary>
        /// Removes the matching exception, then reloads the connected devices so the device, which
        /// no longer has an entry, is flagged as available again.
        /// </summary>
        private void RemoveFromWhiteList(UsbDevice device)
        {
            UsbDetectedDevicesViewModel detectedDevice =
                    WhiteList.FirstOrDefault(d => d.Device.DeviceInstanceId == device.DeviceInstanceId);

            if (detectedDevice != null)
            {
                WhiteList.Remove(detectedDevice);
            }

            //Reload devices
            LoadConnectedDevices();


            UsbDetectedDevicesViewModel availableForeWhiteListDevice =
                ConnectedDevices.FirstOrDefault(d => d.Device.DeviceInstanceId == device.DeviceInstanceId);

            if (availableForeWhiteListDevice != null)
            {
                // The device is unchecked, which also keeps DeviceChecked from counting it
                // immediately.
                availableForeWhiteListDevice.IsChecked = false;
                availableForeWhiteListDevice.IsAvailableForWhiteList = true;
            }

            NotifyPropertyChanged("IsWhiteListEmpty");

            // The view does not re-run its filter when IsAvailableForWhiteList changes, so it is
            // refreshed to show the device again.
            ConnectedDevicesCollectionView.Refresh();
        }

        private void AppendWhiteLists()
        {
            // The checked, available devices are copied to a list before WhiteList is changed;
            // each one gets a new view model in the exception list instead of the connected one
            // being moved.
            List<UsbDevice> devices = (from device in ConnectedDevices
                                       where device.IsChecked && device.IsAvailableForWhiteList select device.Device).ToList();


            foreach (var d in devices)
            {
                var vm = new UsbDetectedDevicesViewModel(d);
                vm.RemoveFromWhiteListAction = RemoveFromWhiteList;
                WhiteList.Add(vm);
            }

            // Every checked device is marked unavailable, including any that already were. For
            // example, with A checked and B unchecked, A is added and then hidden while B stays
            // listed.
            foreach (UsbDetectedDevicesViewModel p in ConnectedDevices)
            {
                if (p.IsChecked)
                {
                    p.IsAvailableForWhiteList = false;
                }
            }

            this.NotifyPropertyChanged("IsWhiteListEmpty");

            ConnectedDevicesCollectionView.Refresh();
        }

        /// <summary>
        /// Copies every connected device into the exception list whatever its availability. The
        /// copies are marked checked and unavailable, and all connected devices are then marked
        /// unavailable.
        /// </summary>
        private void AddConnectedDevicesToWhiteList()
        {
            List<UsbDevice> devices = (from device in ConnectedDevices select device.Device).ToList();
            foreach (var usbDevice in devices)
            {
                var detectedDevice = new UsbDetectedDevicesViewModel(usbDevice);
                detectedDevice.IsChecked = true;
                detectedDevice.IsAvailableForWhiteList = false;
                detectedDevice.RemoveFromWhiteListAction = RemoveFromWhiteList;
                WhiteList.Add(detectedDevice);
            }

            foreach (UsbDetectedDevicesViewModel d in ConnectedDevices)
            {
                d.IsAvailableForWhiteList = false;
            }
        }

        /// <summary>
        /// Passes a category's help request on through this class's HelpTopic, with this object as
        /// the sender.
        /// </summary>
        private void ExecuteHelpTopic(object sender, Intel.EVLEVIA.Common.EventArgs<string> e)
        {
            OnHelpTopic(e);
        }

        #endregion

        #region Dispose Pattern Members

        /// <summary>
        /// Stops the watcher and detaches the category help handlers if Dispose was not called.
        /// </summary>
        ~SetupDetailsViewModel()
        {
            UnsubscribeToDeviceEvent();

            if (DevicesAllowedCategories != null)
            {
                foreach (UsbDeviceAllowedCategoriesViewModel d in DevicesAllowedCategories)
                {
                    d.HelpTopic -= ExecuteHelpTopic;
                }
            }

            Service = null;
        }

        #endregion

        /// <summary>
        /// The watcher is disposed and the finalizer is suppressed, so the category unhooking in
        /// the finalizer does not run after this call.
        /// </summary>
        public void Dispose()
        {
            if (_deviceChangedManagementEventWatcher != null)
            {
                _deviceChangedManagementEventWatcher.Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }
}
