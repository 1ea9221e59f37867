/*
 * Defines the numeric codes used when reading hardware asset data: bit flags for BIOS
 * characteristics, byte sizes of fields, asset table types and asset failure kinds. Each BIOS flag
 * is a single bit, so one characteristics word can carry several flags at once and each is tested
 * with a bitwise AND.
 */
namespace Intel.Manageability.HardwareAssets
{
    /// <summary>
    /// Represents the Bios characterstics.
    /// </summary>
    internal enum BiosCharacteristics : uint
    {
        /// <summary>
        /// Each member is one bit, starting at bit 2; for example, a word of 0x00000090 sets
        /// ISA_supported (0x10) and PCI_supported (0x80).
        /// </summary>
        Unknown = 0x00000004,
        BIOS_characteristics_not_supported = 0x00000008,
        ISA_supported = 0x00000010,
        MCA_supported = 0x00000020,
        EISA_supported = 0x00000040,
        PCI_supported = 0x00000080,
        PC_card_supported = 0x00000100,
        PnP_supported = 0x00000200,
        APM_supported = 0x00000400,
        BIOS_upgradeable = 0x00000800,
        BIOS_shadowing_allowed = 0x00001000,
        VL_VESA_supported = 0x00002000,
        ESCD_supported = 0x00004000,
        Boot_from_CD_supported = 0x00008000,
        Selectable_boot_supported = 0x00010000,
        BIOS_ROM_socketed = 0x00020000,
        Boot_from_PC_card_supported = 0x00040000,
        EDD_spec_supported = 0x00080000,
        Int13h_floppy_for_NEC_9800_supported = 0x00100000,
        Int13h_floppy_for_Toshiba_supported = 0x00200000,
        Int13h_5_25_in_360_kb_floppy_supported = 0x00400000,
        Int13h_5_25_in_1_2_mb_floppy_supported = 0x00800000,
        Int13h_3_5_in_720_kb_floppy_supported = 0x01000000,
        Int13h_3_5_in_2_88_mb_floppy_supported = 0x02000000,
        Int5h_print_screen_services_supported = 0x04000000,
        Int9h_8042_keyboard_services_supported = 0x08000000,
        Int14h_serial_services_supported = 0x10000000,
        Int17h_printer_services_supported = 0x20000000,
        Int10h_CGA_and_mono_video_supported = 0x40000000,
        /// <summary>
        /// This top bit, 0x80000000, is beyond the range of int, which is why the enum's underlying
        /// type is uint.
        /// </summary>
        NEC_PC_98 = 0x80000000
    }

    /// <summary>
    /// Represents the size in bytes of a parameter.
    /// </summary>
    public enum CommonAssetSize
    {
        /// <summary>
        /// Values are byte counts, for example SizeOfInt32 is 4 bytes and MaxUUIDSize is 16 bytes.
        /// </summary>
        sizeOfInt8 = 1,
        SizeOfInt16 = 2,
        SizeOfInt32 = 4,
        SizeOfInt64 = 8,
        MaxUUIDSize = 16,
        CommonByteArrayLength = 65,
        CommonPaddingSize = 2
    }

    /// <summary>
    /// Represents the Asset types.
    /// </summary>
    public enum AssetType
    {
        /// <summary>
        /// Values are explicit and consecutive from 0, so AssetType_Invalid is also the default
        /// value of an unassigned AssetType.
        /// </summary>
        AssetType_Invalid = 0,
        AssetType_All = 1,
        AssetType_BIOS = 2,
        AssetType_ComputerSystem = 3,
        AssetType_Baseboard = 4,
        AssetType_Processor = 5,
        AssetType_MemoryModule = 6,
        AssetType_FRU = 7,
        AssetType_MediaDevice = 8,
        AssetType_PortableBattery = 9,
        AssetType_VproVerificationTable = 10,
        AssetType_AmtInformation = 11
    }


    public enum HardwareAssetFailure
    {
        GeneralError,
        DataMissing
    }
}
