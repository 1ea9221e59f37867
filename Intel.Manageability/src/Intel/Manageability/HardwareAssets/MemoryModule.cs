/*
 * Holds one memory module's inventory details, with the form factor and memory type as enums whose
 * numbers are set explicitly.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class MemoryModule
    {
        public string Manufacturer { get; set; }
        public string SerialNumber { get; set; }
        public string AssetTag { get; set; }
        public string PartNumber { get; set; }
        public string BankLabel { get; set; }
        public ulong Capacity { get; set; }
        public uint Speed { get; set; }
        public FormFactorEnum FormFactor { get; set; }
        public MemoryType Type { get; set; }

        /// <summary>
        /// Starts at 1 and has no member for 2, so the default FormFactor of 0 on a new
        /// MemoryModule matches no named value.
        /// </summary>
        public enum FormFactorEnum
        {
            Other = 1,
            SIMM = 3,
            SIP = 4,
            CHIP = 5,
            DIP = 6,
            ZIP = 7,
            Proprietary = 8,
            DIMM = 9,
            TSOP = 10,
            RowOfChips = 11,
            RIMM = 12,
            SODIMM = 13,
            SRIMM = 14,
            FB_DIMM = 15,
            Unknown = 16,
        }

        /// <summary>
        /// Unknown is 0, so it is the default Type. The numbers skip 24, and any unlisted number
        /// cast to this enum keeps its raw value.
        /// </summary>
        public enum MemoryType
        {
            Unknown = 0,
            Other = 1,
            DRAM = 2,
            Synchronous_DRAM = 3,
            Cache_DRAM = 4,
            EDO = 5,
            EDRAM = 6,
            VRAM = 7,
            SRAM = 8,
            RAM = 9,
            ROM = 10,
            FLASH = 11,
            EEPROM = 12,
            FEPROM = 13,
            EPROM = 14,
            CDRAM = 15,
            ThreeD_RAM = 16,
            SDRAM = 17,
            SGRAM = 18,
            RDRAM = 19,
            DDR = 20,
            DDR2 = 21,
            BRAM = 22,
            FB_DIMM = 23,
            FBD2 = 25,
        }
    }
}
