/*
 * Exposes USB blocking control as a WMI class whose enumeration yields one instance, keyed 0, that
 * reports whether driver-update search is enabled. Its tasks turn flat WMI arguments (boolean
 * flags and parallel arrays) into UsbPolicy and UsbDevice objects and pass them to
 * Imports.Processing, the IUsbBlocker. The tasks that change state (disable driver-update search,
 * set whitelist, set policy, allow once, allow always) run through SafeRunWmiTask with the
 * converted service password and the admin-only and password-protected flags.
 * CheckUsbDeviceInstalled takes no password, catches its own exceptions and returns a status code
 * itself.
 */
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.UsbBlocker.Service.WMI;
using Intel.EVLEVIA.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Management.Instrumentation;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    /// <summary>
    /// class represent UsbBlocking management object type in root\EVLEVIA name space
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_UsbBlocking", Singleton = false)]
    public class EVLEVIA_UsbBlocking : WmiImportedBase<UsbBlockingImports>
    {
        /// <summary>
        /// WMI rebinds an instance through this constructor from its Id key alone, so
        /// IsSearchForDriversUpdatesEnabled keeps its default value on an instance built this way.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_UsbBlocking([ManagementName("Id")]int id)
        {
            Id = id;
        }

        /// <summary>
        /// Will enumerate UsbBlocking information
        /// </summary>
        /// <returns>IEnumerable of UsbBlocking</returns>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_UsbBlocking> Enumerate()
        {
            // The instance is built inside try so that an exception from reading Processing is
            // logged instead of reaching the WMI client; the yield sits outside because C# forbids
            // yield return inside a try block that has a catch clause.
            EVLEVIA_UsbBlocking item = null;
            try
            {
                item = new EVLEVIA_UsbBlocking(0)
                {
                    IsSearchForDriversUpdatesEnabled = Imports.Processing.IsSearchForDriversUpdatesEnabled,
                };
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            // When construction failed, item is still null and the enumeration yields nothing
            // rather than a null instance.
            if (item != null)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Will disable search for driver updates in the system.
        /// </summary>
        [ManagementTask]
        public static int DisableSearchForDriversUpdates(char[] servicePassword)
        {
            // The password is converted to a secure string before the call, and the method returns
            // the status code that SafeRunWmiTask produces.
            return SafeRunWmiTask(() => Imports.Processing.DisableSearchForDriversUpdates(),
                SecurityUtils.ConvertToSecureString(ref servicePassword),
                isAdmin: true,
                passwordProtected: true);
        }

        /// <summary>
        /// Will set the list of devices that are allowed.
        /// </summary>
        [ManagementTask]
        public int SetWhitelist(
            string[] deviceInstanceIds,
            string[] deviceNames,
            int[] deviceTypes, char[] servicePassword)
        {
            // The three arrays are parallel, so index i in each describes one device; any length
            // mismatch returns InvalidParameter before SafeRunWmiTask is called.
            if (deviceInstanceIds.Length != deviceNames.Length || deviceInstanceIds.Length != deviceTypes.Length)
            {
                return ((int)ManagementStatus.InvalidParameter);
            }

            return SafeRunWmiTask(() =>
            {
                // Example: ids ["A","B"], names ["Cam","Key"] and types [5,3] give two devices,
                // ("Cam","A",5) and ("Key","B",3); the name comes first in the constructor, and
                // each int is cast straight to DeviceClassId.
                var whitelist = deviceInstanceIds.Select((usbName, i) => new UsbDevice(deviceNames[i], usbName, (UsbDevice.DeviceClassId)deviceTypes[i])).ToList();
                Imports.Processing.SetWhiteList(whitelist);
            }, SecurityUtils.ConvertToSecureString(ref servicePassword), isAdmin: true, passwordProtected: true);
        }

        /// <summary>
        /// Will request to set security policy on the system.
        /// </summary>
        [ManagementTask]
        public int SetPolicy(bool audio,
            bool communications,
            bool physicalInterfaceDev,
            bool image,
            bool printer,
            bool massStorage,
            bool smartCard,
            bool contentSecurity,
            bool video,
            bool personalHealthcare,
            bool wirelessController,
            bool miscellaneous,
            bool applicationSpecific, char[] servicePassword)
        {
            return SafeRunWmiTask(() =>
            {
                // Each of the thirteen flags maps to the UsbPolicy property of the same name, so a
                // caller must send every flag to build the policy.
                var policy = new UsbPolicy()
                {
                    Audio = audio,
                    Communications = communications,
                    PhysicalInterfaceDev = physicalInterfaceDev,
                    Image = image,
                    Printer = printer,
                    MassStorage = massStorage,
                    SmartCard = smartCard,
                    ContentSecurity = contentSecurity,
                    Video = video,
                    PersonalHealthcare = personalHealthcare,
                    WirelessController = wirelessController,
                    Miscellaneous = miscellaneous,
                    ApplicationSpecific = applicationSpecific
                };
                Imports.Processing.SetPolicy(policy);
            }, SecurityUtils.ConvertToSecureString(ref servicePassword), isAdmin: true, passwordProtected: true);
        }

        /// <summary>
        /// Adds a single install instance to the white list for a specific period of time.
        /// </summary>
        [ManagementTask]
        public static int AllowUsbOnce(char[] servicePassword, string deviceId, out bool result)
        {
            // This overload returns the WMI task status and passes the bool from AllowOnce back
            // through result; addMessage is always true here.
            var status = SafeRunWmiTask(() => Imports.Processing.AllowOnce(deviceId, true),
            out result, Intel.EVLEVIA.Common.Unsafe.SecurityUtilsUnsafe.ConvertToSecureString(servicePassword), isAdmin: true, passwordProtected: true);
            return status;

        }

        /// <summary>
        /// Adds a class to the whitelist without expiration (always).
        /// </summary>
        [ManagementTask]
        public static int AllowUsbAlways(char[] servicePassword, string deviceId, out bool result)
        {
            // Works like AllowUsbOnce, but the device is passed to AllowAlways.
            var status = SafeRunWmiTask(() => Imports.Processing.AllowAlways(deviceId, true),
                out result, Intel.EVLEVIA.Common.Unsafe.SecurityUtilsUnsafe.ConvertToSecureString(servicePassword), isAdmin: true, passwordProtected: true);
            return status;

        }

        /// <summary>
        /// Will check if the USB device will be installed.
        /// </summary>
        /// <returns>Management status of the check.</returns>
        [ManagementTask]
        public int CheckUsbDeviceInstalled(
            bool audio,
            bool communications,
            bool physicalInterfaceDev,
            bool image,
            bool printer,
            bool massStorage,
            bool smartCard,
            bool contentSecurity,
            bool video,
            bool personalHealthcare,
            bool wirelessController,
            bool miscellaneous,
            bool applicationSpecific,
            string[] deviceInstanceIds,
            string[] deviceNames,
            int[] deviceTypes,
            out bool deviceInstalled)
        {
            try
            {
                // The out parameter is assigned first, because C# requires it to be set before the
                // early InvalidParameter return.
                deviceInstalled = false;

                // The policy under test comes from the arguments and is passed to the check with
                // the device list built below.
                var policy = new UsbPolicy()
                {
                    Audio = audio,
                    Communications = communications,
                    PhysicalInterfaceDev = physicalInterfaceDev,
                    Image = image,
                    Printer = printer,
                    MassStorage = massStorage,
                    SmartCard = smartCard,
                    ContentSecurity = contentSecurity,
                    Video = video,
                    PersonalHealthcare = personalHealthcare,
                    WirelessController = wirelessController,
                    Miscellaneous = miscellaneous,
                    ApplicationSpecific = applicationSpecific
                };

                // The same parallel-array length rule as SetWhitelist applies, but here the check
                // runs inside the try.
                if (deviceInstanceIds.Length != deviceNames.Length || deviceInstanceIds.Length != deviceTypes.Length)
                {
                    return ((int)ManagementStatus.InvalidParameter);
                }

                List<UsbDevice> devList = new List<UsbDevice>();
                // Builds the list with the same argument order as SetWhitelist: name, then
                // instance id, then the type cast to DeviceClassId.
                for (int i = 0; i < deviceInstanceIds.Length; i++)
                {
                    UsbDevice device = new UsbDevice(deviceNames[i], deviceInstanceIds[i], (UsbDevice.DeviceClassId)deviceTypes[i]);
                    devList.Add(device);
                }

                deviceInstalled = Imports.Processing.CheckUsbDeviceInstalled(policy, devList);
                // Zero is the success status, and the answer itself goes back to the caller
                // through deviceInstalled.
                return 0;
            }
            catch (Exception e)
            {
                // Any exception is logged, deviceInstalled is reset to false and Failed is
                // returned, so the WMI caller gets a status code instead of an exception.
                Imports.Logger.Error(e);
                deviceInstalled = false;
                return ((int)ManagementStatus.Failed);
            }
        }

        /// <summary>
        /// Search For Driver Updates enabled indication field.
        /// </summary>
        [ManagementProbe]
        public bool IsSearchForDriversUpdatesEnabled { get; private set; }

        /// <summary>
        /// Management key.
        /// </summary>
        [ManagementKey]
        public int Id { get; private set; }
    }
}
