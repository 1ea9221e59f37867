/*
 * Flags for which Intel AMT redirection and BIOS features are available, plus DataValid; every
 * flag is false until something sets it.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class AmtInformation
    {
        public bool DataValid { get; set; }
        public bool IDE_Redirection_available { get; set; }
        public bool SOL_available { get; set; }
        public bool BIOS_Reflash_available { get; set; }
        public bool BIOS_Boot_Into_Setup_Screen_available { get; set; }
        public bool BIOS_Pause_Before_Booting_available { get; set; }
        public bool BIOS_Boot_From_Floppy_available { get; set; }
        public bool BIOS_Boot_From_CD_available { get; set; }

        /// <summary>
        /// Console screen types with explicit numbers; Unknown is 0 and so is the default value.
        /// </summary>
        public enum BIOS_ScreenEnum
        {
            Unknown = 0,
            VT52 = 1,
            VT100 = 2,
            VT_UTF8 = 3,
            PC_ANSI = 4,
        }
    }
}
