using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.UsbBlocker.Common;
using System.Collections.Generic;

namespace Intel.EVLEVIA.UsbBlocker.Service
{
    public interface IUsbBlocker
    {
        /// <summary>
        /// Returns Policy
        /// </summary>
        UsbPolicy Policy { get; }

        /// <summary>
        /// Returns white list
        /// </summary>
        List<UsbDevice> WhiteList { get; }

        /// <summary>
        /// Returns the value of Search for driver updates
        /// </summary>
        bool IsSearchForDriversUpdatesEnabled { get; }

        /// <summary>
        /// Adds a device that was blocked to the white list for a single install period.
        /// </summary>
        /// <param name="usbDeviceId">USB device to add to the white list</param>
        /// <returns>true if operation passed, false otherwise</returns>
        bool AllowOnce(string usbDeviceId, bool addMessage);

        /// <summary>
        /// Adds a device to the whitelist without expiration (always).
        /// </summary>
        /// <param name="usbDeviceId">USB device to add to the white list</param>
        /// <returns>true if operation passed, false otherwise</returns>
        bool AllowAlways(string usbDeviceId, bool addMessage);

        /// <summary>
        /// Sets Policy
        /// </summary>
        void SetPolicy(UsbPolicy newPolicy);

        /// <summary>
        /// Sets the whitelist.
        /// </summary>
        void SetWhiteList(List<UsbDevice> whiteList);

        /// <summary>
        /// Returns the list of curretly connected USB devices.
        /// </summary>
        List<UsbDevice> GetConnectedDevices();

        /// <summary>
        /// Checks if a device will be installed or not.
        /// </summary>
        /// <returns>true if device will be installed false if it will be blocked</returns>
        bool CheckUsbDeviceInstalled(UsbPolicy newPolicy, List<UsbDevice> whiteList);

        /// <summary>
        /// Start scanning for new USB devices plug-in/pull-outs.
        /// </summary>
        void ScanUsbDevices(bool enable);

        /// <summary>
        /// Unregister from device interface notification.
        /// </summary>
        void RemoveDevice();

        /// <summary>
        /// Disables Search for driver updates in the system.
        /// </summary>
        void DisableSearchForDriversUpdates();

        /// <summary>
        /// Starts the USB blocker
        /// </summary>
        void StartUsbBlocker();

        /// <summary>
        /// Stops the USB blocker
        /// </summary>
        void StopUsbBlocker();
    }

    public interface IUsbPinvokeLayer
    {
        /// <summary>
        /// This function returns the USB's connected to the system.
        /// </summary>
        /// <returns>The list of connected usb's.</returns>
        List<UsbInfoObject> GetConnectedUsbDevices();

        /// <summary>
        /// This method invokes the SetupDi calls to determine the USB device list.
        /// This method does not depend on the 164 bit APIs to fetch device information.
        /// This method works for both 32 bit and 64 bit.
        /// </summary>
        /// <returns></returns>
        bool EnumUsbDevices();

        IEnumerable<USBInstanceInfoData> ScanUsbDeviceList(bool game, bool connected);

        bool BlockDevice(System.IntPtr intPtr, object devInfoDataObject);

        bool EnableDevice(System.IntPtr intPtr, object devInfoDataObject);

        void DestroyList(System.IntPtr intPtr);

        System.IntPtr InitializeDeviceList(bool game);

        USBInstanceInfoData FindDevice(string deviceId);

        bool EnableDeviceWithKnownService(USBInstanceInfoData deviceInstance);
    }
}
