/*
 * Mutable record that pairs a device's info set handle and untyped device data with its status,
 * classification and connection state.
 */
namespace Intel.EVLEVIA.UsbBlocker.Service
{
    using System;

    public class USBInstanceInfoData
    {
        public uint Status { get; set; }

        public IntPtr DeviceInfoSet { get; set; }

        public object DevInfoData { get; set; }

        public UsbInfoObject usbInfoObject { get; set; }

        public bool Connected { get; set; }
    }
}
