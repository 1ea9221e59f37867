/*
 * Blocks USB mass-storage, audio, video and other device classes on this machine according to a
 * UsbPolicy, and keeps an always-allowed list and a session-only allow-once list. Policy changes
 * go through SetPolicy, which starts or stops a WMI device-change watcher and then runs a full
 * device scan on a worker thread. Each WMI change event is compared with the previous snapshot of
 * device IDs and statuses, and every new or re-enabled device is handed to DeviceArrivalThread.
 * That method blocks or enables the device, one device at a time under the _sync lock. Blocking
 * works at two levels: each device is disabled through the pinvoke layer, and each class driver's
 * service Start value and setup (.inf/.pnf) files are switched off whenever the policy blocks that
 * class. The static unprovisioning path undoes all of this without an instance, and the
 * export/import members accept only a UsbPolicy and refuse one that would newly block a device
 * that is plugged in.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Management;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;
using EvleviaLogger = Intel.EVLEVIA.Utils.EvleviaLogger;

namespace Intel.EVLEVIA.UsbBlocker.Service
{
    [Export(typeof (IApplication))]
    [Export(typeof (IExporterImporter))]
    [Export(typeof (IUnconfigure))]
	[Export(typeof(IUsbBlocker))]
	internal class UsbProcessing : IUsbBlocker, IApplication, IApplicationBase, IUnconfigure, IDisposable, IExporterImporter
    {
        public enum BlockAction
        {
            AddDevice = 0,
            DeleteDevice = 1,
        };
        /// <summary>
        /// These values are written unchanged as the DWORD "Start" value of a driver service key;
        /// in Windows service configuration, 3 means start on demand and 4 means disabled.
        /// </summary>
        public enum DeviceRegistryState
        {
            Start = 3,
            Stop = 4,
        };

        public enum UnblockResult
        {
            UnblockSuccess = 0,
            DeviceNotBlocked = 1,
            DeviceNotFound = 2,
            UnblockFailure = 99,
        };

        /// <summary>
        /// Value written to SearchOrderConfig by DisableSearchForDriversUpdates, and the one value
        /// for which IsSearchForDriversUpdatesEnabled reports false.
        /// </summary>
        private const int NeverInstallDriver = 0;

        private readonly IServiceCredentials _serviceCredentials;

        /// <summary>
        /// Each entry is a base path without extension; RenameInfFiles adds ".inf"/".pnf" or
        /// ".innf"/".pnnf" to it, so every UsbServices member that reaches RenameInfFiles must have
        /// a key here, or the lookup throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<UsbServices, string> InfPaths = new Dictionary<UsbServices, string>
        {
            {UsbServices.USBSTOR, Environment.ExpandEnvironmentVariables(@"%systemroot%\inf\USBSTOR")},
            {UsbServices.UsbVideo, Environment.ExpandEnvironmentVariables(@"%systemroot%\inf\usbvideo")},
            {UsbServices.UsbAudio, Environment.ExpandEnvironmentVariables(@"%systemroot%\inf\wdma_usb")},
        };
        private static readonly Dictionary<UsbServices, string> DriversPaths = new Dictionary<UsbServices, string>
        {
            {UsbServices.USBSTOR, Environment.SystemDirectory+@"\drivers\USBSTOR.SYS"},
            {UsbServices.UsbVideo, Environment.SystemDirectory+@"\drivers\usbvideo.SYS"},
            {UsbServices.UsbAudio, Environment.SystemDirectory+@"\drivers\usbaudio.SYS"},
        };

        /// <summary>
        /// Maps a device to the class driver service whose registry state and setup files this
        /// class toggles; UnknownService means no service is toggled and only the device itself is
        /// disabled or enabled.
        /// </summary>
        public enum UsbServices
        {
            USBSTOR = 0,
            UsbAudio,
            UsbVideo,
            UnknownService,
        }

        private readonly IUsbPinvokeLayer _usbPinvokeLayer;

        /// <summary>
        /// Shared state object behind Policy, WhiteList, BlockedDevices and the configured and
        /// snapshot flags; the wrapper properties below read and write it, and _serviceData.Save is
        /// called after changes to it.
        /// </summary>
        private UsbBlockingData _data;

        /// <summary>
        /// Builds a new list on every read: the instance IDs of the persistent whitelist followed
        /// by the allow-once IDs, so a device in both appears twice, which does not change a
        /// membership test. Reading WhiteList here can trigger the first-run snapshot.
        /// </summary>
        private List<string> AllowedDevices
        {
            get
            {
                List<string> whiteList = WhiteList.Select(device => device.DeviceInstanceId).ToList();
                lock (_tempWhiteList)
                {
                    whiteList.AddRange(_tempWhiteList);
                }

                return whiteList;
            }
        }

        /// <summary>
        /// Serializes whole SetPolicy calls against each other; it is separate from _sync, so a
        /// policy change does not wait for a device arrival in progress.
        /// </summary>
        private readonly object _criticalSectionBlock = new object();
        /// <summary>
        /// Guards BlockedDevices updates and also makes DeviceArrivalThread runs execute one at a
        /// time, even though each arrival gets its own thread.
        /// </summary>
        private readonly object _sync = new object();
        private readonly IMessages _messages;
        private SeverityLevel _usbSeverityLevel;
        /// <summary>
        /// Allow-once device instance IDs, held in this object rather than in _data;
        /// OnDeviceChangedEvent removes an ID as soon as WMI no longer reports that device.
        /// </summary>
        private readonly List<string> _tempWhiteList = new List<string>();

        /// <summary>
        /// ID of the device that AllowOnce or AllowAlways is currently enabling, or empty;
        /// DeviceArrival ignores events for this ID so that enabling the device does not start a
        /// second pass over it.
        /// </summary>
        private string usbDeviceIdInProcess = string.Empty;
        private readonly IServiceData _serviceData;
        /// <summary>
        /// Last WMI snapshot, mapping device ID to WMI status string; OnDeviceChangedEvent compares
        /// each new snapshot with it to find arrivals, status changes and detaches.
        /// </summary>
        private Dictionary<string, string> _connectedDevices = new Dictionary<string, string>();
        /// <summary>
        /// Non-null only while subscribed; UnsubscribeToDeviceEvent sets it back to null, so a null
        /// value means no events are being received.
        /// </summary>
        private ManagementEventWatcher _deviceChangedManagementEventWatcher;
        private bool _disposed;

        private bool UsbBlockerConfigured
        {
            get { return _data.UsbBlockerConfigured; }
            set { _data.UsbBlockerConfigured = value; }
        }

        public UsbPolicy Policy
        {
            get { return _data.Policy; }
            private set { _data.Policy = value; }
        }

        public HashSet<string> BlockedDevices
        {
            get { return _data.BlockedDevices; }
            set
            {
                // Clears and refills the existing set rather than replacing it, so _data keeps the
                // same HashSet instance.
                _data.BlockedDevices.Clear();
                _data.BlockedDevices.UnionWith(value);
            }
        }

        public List<UsbDevice> WhiteList
        {
            get
            {
                // need to get the initial snapshot of all USB devices the first time the service is service. 
                // if not, the while list will be empty until new events is detected 
                if (!_data.SnapShotCompleted)
                {
                    TakeSnapShot();
                }
                return _data.WhiteList;
            }
            private set
            {
                // Replaces the contents in place, keeping the same list instance inside _data.
                _data.WhiteList.Clear();
                _data.WhiteList.AddRange(value);
            }
        }

        /// <summary>
        /// Reads HKLM DriverSearching\SearchOrderConfig. A missing key gives true, and a stored 0
        /// gives false. A missing value gives true as well, because the null returned by GetValue
        /// fails the int cast and the catch returns true.
        /// </summary>
        public bool IsSearchForDriversUpdatesEnabled
        {
            get
            {
                try
                {
                    RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\DriverSearching");
                    if (registryKey == null)
                    {
                        return true;
                    }
                    object searchForDriversConfigValue = registryKey.GetValue("SearchOrderConfig");
                    registryKey.Close();
                    var searchForDriversConfig = (int)searchForDriversConfigValue;
                    
                    return searchForDriversConfig != NeverInstallDriver;
                }
                catch (Exception e)
                {
                    EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.IsSearchForDriversUpdatesEnabled] EXCEPTION: {0} (type {1})\n", e.Message, e.GetType()));
                    return true;
                }
            }
        }

	    /// <summary>
	    /// Convenience constructor with a fresh UsbBlockingData (empty policy and whitelist, flag
	    /// false) and no service credentials.
	    /// </summary>
	    public UsbProcessing(IMessages messages, IUsbPinvokeLayer pinvoke, IServiceData serviceData)
            : this(messages, pinvoke, new UsbBlockingData(new UsbPolicy(), new List<UsbDevice>(), false), serviceData, null)
        {
        }

        /// <summary>
        /// MEF constructor; it only stores the dependencies, and no device scanning or WMI
        /// subscription starts until StartUsbBlocker, Configure or SetPolicy is called.
        /// </summary>
        [ImportingConstructor]
        public UsbProcessing(IMessages messages, IUsbPinvokeLayer pinvoke, UsbBlockingData data, IServiceData serviceData, IServiceCredentials serviceCredentials)
        {
            _messages = messages;
            _usbPinvokeLayer = pinvoke;
            _data = data;
            _usbSeverityLevel = SeverityLevel.INFORMATION;
            _serviceData = serviceData;
            _serviceCredentials = serviceCredentials;
        }

        /// <summary>
        /// Enables a device for this session only. Returns false when the pinvoke layer cannot find
        /// the ID. Otherwise it records the ID in the allow-once list before enabling, so later
        /// scans treat the device as allowed. The result is that of EnableDevice, which is false
        /// for a device with no known service that was not in BlockedDevices.
        /// </summary>
        public bool AllowOnce(string usbDeviceId, bool addMessage)
        {
            try
            {
                // Set before any work and cleared in finally, so WMI events raised while the
                // device comes up are skipped by DeviceArrival.
                usbDeviceIdInProcess = usbDeviceId;
                USBInstanceInfoData device = FindDevice(usbDeviceId);

                if (device == null)
                {
                    return false;
                }

                // Checked before adding, so repeated allow-once calls leave one entry per ID.
                lock (_tempWhiteList)
                {
                    if (!_tempWhiteList.Contains(usbDeviceId))
                        _tempWhiteList.Add(usbDeviceId);
                }

                bool result = EnableDevice(device);
                _usbPinvokeLayer.DestroyList(device.DeviceInfoSet);

                if (result && addMessage)
                {
                    _messages.AddMessage(UsbBlockerImpl.ApplicationId, MessagesId.USB_BLOCKER_NAME, MessagesId.TEXT_USB_MESSAGE_ALLOW_ONCE, MessagesId.INVALID_MESSAGE_ID, SeverityLevel.INFORMATION, _usbSeverityLevel);
                }

                return result;
            }
            finally
            {
                usbDeviceIdInProcess = string.Empty;
            }
        }

        /// <summary>
        /// Like AllowOnce, but adds the device to the persistent whitelist held in _data instead of
        /// the session list.
        /// </summary>
        public bool AllowAlways(string usbDeviceId, bool addMessage)
        {
            try
            {
                usbDeviceIdInProcess = usbDeviceId;
                USBInstanceInfoData device = FindDevice(usbDeviceId);

                if (device == null)
                {
                    return false;
                }

                // Compares by DeviceInstanceId only, so a second call for the same ID leaves the
                // existing whitelist entry as it is.
                if (!WhiteList.Any(usbDevice => usbDevice.DeviceInstanceId == usbDeviceId))

                    WhiteList.Add(device.usbInfoObject.Device);

                bool result = EnableDevice(device);
                _usbPinvokeLayer.DestroyList(device.DeviceInfoSet);

                if (result && addMessage)
                {
                    _messages.AddMessage(UsbBlockerImpl.ApplicationId, MessagesId.USB_BLOCKER_NAME, MessagesId.TEXT_USB_MESSAGE_ALLOW_ALWAYS, MessagesId.INVALID_MESSAGE_ID, SeverityLevel.INFORMATION, _usbSeverityLevel);
                }

                return result;
            }
            finally
            {
                usbDeviceIdInProcess = string.Empty;
            }
        }

        public void SetPolicy(UsbPolicy newPolicy)
        {
            SetPolicy(newPolicy, true);
        }

        /// <summary>
        /// Applies a new policy under _criticalSectionBlock. shouldShowBalloon=false sends the
        /// update notice only to the UI alert destination, which is what ImportData uses. When the
        /// policy differs from the current one it is stored, a notice is posted, the watcher is
        /// turned on or off, stale block notices are cleared and the data is saved. A scan thread
        /// is started even when the policy is unchanged.
        /// </summary>
        public void SetPolicy(UsbPolicy newPolicy, bool shouldShowBalloon)
        {
            lock (_criticalSectionBlock)
            {
                try
                {
                    using (new RevertToSelfContext())
                    {
                        AlertDestination alertDestination = shouldShowBalloon ? AlertDestination.Default : AlertDestination.UiAlert;
                        // Equality is decided by UsbPolicy.Equals; an equal policy skips the
                        // notice, the subscription changes and the save.
                        if (!Policy.Equals(newPolicy))
                        {
                            Policy = newPolicy;
                            _messages.AddMessage(alertDestination, UsbBlockerImpl.ApplicationId, MessagesId.USB_BLOCKER_NAME, MessagesId.TEXT_USB_MESSAGE_POLICY_UPDATED, MessagesId.INVALID_MESSAGE_ID, SeverityLevel.INFORMATION, _usbSeverityLevel);
                            // The first differing policy always subscribes and marks the blocker
                            // configured; only a later differing policy whose None flag is set
                            // unsubscribes and clears the flag.
                            if (!UsbBlockerConfigured)
                            {
                                UsbBlockerConfigured = true;
                                SubscribeToDeviceEvent();
                            }
                            else if (Policy.None)
                            {
                                UnsubscribeToDeviceEvent();
                                UsbBlockerConfigured = false;
                            }

                            // Block notices from the previous policy are removed, because the scan
                            // started below posts new ones only for devices that are still
                            // blocked.
                            _messages.ClearAllMessagesOfType(UsbBlockerImpl.ApplicationId, MessagesId.TEXT_USB_MESSAGE_BLOCKED_UWD);
                            _messages.ClearAllMessagesOfType(UsbBlockerImpl.ApplicationId, MessagesId.TEXT_USB_MESSAGE_BLOCK);

                            _serviceData.Save();
                        }
                        // Runs asynchronously with enable=true, so devices that were blocked and
                        // are now allowed get re-enabled; the lock is released before the scan
                        // finishes.
                        ScanUsbDevices(true);
                    }
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex, "Failed to set policy");
                    throw;
                }
            }
        }

        /// <summary>
        /// Replaces the persistent whitelist and saves it, posting a notice only when the contents
        /// differ.
        /// </summary>
        public void SetWhiteList(List<UsbDevice> whiteList)
        {
            try
            {
                using (new RevertToSelfContext())
                {
                    // Counts must match and every new entry must be in the current list, tested
                    // with List.Contains (UsbDevice.Equals). Order does not matter: [A,B] versus
                    // [B,A] is treated as no change. Duplicates can hide a difference: a new list
                    // [A,A] against a current [A,B] has equal counts and every item found, so it
                    // is also treated as no change.
                    bool noChange = (whiteList.Count == WhiteList.Count) && (whiteList.All(usbDevice => WhiteList.Contains(usbDevice)));

                    if (noChange) return;

                    WhiteList = whiteList;
                    _messages.AddMessage(UsbBlockerImpl.ApplicationId, MessagesId.USB_BLOCKER_NAME, MessagesId.TEXT_USB_MESSAGE_WHITE_LIST_UPDATED, MessagesId.INVALID_MESSAGE_ID, SeverityLevel.INFORMATION, _usbSeverityLevel);

                    _serviceData.Save();
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, "Failed to set white list");
                throw;
            }
        }

        /// <summary>
        /// Refreshes the pinvoke layer's enumeration first, then returns the Device of every
        /// connected entry that DeviceShouldBeIgnored does not exclude.
        /// </summary>
        public List<UsbDevice> GetConnectedDevices()
        {
            _usbPinvokeLayer.EnumUsbDevices();
            List<UsbInfoObject> devices = _usbPinvokeLayer.GetConnectedUsbDevices();

            List<UsbDevice> activeDevices = (from usbInfoObject in devices where !DeviceShouldBeIgnored(usbInfoObject) select usbInfoObject.Device).ToList();
            return activeDevices;
        }

        /// <summary>
        /// Returns true only if some connected, non-ignored device would be blocked by the proposed
        /// policy and list but is not blocked by the current ones. A proposed policy with None set,
        /// or any exception, gives false.
        /// </summary>
        public bool CheckUsbDeviceInstalled(UsbPolicy newPolicy, List<UsbDevice> whiteList)
        {
            try
            {
                if (newPolicy.None)
                {
                    EvleviaLogger.Instance.Verbose(String.Format("policy set to none skip checking blocking devices\n"));
                    return false;
                }
                List<UsbInfoObject> devices = _usbPinvokeLayer.GetConnectedUsbDevices();
                foreach (UsbInfoObject t in devices)
                {
                    if (DeviceShouldBeIgnored(t)) continue;
                    // Example: the current policy allows storage and the new one blocks it, so an
                    // attached flash drive gives true under the new pair and false under the
                    // current pair, and the method returns true.
                    if (t.BlockThisDevice(newPolicy, whiteList))
                    {
                        if (!t.BlockThisDevice(Policy, WhiteList))
                            return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, "Failed to check if the an attached device will be blocked by the new policy ");
                return false;
            }
        }

        private void EnumDevices()
        {
            _usbPinvokeLayer.EnumUsbDevices();
        }

        /// <summary>
        /// Starts the scan on a new named thread and returns at once; the boxed bool reaches
        /// ScanUsbDevicesThread as its object parameter. Only a failure to start the thread is
        /// logged here.
        /// </summary>
        public void ScanUsbDevices(bool enable)
        {
            try
            {
                var t = new Thread(ScanUsbDevicesThread) {Name = "ScanUsbDevicesThread"};
                t.Start(enable);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(e);
            }
        }
   
        /// <summary>
        /// Fire-and-forget blocking pass on a new thread; DeviceArrivalThread calls it when it
        /// cannot find an arriving device.
        /// </summary>
        public void DisableUsbDevices()
        {
            try
            {
                var t = new Thread(DisableUsbDevicesThread) {Name = "DisableUsbDevicesThread"};
                t.Start();
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(e);
            }
        }

        public void RemoveDevice()
        {
        }

        /// <summary>
        /// Posts a RESTORE-level detach message addressed to the UI application ID, carrying the
        /// device ID as the message text, without raising a UI alert.
        /// </summary>
        public void DeviceDetached(string deviceId)
        {
            EvleviaMessage msg = new EvleviaMessage
            {
                Timestamp = DateTime.Now,
                ApplicationId = GlobalApplicationInfo.EvleviaUiGuid,
                ApplicationName = string.Empty,
                EventId = (int)MessagesId.TEXT_USB_MESSAGE_DEVICE_DETACHED,
                ApplicationSeverityLevel = SeverityLevel.RESTORE,
                Message = deviceId
            };

            _messages.AddMessageWithNoUiAlert(msg);
        }

        /// <summary>
        /// Called from OnDeviceChangedEvent; each accepted event gets its own thread, and those
        /// threads then queue on _sync inside DeviceArrivalThread.
        /// </summary>
        public void DeviceArrival(string deviceId, string status, string oldStatus)
        {
            // Skips the device that AllowOnce or AllowAlways is enabling right now, so that
            // enabling it does not start another block/enable pass.
            if (usbDeviceIdInProcess == deviceId)
                return;
            var t = new Thread(DeviceArrivalThread) {Name = "DeviceArrivalThread"};
            var parameters = new object[3] { deviceId, status, oldStatus };
            t.Start(parameters);
        }

        /// <summary>
        /// Aligns all three class services with the policy: for each of MassStorage, Audio and
        /// Video, a true flag writes Start=4 and renames the setup files away, and a false flag
        /// writes Start=3 and restores them. Any exception stops the remaining classes and is only
        /// logged.
        /// </summary>
        private void ChangeDevicesServicesState()
        {
            try
            {
                var state = (Policy.MassStorage) ? DeviceRegistryState.Stop : DeviceRegistryState.Start;
                ChangeDevRegState("USBSTOR", state);
                RenameInfFiles(UsbServices.USBSTOR, state);

                state = (Policy.Audio) ? DeviceRegistryState.Stop : DeviceRegistryState.Start;
                ChangeDevRegState("usbaudio", state);
                RenameInfFiles(UsbServices.UsbAudio, state);

                state = (Policy.Video) ? DeviceRegistryState.Stop : DeviceRegistryState.Start;
                ChangeDevRegState("usbvideo", state);
                RenameInfFiles(UsbServices.UsbVideo, state);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ChangeDevicesServicesState] EXCEPTION: {0} (type {1})\n", e.Message, e.GetType()));
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ChangeDevicesServicesState] EXCEPTION STACK: {0}\n", e.StackTrace));
            }
        }

        /// <summary>
        /// Writes Start=3 and restores the setup files for all three classes, whatever the policy
        /// says; EnableAllDevices uses it both before and after enabling devices.
        /// </summary>
        private void StartAllServices()
        {
            try
            {
                ChangeDevRegState("USBSTOR", DeviceRegistryState.Start);
                RenameInfFiles(UsbServices.USBSTOR, DeviceRegistryState.Start);
                
                ChangeDevRegState("usbaudio", DeviceRegistryState.Start);
                RenameInfFiles(UsbServices.UsbAudio, DeviceRegistryState.Start);

                ChangeDevRegState("usbvideo", DeviceRegistryState.Start);
                RenameInfFiles(UsbServices.UsbVideo, DeviceRegistryState.Start);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.StartAllServices] EXCEPTION: {0} (type {1})\n", e.Message, e.GetType()));
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.StartAllServices] EXCEPTION STACK: {0}\n", e.StackTrace));
            }
        }

        /// <summary>
        /// Toggles only the service that GetDeviceService picks for this device. With
        /// changeAccessPermissions=false only the registry Start value changes and the setup files
        /// stay as they are. UnknownService matches no case, so nothing changes for it.
        /// </summary>
        private void ChangeDeviceServiceState(UsbInfoObject device, DeviceRegistryState state, bool changeAccessPermissions = true)
        {
            try
            {
                var service = GetDeviceService(device);

                switch (service)
                {
                    case UsbServices.USBSTOR:
                    {
                        ChangeDevRegState("USBSTOR", state);
                        if (changeAccessPermissions)
                        {
                            RenameInfFiles(UsbServices.USBSTOR, state);
                        }
                    }
                        break;
                    case UsbServices.UsbAudio:
                    {
                        ChangeDevRegState("usbaudio", state);
                        if (changeAccessPermissions)
                        {
                            RenameInfFiles(UsbServices.UsbAudio, state);
                        }
                    }
                        break;
                    case UsbServices.UsbVideo:
                    {
                        ChangeDevRegState("usbvideo", state);
                        if (changeAccessPermissions)
                        {
                            RenameInfFiles(UsbServices.UsbVideo, state);
                        }
                    }
                        break;
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ChangeDeviceServiceState] EXCEPTION: {0} (type {1})\n", e.Message, e.GetType()));
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ChangeDeviceServiceState] EXCEPTION STACK: {0}\n", e.StackTrace));
            }
        }


        /// <summary>
        /// Writes HKLM\SYSTEM\CurrentControlSet\Services\&lt;devService&gt;\Start; it is static so
        /// the unprovisioning path can use it without an instance.
        /// </summary>
        private static void ChangeDevRegState(string devService, DeviceRegistryState state)
        {
            try
            {
                //Change Device Registry state
                string usbOhciKeyPath = @"SYSTEM\CurrentControlSet\Services\" + devService;
                RegistryKey usbOhciKey = Registry.LocalMachine.OpenSubKey(usbOhciKeyPath, true);
                // A service that is not installed is skipped without a log entry.
                if (usbOhciKey == null)
                {
                    return;
                }
                // Written as a DWORD through the int cast. Failures such as lack of write access
                // are logged and not rethrown, so callers cannot tell whether the write took
                // effect.
                using (usbOhciKey)
                {
                    usbOhciKey.SetValue("Start", (int)state);
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ChangeDevRegState] EXCEPTION: {0} (type {1})\n", e.Message, e.GetType()));
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ChangeDevRegState] EXCEPTION STACK: {0}\n", e.StackTrace));
            }
        }

        /// <summary>
        /// Renames a class's setup files to switch them on or off. For Stop, for example,
        /// USBSTOR.inf becomes USBSTOR.innf and USBSTOR.pnf becomes USBSTOR.pnnf; Start reverses
        /// this. A file that is missing is skipped, so calling either state twice in a row is
        /// harmless.
        /// </summary>
        private static void RenameInfFiles(UsbServices usbService, DeviceRegistryState state)
        {
            try
            {
                string infPath;
                switch (state)
                {
                    case DeviceRegistryState.Start:
                        infPath = InfPaths[usbService];

                        // File.Move throws IOException when the target already exists, for example
                        // when both USBSTOR.inf and USBSTOR.innf are present; that is logged
                        // below, and both files stay in place.
                        if (File.Exists(infPath + ".innf"))
                            File.Move(InfPaths[usbService] + ".innf", InfPaths[usbService] + ".inf");
                        if (File.Exists(infPath + ".pnnf"))
                            File.Move(InfPaths[usbService] + ".pnnf", InfPaths[usbService] + ".pnf");
                        break;
                    case DeviceRegistryState.Stop:
                        infPath = InfPaths[usbService];

                        if (File.Exists(infPath + ".inf"))
                            File.Move(InfPaths[usbService] + ".inf", InfPaths[usbService] + ".innf");
                        if (File.Exists(infPath + ".pnf"))
                            File.Move(InfPaths[usbService] + ".pnf", InfPaths[usbService] + ".pnnf");
                        break;
                    default:
                        // Not an IOException, so it is not caught below and reaches the caller, as
                        // does an UnauthorizedAccessException from File.Move.
                        throw new ArgumentOutOfRangeException("state");
                }
            }
            catch (IOException ex)
            {
                // Logs the requested state and service names concatenated, followed by the IO
                // error message.
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.RenameInfFiles] ERROR: Could not " + state + usbService +  " \n"));
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.RenameInfFiles] EXCEPTION: " + ex.Message + " \n"));
            }
        }

        /// <summary>
        /// Aligns class services with the policy, scans non-game and then game devices, and aligns
        /// the services again in finally. The repeat matters because enabling a device of a blocked
        /// class in between turns its service back on for a moment.
        /// </summary>
        private void ScanUsbDevicesThread(object enable)
        {
            try
            {
                ChangeDevicesServicesState();
                ScanDevices(false, (bool) enable);
                ScanDevices(true, (bool) enable); // should block games usb devices (sbgsectrl)
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n", e.Message));
            }
            finally
            {
                // Runs even when a scan throws, so a class service that was temporarily started is
                // returned to the state the policy requires.
                ChangeDevicesServicesState();
            }
        }

        /// <summary>
        /// Block-only pass over non-game and then game devices; devices the policy now allows are
        /// not re-enabled here. The services are aligned with the policy in finally.
        /// </summary>
        private void DisableUsbDevicesThread()
        {
            try
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] INFO: In DisableUsbDevicesThread"));
                DisableAllUsbDevices(false);
                DisableAllUsbDevices(true);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n", e.Message));
            }
            finally
            {
                ChangeDevicesServicesState();
            }
        }

        /// <summary>
        /// Walks the list returned by the pinvoke layer. Each non-ignored device is blocked when
        /// BlockThisDevice is true under the policy and AllowedDevices; otherwise it may be
        /// re-enabled and is dropped from BlockedDevices. The data is saved after every device,
        /// including devices skipped by continue, because finally still runs.
        /// </summary>
        private void ScanDevices(bool game, bool enable = false)
        {
            foreach (USBInstanceInfoData deviceInstance in _usbPinvokeLayer.ScanUsbDeviceList(game, true))
            {
                if (deviceInstance == null)
                    continue;
                try
                {
                    if (deviceInstance.usbInfoObject == null || DeviceShouldBeIgnored(deviceInstance.usbInfoObject))
                        continue;

                    string deviceId = deviceInstance.usbInfoObject.Device.DeviceInstanceId;

                    // The blocked ID is recorded before the disable call, so a device that fails
                    // to disable still counts as blocked for IsLockedDevice and later scans.
                    if (deviceInstance.usbInfoObject.BlockThisDevice(Policy, AllowedDevices))
                    {
                        lock (_sync)
                        {
                            BlockedDevices.Add(deviceId);
                        }
                        
                        if (!_usbPinvokeLayer.BlockDevice(deviceInstance.DeviceInfoSet, deviceInstance.DevInfoData))
                        {
                            EvleviaLogger.Instance.Verbose(String.Format("Unable to block device: " + deviceInstance.usbInfoObject.Device.DeviceName));
                        }
                    }
                    else
                    {
                        UpdateWhiteListDevice(deviceInstance, deviceId);

                        // A disabled device (nonzero Status) is re-enabled when it belongs to a
                        // known class service, or when enable is true and it was recorded as
                        // blocked. Example: with enable=false, a previously blocked device with no
                        // known service stays disabled, but the Remove below still drops it from
                        // BlockedDevices.
                        var isDeviceServiceEnabled = (GetDeviceService(deviceInstance.usbInfoObject) != UsbServices.UnknownService);

                        // If the device is disabled or it has disable service enable him 
                        if (deviceInstance.Status != 0 && ((enable && BlockedDevices.Contains(deviceId)) || isDeviceServiceEnabled))
                        {
                            if (!EnableDevice(deviceInstance))
                            {
                                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.EnableDevice] ERROR: Unable to enable device: " + deviceInstance.usbInfoObject.Device.DeviceName + "\n"));
                            }
                        }
                        // Removal runs for every allowed device, even one that was not enabled
                        // above.
                        lock (_sync)
                        {
                            BlockedDevices.Remove(deviceId);
                        }
                    }
                }
                catch (Exception e)
                {
                    EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n", e.Message));
                }
                finally
                {
                    // Saves once per device, so progress made before an exception on a later
                    // device is kept.
                    _serviceData.Save();
                }
            }
        }

        private void UpdateWhiteListDevice(USBInstanceInfoData deviceInstance, string deviceId)
        {
            int index = WhiteList.FindIndex(device => device.DeviceInstanceId == deviceId);
            if (index != -1)
            {
                WhiteList[index] = deviceInstance.usbInfoObject.Device;
            }
        }

        /// <summary>
        /// Like the blocking branch of ScanDevices but without any enabling.
        /// </summary>
        private void DisableAllUsbDevices(bool game)
        {
            foreach (USBInstanceInfoData deviceInstance in _usbPinvokeLayer.ScanUsbDeviceList(game, true))
            {
                if (deviceInstance == null)
                    continue;
                try
                {
                    if (deviceInstance.usbInfoObject == null || DeviceShouldBeIgnored(deviceInstance.usbInfoObject)) continue;
                    if (deviceInstance.usbInfoObject.BlockThisDevice(Policy, AllowedDevices))
                    {
                        lock (_sync)
                        {
                            BlockedDevices.Add(deviceInstance.usbInfoObject.Device.DeviceInstanceId);
                        }
                        if (!_usbPinvokeLayer.BlockDevice(deviceInstance.DeviceInfoSet, deviceInstance.DevInfoData))
                        {
                            EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.DisableDevice] Unable to block device: " + deviceInstance.usbInfoObject.Device.DeviceName + "\n"));
                        }
                    }
                }
                catch (Exception e)
                {
                    EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n", e.Message));
                }
            }
        }

        /// <summary>
        /// Picks a class service from the device's service name (case-insensitive) or from its
        /// DeterminedId, testing storage, then audio, then video, so the first match wins. A null
        /// DeviceService is treated as empty, which leaves only the class ID to decide. Exceptions,
        /// such as a null Device, give UnknownService.
        /// </summary>
        private UsbServices GetDeviceService(UsbInfoObject device)
        {
            try
            {
                var service = "";
                if (device.DeviceService != null)
                    service = device.DeviceService.ToLowerInvariant();

                if (service.Equals("usbstor", StringComparison.InvariantCultureIgnoreCase) || (UsbDevice.DeviceClassId.MassStorage == device.Device.DeterminedId))
                {
                    return UsbServices.USBSTOR;
                }
                if (service.Equals("usbaudio", StringComparison.InvariantCultureIgnoreCase) || (UsbDevice.DeviceClassId.Audio == device.Device.DeterminedId))
                {
                    return UsbServices.UsbAudio;
                }
                if (service.Equals("usbvideo", StringComparison.InvariantCultureIgnoreCase) || (UsbDevice.DeviceClassId.Video == device.Device.DeterminedId))
                {
                    return UsbServices.UsbVideo;
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.GetDeviceService] Exception:{0} \n", e.Message));
            }
            return UsbServices.UnknownService;
        }

        /// <summary>
        /// Enables every non-ignored device in the list returned with the second flag false,
        /// whether or not it is in BlockedDevices. All class services are started before and again
        /// in finally, so a failure in the middle still leaves them running. BlockedDevices is not
        /// changed here.
        /// </summary>
        private void EnableAllDevices(bool game)
        {
            try
            {
                StartAllServices();
                foreach (USBInstanceInfoData deviceInstance in _usbPinvokeLayer.ScanUsbDeviceList(game, false))
                {
                    if (deviceInstance == null)
                        continue;
                    try
                    {
                        if (DeviceShouldBeIgnored(deviceInstance.usbInfoObject)) continue;
                        var isEnabled = _usbPinvokeLayer.EnableDevice(deviceInstance.DeviceInfoSet, deviceInstance.DevInfoData);
                        if (!isEnabled)
                        {
                            EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.EnableDevice] ERROR: Unable to EnableDevice: " + deviceInstance.usbInfoObject.Device.DeviceName + "\n"));
                        }
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n", e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n", e.Message));
            }
            finally
            {
                StartAllServices();
            }
        }

        /// <summary>
        /// Fills the persistent whitelist with the devices connected right now, skipping ignored
        /// ones and entries already present by UsbDevice equality.
        /// </summary>
        private void TakeSnapShot()
        {
            // The flag is set before enumerating, so a failing enumeration is not retried on the
            // next WhiteList read, and the snapshot runs at most once per data object.
            _data.SnapShotCompleted = true;

            var devices = new List<UsbDevice>();
            List<UsbInfoObject> devicesInfo = _usbPinvokeLayer.GetConnectedUsbDevices();
            foreach (var deviceInfo in devicesInfo)
            {
                if (!DeviceShouldBeIgnored(deviceInfo))
                {
                    devices.Add(deviceInfo.Device);
                }
            }

            // Works on _data.WhiteList directly instead of the WhiteList property, whose getter is
            // what calls this method.
            foreach (var usbDevice in devices.Where(usbDevice => !_data.WhiteList.Contains(usbDevice)))
            {
                _data.WhiteList.Add(usbDevice);
            }
        }

        /// <summary>
        /// Decides one device event under _sync. The parameters are an object array of device ID,
        /// new WMI status and previous status, where the previous status is null for a device not
        /// seen before. A whitelisted device reporting "OK" is left alone, a device the layer
        /// cannot find triggers a full blocking pass, ignored devices are skipped, a device the
        /// policy blocks is blocked, and anything else is enabled unless its previous status was
        /// already "OK". The data is saved on every path, including the early returns.
        /// </summary>
        private void DeviceArrivalThread(object parameters)
        {
            // sync with all iterations of DeviceArrival
            lock (_sync)
            {
                var deviceId = ((object[])parameters)[0].ToString();
                var status = ((object[])parameters)[1].ToString();
                // Cast rather than ToString because this element is null for a newly seen device.
                var oldStatus = (string) ((object[]) parameters)[2];
                USBInstanceInfoData deviceInstance = null;

                try
                {
                    using (new RevertToSelfContext())
                    {

                        bool isInWhiteList = IsInWhiteList(deviceId);
                        // Only the persistent whitelist is checked here, not the allow-once list;
                        // an allow-once device therefore still goes through FindDevice and
                        // BlockThisDevice with AllowedDevices.
                        if (isInWhiteList && status.Equals("OK", System.StringComparison.InvariantCultureIgnoreCase))
                            return;
                        deviceInstance = FindDevice(deviceId);
                        if (deviceInstance == null)
                        {
                            // When the device cannot be resolved individually, the whole device
                            // list is re-checked for blocking on a separate thread.
                            DisableUsbDevices();
                            return;
                        }
                        if (DeviceShouldBeIgnored(deviceInstance.usbInfoObject))
                        {
                            return;
                        }

                        // A null previous status counts as "not OK", so a newly seen, allowed
                        // device is always passed to EnableDevice.
                        if (deviceInstance.usbInfoObject.BlockThisDevice(Policy, AllowedDevices))
                        {
                            BlockDevice(deviceInstance);
                        }
                        else if (oldStatus != "OK")
                        {
                            EnableDevice(deviceInstance);
                            EvleviaLogger.Instance.Verbose("enabled device " + deviceInstance.usbInfoObject.Device.DeviceName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.SupportInfo(ex, SupportInfo.DeviceArrivalFails);
                }
                finally
                {
                    // Runs even after the early returns inside the try, before the _sync lock is
                    // released.
                    if (deviceInstance != null)
                    {
                        _usbPinvokeLayer.DestroyList(deviceInstance.DeviceInfoSet);
                    }
                    _serviceData.Save();
                }
            }
        }

        /// <summary>
        /// Records the ID in BlockedDevices under _sync, disables the device, aligns class services
        /// with the policy, and posts a CRITICAL notice. The notice is posted whether or not the
        /// disable succeeded, and only the log line differs.
        /// </summary>
        private void BlockDevice(USBInstanceInfoData deviceInstance)
        {
            lock (_sync)
            {
                BlockedDevices.Add(deviceInstance.usbInfoObject.Device.DeviceInstanceId);
            }
            bool result = _usbPinvokeLayer.BlockDevice(deviceInstance.DeviceInfoSet, deviceInstance.DevInfoData);
            
            // Switches the class services and setup files off for blocked classes, so the same
            // class cannot install again right after this device is disabled.
            ChangeDevicesServicesState();

            // Devices whose DeterminedId is Miscellaneous get the UWD block title and all others
            // the generic one; the instance ID is passed as the sub-event and is also repeated as
            // a body argument after the device name.
            _messages.AddMessageWithSubEvent(UsbBlockerImpl.ApplicationId, MessagesId.USB_BLOCKER_NAME, deviceInstance.usbInfoObject.Device.DeterminedId == UsbDevice.DeviceClassId.Miscellaneous ? MessagesId.TEXT_USB_MESSAGE_BLOCKED_UWD : MessagesId.TEXT_USB_MESSAGE_BLOCK, MessagesId.TEXT_USB_MESSAGE_BLOCK_BODY_DYNAMIC, SeverityLevel.CRITICAL, _usbSeverityLevel, deviceInstance.usbInfoObject.Device.DeviceInstanceId
                , deviceInstance.usbInfoObject.Device.DeviceName, deviceInstance.usbInfoObject.Device.DeviceInstanceId);

            if (result)
            {
                EvleviaLogger.Instance.Verbose("Blocked Device: " + deviceInstance.usbInfoObject.Device.DeviceName);
            }
            else
            {
                EvleviaLogger.Instance.Verbose(" Unable to Block Device: " + deviceInstance.usbInfoObject.Device.DeviceName);
            }
        }

        private USBInstanceInfoData FindDevice(string deviceId)
        {
            return _usbPinvokeLayer.FindDevice(deviceId);
        }

        /// <summary>
        /// Excludes entries from all block and enable logic: a null entry or device, a human
        /// interface device that is not a game device, a hub by class, or any device whose
        /// lowercase name contains "usb hub" or "composite". Example: a keyboard (non-game HID) is
        /// never blocked, while a game controller HID is judged by policy.
        /// </summary>
        private static bool DeviceShouldBeIgnored(UsbInfoObject deviceInstance)
        {
            if (deviceInstance == null || deviceInstance.Device == null)
            {
                return true;
            }

            // is Human device injection
            if (deviceInstance.Device.DeterminedId == UsbDevice.DeviceClassId.HumanInterfaceDevice && !deviceInstance.GameDevice)
            {
                return true;
            }

            // is Hub device
            if (deviceInstance.Device.DeterminedId == UsbDevice.DeviceClassId.Hub)
            {
                return true;
            }

            // Ignore USB Hubs
            if (deviceInstance.Device.DeviceName.ToLowerInvariant().Contains("usb hub"))
            {
                return true;
            }
            
            // Ignore Composite USB 
            if (deviceInstance.Device.DeviceName.ToLowerInvariant().Contains("composite"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive match against the persistent whitelist only; the loop keeps going after
        /// a match, but the result is the same.
        /// </summary>
        private bool IsInWhiteList(string deviceId)
        {
            bool found = false;
            foreach (var device in WhiteList)
            {
                if (device.DeviceInstanceId.Equals(deviceId, StringComparison.CurrentCultureIgnoreCase))
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Picks the enable route. A device with a known class service goes through
        /// EnableDeviceWithKnownService. Other devices are enabled by the pinvoke layer only if
        /// they are in BlockedDevices, and otherwise the result stays false. In every case the ID
        /// is then removed from BlockedDevices, even when enabling failed.
        /// </summary>
        private bool EnableDevice(USBInstanceInfoData deviceInstance)
        {
            try
            {
                EvleviaLogger.Instance.Verbose(String.Format("Enableling Device: " + deviceInstance.usbInfoObject.Device.DeviceInstanceId));
                // Enabling
                bool result = false;

                var service = GetDeviceService(deviceInstance.usbInfoObject);
                if (service != UsbServices.UnknownService)
                {
                    result = EnableDeviceWithKnownService(deviceInstance, service);
                }
                else if (BlockedDevices.Contains(deviceInstance.usbInfoObject.Device.DeviceInstanceId))
                {
                    result = _usbPinvokeLayer.EnableDevice(deviceInstance.DeviceInfoSet, deviceInstance.DevInfoData);
                }
                // The removal runs even when result is false, so a device that failed to enable is
                // no longer treated as blocked by IsLockedDevice.
                lock (_sync)
                {
                    BlockedDevices.Remove(deviceInstance.usbInfoObject.Device.DeviceInstanceId);
                }
                return result;
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Verbose(String.Format("Unable to enable Device: " + deviceInstance.usbInfoObject.Device.DeviceName));
                EvleviaLogger.Instance.Verbose(ex);
                return false;
            }
        }

        /// <summary>
        /// When the policy blocks the device's class, the class service and setup files are turned
        /// on just long enough to enable the device and then turned off again. When the class is
        /// allowed, the device is enabled only if it is in BlockedDevices. Otherwise it returns
        /// false without touching the device.
        /// </summary>
        private bool EnableDeviceWithKnownService(USBInstanceInfoData deviceInstance, UsbServices service)
        {
            var enableServiceAfterEnableDevice = true; 
            var result = false;
            // Start must come before the enable call, because the device needs its class driver
            // service and setup files in place to come up; the following Stop puts the class back
            // under the policy without disabling the device just enabled.
            if (DeviceServiceIsBlockedByPolicy(service))
            {
                ChangeDeviceServiceState(deviceInstance.usbInfoObject, DeviceRegistryState.Start, enableServiceAfterEnableDevice);
                result = _usbPinvokeLayer.EnableDeviceWithKnownService(deviceInstance);
                ChangeDeviceServiceState(deviceInstance.usbInfoObject, DeviceRegistryState.Stop, enableServiceAfterEnableDevice);
            }
            else if (BlockedDevices.Contains(deviceInstance.usbInfoObject.Device.DeviceInstanceId))
            {
                result = _usbPinvokeLayer.EnableDeviceWithKnownService(deviceInstance);
            }
            return result;
        }

        /// <summary>
        /// Maps a class service to the matching policy flag; UnknownService is never reported as
        /// blocked.
        /// </summary>
        private bool DeviceServiceIsBlockedByPolicy(UsbServices service)
        {
            bool isBlocked = false;
            switch (service)
            {
                case UsbServices.USBSTOR:
                    isBlocked = Policy.MassStorage;
                    break;
                case UsbServices.UsbAudio:
                    isBlocked = Policy.Audio;
                    break;
                case UsbServices.UsbVideo:
                    isBlocked = Policy.Video;
                    break;
            }
            return isBlocked;
        }

        /// <summary>
        /// Opens the DriverSearching key for writing and sets SearchOrderConfig to
        /// NeverInstallDriver. A missing key throws instead of creating the key.
        /// </summary>
        public void DisableSearchForDriversUpdates()
        {
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\DriverSearching", true);

            if (registryKey == null)
            {
                throw new Exception("Open reg failed");
            }

            registryKey.SetValue("SearchOrderConfig", NeverInstallDriver);
            registryKey.Close();
        }
        /// <summary>
        /// Start-up path: does nothing unless both the service credentials and the blocker report
        /// configured. Otherwise it subscribes to device events, refreshes the layer's enumeration
        /// and starts a scan with enable=false, which re-enables disabled devices only if they have
        /// a known class service.
        /// </summary>
        public void StartUsbBlocker()
        {
            if (!_serviceCredentials.ServiceConfigured)
            {
                return;
            }

            if (!UsbBlockerConfigured)
            {
                return;
            }
            SubscribeToDeviceEvent();
            EnumDevices();
            ScanUsbDevices(false);
        }

        public void StopUsbBlocker()
        {
            Dispose();
        }

        public ExpImpAppStatus StatusDetails
        {
            get
            {
                return new ExpImpAppStatus()
                {
                    Name = Name,
                    IsConfigured = Policy != null && !Policy.None,
                    IsActive = IsAppActive()
                };
            }
        }

        /// <summary>
        /// Returns true when no application order is stored or it is empty, and otherwise whether
        /// this blocker's ApplicationId appears in it.
        /// </summary>
        private bool IsAppActive()
        {
            //for fw dependency - fw is expected to compare the xml to cert only
            CertifiedXml._showUiDialogs = false;

            // The static _showUiDialogs flag is cleared before loading, which affects every later
            // CertifiedXml use in the process, not just this call.
            UiAllApplicationsData allApplicationsData = UiAllApplicationsData.LoadOrder();

            if (allApplicationsData == null || allApplicationsData.AllApplications == null || allApplicationsData.AllApplications.Count == 0)
            {
                return true;
            }

            return allApplicationsData.AllApplications.Any(app => app.Guid == this.ApplicationId);
        }

        public object ExportData()
        {
            return Policy;
        }

        /// <summary>
        /// Applies an imported policy. Null data, or data that is not a UsbPolicy, returns
        /// string.Empty without changes. A policy that would newly block an attached device is
        /// refused with a localized message. Otherwise it is applied without a balloon and a
        /// RESTORE notice is posted. Any exception, including one from SetPolicy, is reported as a
        /// profile format error.
        /// </summary>
        public string ImportData(object data, System.Security.SecureString key, string[] currentData)
        {
            if (data == null)
            {
                EvleviaLogger.Instance.Warning("Import USB Policy - data is null");
                return string.Empty;
            }
            try
            {
                var newPolicy = data as UsbPolicy;

                if (newPolicy == null)
                {
                    return string.Empty;
                }

                // The proposed policy is compared against the current whitelist, so the check
                // matches what SetPolicy would enforce.
                if (CheckUsbDeviceInstalled(newPolicy, WhiteList))
                {
                    return LocalizedMessages.GetMessage(MessagesId.TEXT_INSTALLED_USB_ON_IMPORT);
                }

                // Runs SetPolicy synchronously, but the device scan it starts finishes later on
                // its own thread.
                SetPolicy(newPolicy, false);
                _messages.AddMessage(UsbBlockerImpl.ApplicationId, MessagesId.USB_BLOCKER_NAME, MessagesId.INVALID_MESSAGE_ID, MessagesId.INVALID_MESSAGE_ID, SeverityLevel.RESTORE, _usbSeverityLevel);
            }
            catch (Exception)
            {
                return LocalizedMessages.GetMessage(MessagesId.TEXT_EXIM_IMPORT_PROFILE_FORMAT_ERROR);
            }
            return string.Empty;
        }

        /// <summary>
        /// Dry run of ImportData: the same type check and attached-device check, without applying
        /// anything.
        /// </summary>
        public string CanImportData(object data)
        {
            try
            {
                var newPolicy = data as UsbPolicy;

                if (newPolicy == null)
                {
                    return string.Empty;
                }

                if (CheckUsbDeviceInstalled(newPolicy, WhiteList))
                {
                    return LocalizedMessages.GetMessage(MessagesId.TEXT_INSTALLED_USB_ON_IMPORT);
                }
            }
            catch (Exception)
            {
                return LocalizedMessages.GetMessage(MessagesId.TEXT_EXIM_IMPORT_PROFILE_FORMAT_ERROR);
            }

            return string.Empty;
        }

        /// <summary>
        /// Only rejects null data and a UsbPolicy whose None flag is set; non-null data of any
        /// other type returns OK here, and ImportData later ignores it.
        /// </summary>
        public ExpImpProfileStatus CheckData(object data)
        {
            if (data == null)
            {
                EvleviaLogger.Instance.Warning("Import USB Policy - data is null");
                return ExpImpProfileStatus.BAD_DATA;
            }

            var policy = data as UsbPolicy;
            if (policy != null && policy.None)
            {
                return ExpImpProfileStatus.BAD_DATA;
            }

            return ExpImpProfileStatus.OK;
        }

        /// <summary>
        /// The initial snapshot is taken before the watcher starts, so the first event is compared
        /// with the devices present at subscription time. Calling this twice creates a second
        /// watcher and drops the reference to the first without stopping it.
        /// </summary>
        private void SubscribeToDeviceEvent()
        {
            _connectedDevices = GetConnectedDevicesFromWmi();
            //Filter only for Win32_DeviceChangeEvent class
            _deviceChangedManagementEventWatcher = new ManagementEventWatcher("Select * from win32_DeviceChangeEvent");
            _deviceChangedManagementEventWatcher.EventArrived += OnDeviceChangedEvent;
            _deviceChangedManagementEventWatcher.Start();
        }

        /// <summary>
        /// Handles every Win32_DeviceChangeEvent with a fresh WMI snapshot. Allow-once entries for
        /// devices that are gone are dropped, DeviceArrival is called for every new or changed pair
        /// and for every blocked device that now reports "OK", detach messages are sent for pairs
        /// that disappeared, and the new snapshot then replaces the old one.
        /// </summary>
        private void OnDeviceChangedEvent(object sender, EventArrivedEventArgs args)
        {
            var newConnectedDevices = GetConnectedDevicesFromWmi();
            // Unplugging an allow-once device ends its permission, so plugging it in again is
            // judged by policy once more.
            lock (_tempWhiteList)
            {
                _tempWhiteList.RemoveAll(device => !newConnectedDevices.ContainsKey(device));
            }

            foreach (var connectedDevice in newConnectedDevices)
            {
                // Contains on the dictionary tests the whole key/value pair, so a device whose
                // status changed counts as new. IsLockedDevice also catches a device recorded as
                // blocked that WMI now reports as "OK".
                if (!_connectedDevices.Contains(connectedDevice) || IsLockedDevice(connectedDevice.Key, connectedDevice.Value))
                {
                    string oldStatus = null;
                    string deviceKey = connectedDevice.Key;
                    string deviceStatus = connectedDevice.Value;
                    if (_connectedDevices.ContainsKey(deviceKey))
                    {
                        oldStatus = _connectedDevices[deviceKey];
                    }
                    DeviceArrival(deviceKey, deviceStatus, oldStatus);
                }
            }
            // Detach messages are sent for every device ID that is no longer reported. Example:
            // unplugging one device while plugging in another sends one detach, and a status
            // change alone sends none.
            foreach (var connectedDevice in _connectedDevices)
            {
                if (!newConnectedDevices.ContainsKey(connectedDevice.Key))
                {
                    DeviceDetached(connectedDevice.Key);
                }
            }

            // Refilled in place rather than replaced.
            _connectedDevices.Clear();
            foreach (var connectedDevice in newConnectedDevices)
            {
                _connectedDevices.Add(connectedDevice.Key, connectedDevice.Value);
            }
        }

        /// <summary>
        /// Follows each Win32_USBControllerDevice association to its Dependent device and records
        /// that device's DeviceID and Status. A device with an empty DeviceID is skipped. Errors
        /// inside the try, including Dictionary.Add throwing on a repeated DeviceID, are logged and
        /// skip only that device.
        /// </summary>
        private static Dictionary<string, string> GetConnectedDevicesFromWmi()
        {
            var connectedDeviceInstancesAndStatuses = new Dictionary<string, string>();
            using (var searcher = new ManagementObjectSearcher("select * from Win32_USBControllerDevice "))
            using (ManagementObjectCollection usbDevices = searcher.Get())
            foreach (ManagementObject mObject in usbDevices)
            {
                // Dependent holds a WMI object path, which is bound as a ManagementObject and
                // disposed after its properties are read.
                using (mObject)
                using (var usbAsManagementObject = new ManagementObject(mObject["Dependent"].ToString()))
                {
                    try
                    {
                        if (
                            usbAsManagementObject.GetPropertyValue("DeviceID").ToString() !=
                            string.Empty)
                        {
                            // Status is the WMI device status string; "OK" is the only value the
                            // rest of this class tests for.
                            connectedDeviceInstancesAndStatuses.Add(
                                usbAsManagementObject.GetPropertyValue("DeviceID").ToString(),
                                usbAsManagementObject.GetPropertyValue("Status").ToString());
                        }
                    }
                    catch (ManagementException ex)
                    {
                        EvleviaLogger.Instance.Error("an error occur in device update event");
                        EvleviaLogger.Instance.Error(ex);
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error("an error occur in device update event");
                        EvleviaLogger.Instance.Error(ex);
                    }
                }
            }
            return connectedDeviceInstancesAndStatuses;
        }

        /// <summary>
        /// True only when the ID is in BlockedDevices (case-insensitive) and WMI reports its status
        /// as "OK" (also case-insensitive).
        /// </summary>
        private bool IsLockedDevice(string deviceId, string deviceStatus)
        {
            lock (_sync)
            {
                foreach (var deviceInstanceId in BlockedDevices)
                {
                    if (deviceId.Equals(deviceInstanceId, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (deviceStatus.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Takes a fresh WMI snapshot and requires an exact, case-sensitive match of both the ID
        /// and the "OK" status, unlike the case-insensitive checks elsewhere in this class.
        /// </summary>
        public static bool IsDeviceEnabled(string deviceId)
        {
            Dictionary<string, string> connectedDevices = GetConnectedDevicesFromWmi();
            return
                connectedDevices.Any(dvc => dvc.Key.Equals(deviceId) && (dvc.Value.Equals("OK")));
        }
        public string Name
        {
            get { return LocalizedMessages.GetMessage(MessagesId.USB_BLOCKER_NAME); }
        }

        public SeverityLevel SeverityLevel
        {
            get { return _usbSeverityLevel; }
        }

        public void IgnoreMessage(string applicationId, string applicationName, int applicationSeverityLevel, int eventId, int eventSeverityLevel, string eventTitle, string message, string eventSubId, bool ignore)
        {
            // not used
        }

        public void Repair(MessagesId eventid, string eventSubId)
        {
            // not used
        }

        public Guid ApplicationId
        {
            get { return UsbBlockerImpl.ApplicationId; }
        }

        /// <summary>
        /// Resubscribes only when the stored data says the blocker is configured; no scan is
        /// started here.
        /// </summary>
        public void Configure()
        {
            if (!UsbBlockerConfigured)
                return;

            SubscribeToDeviceEvent();
        }

        /// <summary>
        /// Full removal: a new default UsbPolicy is applied through SetPolicy, every device is
        /// enabled with all class services started, the data is saved and the watcher is disposed.
        /// SetPolicy starts its own scan thread, which runs alongside the enabling done here.
        /// </summary>
        public void Unconfigure()
        {
            SetPolicy(new UsbPolicy());
            EnableAllDevices();
            _serviceData.Save();
            Dispose();
        }

        public void Recover()
        { }

        private void EnableAllDevices()
        {
            EnableAllDevices(false);
            EnableAllDevices(true);
        }

        /// <summary>
        /// Detaches the handler before stopping and disposing the watcher, and nulls the field so a
        /// second call does nothing.
        /// </summary>
        private void UnsubscribeToDeviceEvent()
        {
            if (_deviceChangedManagementEventWatcher != null)
            {
                _deviceChangedManagementEventWatcher.EventArrived -= OnDeviceChangedEvent;
                _deviceChangedManagementEventWatcher.Stop();
                _deviceChangedManagementEventWatcher.Dispose();
                _deviceChangedManagementEventWatcher = null;
            }
        }

        /// <summary>
        /// The watcher is released only when disposing is true; the finalizer passes false because
        /// the watcher is managed and may already be finalized. _disposed prevents a second run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                UnsubscribeToDeviceEvent();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~UsbProcessing()
        {
            Dispose(false);
        }

        /// <summary>
        /// Static entry used without an instance. It queries whether the firmware is configured; a
        /// query that is not SUCCESS returns false. When the firmware is not configured, all class
        /// services and devices are re-enabled, non-game first, then game. True means the check
        /// succeeded, whether or not anything was enabled. Exceptions are logged and give false.
        /// </summary>
        public static bool UnconfigureWhenMachineUnprovisioned()
        {
            try
            {
                EvleviaLogger.Instance.Init("SynoLorInstaller");
                EvleviaLogger.Instance.Info("in UnconfigureWhenMachineUnprovisioned in USB Blocker");
                
                if (SynoLor.Status.SUCCESS !=
                    SynoLor.EvleviaFwManagerFactory.Instance.IsFwConfigured(out bool isFwConfigured))
                {
                    return false;
                }

                if (!isFwConfigured)
                {
                    EvleviaLogger.Instance.Info("in UnconfigureWhenMachineUnprovisioned in USB Blocker - FW is not configured ");
                    EnableDevices_UnconfigureWhenMachineUnprovisioned(false); // should enable non games USB devices
                    EnableDevices_UnconfigureWhenMachineUnprovisioned(true); // should enable games USB devices (sbgsectrl)
                }
                return true;
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Info("exception in UnconfigureWhenMachineUnprovisioned in USB Blocker -ex = " + ex);
                return false;
            }
        }

        /// <summary>
        /// Instance-free counterpart of EnableAllDevices. It starts all three class services and
        /// restores their setup files, enables every non-ignored device through a new
        /// UsbPinvokeLayer, and starts the services again in finally. Unlike the instance version,
        /// exceptions are rethrown after logging so UnconfigureWhenMachineUnprovisioned can return
        /// false.
        /// </summary>
        private static void EnableDevices_UnconfigureWhenMachineUnprovisioned(bool game)
        {
            try
            {
                //here we need to start all service in registry
                ChangeDevRegState("USBSTOR", DeviceRegistryState.Start);
                RenameInfFiles(UsbServices.USBSTOR, DeviceRegistryState.Start);

                ChangeDevRegState("usbaudio", DeviceRegistryState.Start);
                RenameInfFiles(UsbServices.UsbAudio, DeviceRegistryState.Start);

                ChangeDevRegState("usbvideo", DeviceRegistryState.Start);
                RenameInfFiles(UsbServices.UsbVideo, DeviceRegistryState.Start);

                //here we need to enable devices:
                IUsbPinvokeLayer usbPinvokeLayer = new UsbPinvokeLayer();
                // Each device failure is logged and the loop continues, so one bad device does not
                // stop the others from being enabled.
                foreach (USBInstanceInfoData deviceInstance in usbPinvokeLayer.ScanUsbDeviceList(game, false))
                {
                    if (deviceInstance == null)
                        continue;
                    try
                    {
                        if (DeviceShouldBeIgnored(deviceInstance.usbInfoObject)) continue;
                        var isEnabled = usbPinvokeLayer.EnableDevice(deviceInstance.DeviceInfoSet,
                            deviceInstance.DevInfoData);
                        if (!isEnabled)
                        {
                            EvleviaLogger.Instance.Verbose(String.Format(
                                "[UsbProcessing.EnableDevice] ERROR: Unable to EnableDevice: " +
                                deviceInstance.usbInfoObject.Device.DeviceName + "\n"));
                        }
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n",
                            e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(String.Format("[UsbProcessing.ScanUsbDevicesThread] Exception:{0} \n",
                    e.Message));
                // The finally below still runs first, so the services are started again before
                // this exception reaches the caller.
                throw;
            }
            finally
            {
                try
                {
                    ChangeDevRegState("USBSTOR", DeviceRegistryState.Start);
                    RenameInfFiles(UsbServices.USBSTOR, DeviceRegistryState.Start);

                    ChangeDevRegState("usbaudio", DeviceRegistryState.Start);
                    RenameInfFiles(UsbServices.UsbAudio, DeviceRegistryState.Start);

                    ChangeDevRegState("usbvideo", DeviceRegistryState.Start);
                    RenameInfFiles(UsbServices.UsbVideo, DeviceRegistryState.Start);
                }
                catch (Exception e)
                {
                    EvleviaLogger.Instance.Verbose(String.Format("[Finally] Exception:{0} \n",
                        e.Message));
                    // An exception here replaces any exception already propagating from the try
                    // block.
                    throw;
                }
            }

        }
    }
}
