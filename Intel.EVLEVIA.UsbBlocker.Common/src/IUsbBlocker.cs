using System.Collections.Generic;
using System.Security;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UsbBlocker.Common;

namespace Intel.EVLEVIA.UsbBlocker
{
    /// <summary>
    /// The USB blocker as the UI sees it: its policy, its always-allowed devices and the connected
    /// devices, read from and set in the service.
    /// </summary>
    public interface IUsbBlocker
    {
        IApplicationModel Application { get; }

        bool IsSearchForDriversUpdatesEnabled { get; }

        UsbPolicy GetPolicy();

        List<UsbDevice> GetWhiteList();

        List<UsbDevice> GetConnectedDevices();

        Status SetPolicy(UsbPolicy policy, SecureString password);

        Status SetWhiteList(List<UsbDevice> whiteList, SecureString password);

        /// <summary>
        /// True when the policy and whitelist would block a connected device that is not blocked
        /// now.
        /// </summary>
        bool CheckUsbDeviceInstalled(UsbPolicy policy, List<UsbDevice> whiteList);

        void DisableSearchForDriversUpdates(SecureString password);

        bool AllowUsbOnce(SecureString password, string deviceId);

        bool AllowUsbAlways(SecureString password, string deviceId);
    }
}
