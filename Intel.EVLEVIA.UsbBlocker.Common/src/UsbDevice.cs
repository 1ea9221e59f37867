using System;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.UsbBlocker.Common
{
    /// <summary>
    /// A USB device as the blocker lists it: its name, instance id and the class it was put in.
    /// Two devices are the same device when their instance ids are equal.
    /// </summary>
    public class UsbDevice
    {
        /// <summary>
        /// Device classes; the values are the USB class codes, so a device's class code can be
        /// compared with them.
        /// </summary>
        public enum DeviceClassId
        {
            Unknown = 0x00,
            Audio = 0x01,
            Communication = 0x02,
            HumanInterfaceDevice = 0x03,
            PhysicalInterfaceDevice = 0x05,
            Image = 0x06,
            Printer = 0x07,
            MassStorage = 0x08,
            Hub = 0x09,
            CDCData = 0x0A,
            SmartCard = 0x0B,
            ContentSecurity = 0x0D,
            Video = 0x0E,
            PersonalHealthcare = 0x0F,
            WirelessController = 0xE0,
            Miscellaneous = 0xEF,
            ApplicationSpecific = 0xFE,

            // The names the UI uses.
            USBAudioDevice = Audio,
            USBCommnDevice = Communication,
            USBJoystick = PhysicalInterfaceDevice,
            USBImageDevice = Image,
            USBPrinterDevice = Printer,
            USBStorageDevice = MassStorage,
            USBCdcDataDevice = CDCData,
            USBSmartCardDevice = SmartCard,
            USBContentSecurityDevice = ContentSecurity,
            USBVideoDevice = Video,
            USBHealthCareDevice = PersonalHealthcare,
            USBWirelessControllerDevice = WirelessController,
            USBMiscellaneousDevice = Miscellaneous,
            USBApplicationSpecificDevice = ApplicationSpecific
        }

        public UsbDevice()
        {
        }

        public UsbDevice(string deviceName, string deviceInstanceId, DeviceClassId determinedId)
            : this(deviceName, deviceInstanceId, null, determinedId)
        {
        }

        public UsbDevice(string deviceName, string deviceInstanceId, string hardwareId, DeviceClassId determinedId)
        {
            DeviceName = deviceName;
            DeviceInstanceId = deviceInstanceId;
            HardwareId = hardwareId;
            DeterminedId = determinedId;
        }

        [XmlElement("DeviceName")]
        public string DeviceName { get; set; }

        [XmlElement("DeviceInstanceId")]
        public string DeviceInstanceId { get; set; }

        [XmlElement("HardwareId")]
        public string HardwareId { get; set; }

        [XmlElement("DeterminedId")]
        public DeviceClassId DeterminedId { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as UsbDevice;
            return other != null && string.Equals(DeviceInstanceId, other.DeviceInstanceId, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return DeviceInstanceId == null ? 0 : DeviceInstanceId.GetHashCode();
        }
    }
}
