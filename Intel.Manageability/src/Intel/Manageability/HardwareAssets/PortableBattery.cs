/*
 * Holds descriptive data for one portable battery as plain settable properties, with no logic or
 * validation. Text and numeric fields are stored side by side exactly as callers assign them.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class PortableBattery
    {
        public string Location { get; set; }
        public string Manufacturer { get; set; }
        public string ManufactureDate { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceName { get; set; }
        public string SBDSVersionNumber { get; set; }
        public string SBDSManufactureDate { get; set; }
        public string SBDSDeviceChemistry { get; set; }
        public byte DeviceChemistryX { get; set; }
        public uint DesignCapacity { get; set; }
        public uint DesignVoltage { get; set; }
        public byte MaximumErrorInBatteryData { get; set; }
        public uint SBDSSerialNumber { get; set; }
        /// <summary>
        /// DesignCapacityMultiplier sits beside DesignCapacity, but nothing here combines the two,
        /// so any scaling is left to the code that reads them.
        /// </summary>
        public byte DesignCapacityMultiplier { get; set; }
        public uint OEMSpecific { get; set; }
    }
}
