/*
 * Plain record of one device's identifiers: a text DeviceID, 32-bit vendor, subvendor and
 * subsystem numbers, and single-byte revision and class fields.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class FieldReplaceableUnit
    {
        public string DeviceID { get; set; }
        public uint DeviceLocation { get; set; }
        public uint VendorID { get; set; }
        public uint SubvendorID { get; set; }
        public uint SubsystemID { get; set; }
        public byte RevisionID { get; set; }
        public byte ProgIf { get; set; }
        public byte Subclass { get; set; }
        public byte ClassCode { get; set; }
    }
}
