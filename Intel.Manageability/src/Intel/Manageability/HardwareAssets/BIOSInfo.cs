/*
 * Vendor, version and release date strings for the BIOS, plus one boolean per characteristic.
 * Every flag starts false, so an unset flag looks the same as one reported as absent.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class BIOSInfo
    {
        public string Vendor { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Kept as text; nothing here parses it or checks its format.
        /// </summary>
        public string ReleaseDate { get; set; }
        /// <summary>
        /// Nothing ties this flag to the others; each one is set on its own.
        /// </summary>
        public bool BIOS_characteristics_not_supported { get; set; }
        public bool ISA { get; set; }
        public bool MCA { get; set; }
        public bool EISA { get; set; }
        public bool PCI { get; set; }
        public bool PC_card { get; set; }
        public bool PnP { get; set; }
        public bool APM { get; set; }
        public bool BIOS_upgradeable { get; set; }
        public bool BIOS_shadowing_allowed { get; set; }
        public bool VL_VESA { get; set; }
        public bool ESCD { get; set; }
        public bool CD_Boot { get; set; }
        public bool Selectable_boot { get; set; }
        public bool BIOS_ROM_socketed { get; set; }
        public bool Boot_from_PC_card { get; set; }
        public bool EDD_spec { get; set; }
        public bool NEC_PC_98 { get; set; }
    }
}
