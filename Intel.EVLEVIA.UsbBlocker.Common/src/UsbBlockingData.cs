using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.UsbBlocker.Common
{
    /// <summary>
    /// The USB blocker's part of the service data: the policy, the devices that are always
    /// allowed, the devices it blocked, and whether it is configured and has taken its first
    /// snapshot of the connected devices.
    /// </summary>
    public class UsbBlockingData
    {
        private readonly List<UsbDevice> _whiteList = new List<UsbDevice>();
        private readonly HashSet<string> _blockedDevices = new HashSet<string>();

        public UsbBlockingData()
        {
            Policy = new UsbPolicy();
        }

        public UsbBlockingData(UsbPolicy policy, List<UsbDevice> whiteList, bool usbBlockerConfigured)
        {
            Policy = policy;
            _whiteList.AddRange(whiteList);
            UsbBlockerConfigured = usbBlockerConfigured;
        }

        [XmlElement("Policy")]
        public UsbPolicy Policy { get; set; }

        [XmlArray("WhiteList")]
        [XmlArrayItem("UsbDevice")]
        public List<UsbDevice> WhiteList
        {
            get { return _whiteList; }
        }

        [XmlArray("BlockedDevices")]
        [XmlArrayItem("DeviceInstanceId")]
        public HashSet<string> BlockedDevices
        {
            get { return _blockedDevices; }
        }

        [XmlElement("UsbBlockerConfigured")]
        public bool UsbBlockerConfigured { get; set; }

        [XmlElement("SnapShotCompleted")]
        public bool SnapShotCompleted { get; set; }
    }
}
