/*
 * Turns one enumerated device's driver class name, service name and numeric class ID into a
 * UsbDevice with a determined category, then decides from a UsbPolicy whether to block it. The
 * constructor stores the raw values and classifies the device once. The blocking overloads first
 * look for the device's instance ID in an allow list and consult the policy only when the ID is
 * absent. Categories with no policy flag, such as Hub or HumanInterfaceDevice, are never blocked.
 */
namespace Intel.EVLEVIA.UsbBlocker.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Intel.EVLEVIA.UsbBlocker.Common;

    public class UsbInfoObject
    {
        public UsbDevice Device { get; private set; }

        /// <summary>
        /// Numeric device class ID, compared with the integer values of UsbDevice.DeviceClassId
        /// only after every name-based rule in DetermineId has failed.
        /// </summary>
        public int ClassId { get; private set; }

        public string DeviceClass { get; private set; }

        public string DeviceService { get; private set; }

        public bool GameDevice { get; private set; }

        /// <summary>
        /// The three stores must come before the UsbDevice is built, because DetermineId reads
        /// DeviceClass, DeviceService and ClassId from the properties; if they came after it,
        /// DetermineId would see null and 0 instead of the real values.
        /// </summary>
        public UsbInfoObject(string deviceInstanceId, string hardwareId, string deviceName, int classId, string deviceClass, string deviceService, bool gameDevice)
        {
            this.DeviceService = deviceService;
            this.DeviceClass = deviceClass;
            this.ClassId = classId;
            this.GameDevice = gameDevice;
            this.Device = new UsbDevice(deviceName, deviceInstanceId, hardwareId, DetermineId(deviceName, deviceService));
        }

        /// <summary>
        /// Allow-listed devices are matched by exact, case-sensitive DeviceInstanceId equality and
        /// are never blocked; an empty list leaves the decision to the policy, and a null list
        /// throws.
        /// </summary>
        public bool BlockThisDevice(UsbPolicy policy, List<UsbDevice> whitelist)
        {
            foreach (UsbDevice device in whitelist)
            {
                if (device.DeviceInstanceId == Device.DeviceInstanceId)
                {
                    return false;
                }
            }

            return this.BlockThisDevice(policy);
        }

        /// <summary>
        /// Same rule as the UsbDevice overload, but here the allow list holds bare instance ID
        /// strings.
        /// </summary>
        public bool BlockThisDevice(UsbPolicy policy, List<string> whitelist)
        {            
            if (!whitelist.Any(deviceId => deviceId == Device.DeviceInstanceId))
            {
                return this.BlockThisDevice(policy);
            }

            return false;
        }

        /// <summary>
        /// The rules run in a fixed order and the first match wins: driver class names first, then
        /// service names, then the numeric ClassId, with Unknown as the fallback. Names are
        /// compared case-insensitively. Because usbccgp is tested third, a composite device reports
        /// Hub even when its class is Bluetooth or Net. A null deviceService throws here unless the
        /// class is Media or Image.
        /// </summary>
        private UsbDevice.DeviceClassId DetermineId(string deviceName, string deviceService)
        {
            if (String.Compare(this.DeviceClass, "Media", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.Video;
            }
            else if (String.Compare(this.DeviceClass, "Image", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // For example, class Image with service usbscan gives Printer, and the same class
                // with any other service, or with none, gives Video.
                if (!"usbscan".Equals(deviceService, StringComparison.InvariantCultureIgnoreCase))
                {
                    return UsbDevice.DeviceClassId.Video;
                }

                return UsbDevice.DeviceClassId.Printer;
            }
            else if (deviceService.Equals("usbccgp", StringComparison.InvariantCultureIgnoreCase))
            {
                return UsbDevice.DeviceClassId.Hub;
            }
            else if (String.Compare(this.DeviceClass, "Bluetooth", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.Communication;
            }
            else if (String.Compare(this.DeviceClass, "Net", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // The test is case-insensitive, so a Net device named Wireless LAN Adapter gives
                // WirelessController, and a Net device without that word gives Communication. A
                // null deviceName throws here.
                if (!deviceName.ToLowerInvariant().Contains("wireless"))
                {
                    return UsbDevice.DeviceClassId.Communication;
                }

                return UsbDevice.DeviceClassId.WirelessController;
            }
            else if (String.Compare(this.DeviceClass, "SmartCardReader", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.SmartCard;
            }
            else if (String.Compare(this.DeviceClass, "Infrared", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.ApplicationSpecific;
            }
            else if (String.Compare(this.DeviceClass, "Printer", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.Printer;
            }
            else if (String.Compare(this.DeviceClass, "WCEUSBS", StringComparison.InvariantCultureIgnoreCase) == 0 || String.Compare(this.DeviceClass, "WCEUSBSH", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.Miscellaneous;
            }
            else if (String.Compare(this.DeviceClass, "PNPPrinters", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.Printer;
            }
            else if (String.Compare(this.DeviceClass, "MTD", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.MassStorage;
            }
            else if (String.Compare(this.DeviceClass, "Biometric", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.ContentSecurity;
            }
            else if (String.Compare(this.DeviceClass, "Volume", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.MassStorage;
            }
            else if (String.Compare(this.DeviceService, "USBSTOR", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UsbDevice.DeviceClassId.MassStorage;
            }
            else if (this.DeviceService.ToUpperInvariant().Contains("WCEUSB"))
            {
                return UsbDevice.DeviceClassId.Miscellaneous;
            }
            else if (this.DeviceService.ToUpperInvariant().Contains("IRBUS") || this.DeviceService.ToUpperInvariant().Contains("USBCIR"))
            {
                return UsbDevice.DeviceClassId.ApplicationSpecific;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.MassStorage)
            {
                return UsbDevice.DeviceClassId.MassStorage;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.Audio)
            {
                return UsbDevice.DeviceClassId.Audio;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.PhysicalInterfaceDevice)
            {
                return UsbDevice.DeviceClassId.PhysicalInterfaceDevice;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.HumanInterfaceDevice)
            {
                return UsbDevice.DeviceClassId.HumanInterfaceDevice;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.Communication || this.ClassId == (int)UsbDevice.DeviceClassId.CDCData)
            {
                return UsbDevice.DeviceClassId.Communication;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.Image)
            {
                return UsbDevice.DeviceClassId.Image;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.Printer)
            {
                return UsbDevice.DeviceClassId.Printer;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.SmartCard)
            {
                return UsbDevice.DeviceClassId.SmartCard;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.ContentSecurity)
            {
                return UsbDevice.DeviceClassId.ContentSecurity;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.Video)
            {
                return UsbDevice.DeviceClassId.Video;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.PersonalHealthcare)
            {
                return UsbDevice.DeviceClassId.PersonalHealthcare;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.WirelessController)
            {
                return UsbDevice.DeviceClassId.WirelessController;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.Miscellaneous)
            {
                return UsbDevice.DeviceClassId.Miscellaneous;
            }
            else if (this.ClassId == (int)UsbDevice.DeviceClassId.ApplicationSpecific)
            {
                return UsbDevice.DeviceClassId.ApplicationSpecific;
            }
            else
            {
                return UsbDevice.DeviceClassId.Unknown;
            }
        }

        /// <summary>
        /// Each category is blocked only when its own policy flag is true; the branches test
        /// distinct categories, so their order does not change the result. Hub,
        /// HumanInterfaceDevice and any other category without a branch here always give false.
        /// </summary>
        internal bool BlockThisDevice(UsbPolicy policy)
        {
            if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.MassStorage) && policy.MassStorage)
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.Audio) && policy.Audio)
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.Communication) && policy.Communications)
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.PhysicalInterfaceDevice) && policy.PhysicalInterfaceDev)
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.Image) && policy.Image)
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.Printer) && policy.Printer)
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.SmartCard) && (policy.SmartCard))
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.ContentSecurity) && (policy.ContentSecurity))
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.Video) && (policy.Video))
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.PersonalHealthcare) && (policy.PersonalHealthcare))
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.WirelessController) && (policy.WirelessController))
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.Miscellaneous) && (policy.Miscellaneous))
            {
                return true;
            }
            else if ((this.Device.DeterminedId == UsbDevice.DeviceClassId.ApplicationSpecific) && (policy.ApplicationSpecific))
            {
                return true;
            }
            else if ((!this.Device.DeviceName.ToLowerInvariant().Contains("usb hub")) && (this.Device.DeterminedId == UsbDevice.DeviceClassId.Unknown) && (!policy.None))
            {
                return true;
            }

            return false;
        }
    }
}
