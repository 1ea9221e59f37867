/*
 * Groups a platform's vPro capability data under one outer class. That class holds a validity
 * flag, and its nested classes cover CPU, MCH, ICH, network, ME, TPM and BIOS capabilities. Three
 * of them derive from PciDevice, so they also carry a bus, device, function and ID number. The
 * outer class holds no instances of the nested classes, so callers create and fill each one
 * separately.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class VproVerificationTable
    {
        public bool TableValid { get; set; }

        public class CpuCapabilities
        {
            public bool VMX_enabled { get; set; }
            public bool SMX_enabled { get; set; }
            public bool LT_TXT_available { get; set; }
            public bool LT_TXT_enabled { get; set; }
            public bool VTx_available { get; set; }
            public bool VTx_enabled { get; set; }
        }

        /// <summary>
        /// Where a device sits on the PCI bus, and its device ID.
        /// </summary>
        public class PciDevice
        {
            public uint PCI_Device_Bus_Number { get; set; }
            public uint PCI_Device_Device_Number { get; set; }
            public uint PCI_Device_Function_Number { get; set; }
            public uint PCI_Device_ID_Number { get; set; }
        }

        public class MchCapabilities : PciDevice
        {
            public bool VTd_available { get; set; }
            public bool VTd_enabled { get; set; }
            public bool TXT_available { get; set; }
            public bool TXT_enabled { get; set; }
        }

        /// <summary>
        /// Adds nothing to PciDevice; its instances carry only the inherited PCI location and ID.
        /// </summary>
        public class IchCapabilities : PciDevice
        {
        }

        /// <summary>
        /// The three NIC values sit beside the inherited PCI location fields.
        /// </summary>
        public class NetworkDevices : PciDevice
        {
            public uint WiredNIC { get; set; }
            public uint WirelessNIC1 { get; set; }
            public uint WirelessNIC2 { get; set; }
        }

        public class MeCapabilities
        {
            /// <summary>
            /// FWVersion has a private setter, so this constructor is the only place it is
            /// assigned. It is never null after construction, and callers fill its fields in place
            /// rather than replacing it.
            /// </summary>
            public MeCapabilities()
            {
                FWVersion = new FirmwareVersion();
            }

            public bool MeEnabled { get; set; }
            public bool QST_FW_supported { get; set; }
            public bool ASF_FW_supported { get; set; }
            public bool AMT_FW_supported { get; set; }
            public FirmwareVersion FWVersion { get; private set; }

            public class FirmwareVersion
            {
                public uint MajorVersion { get; set; }
                public uint MinorVersion { get; set; }
                public uint Hotfix { get; set; }
                public uint Build { get; set; }
            }
        }

        public class TpmCapabilities
        {
            public bool TPM_on_board { get; set; }
            public bool TPM_enabled { get; set; }
            public uint TCG_Spec_Major_Version { get; set; }
            public uint TCG_Spec_Minor_Version { get; set; }
        }

        public class BiosCapabilities
        {
            public bool Can_Setup_VTx { get; set; }
            public bool Can_Setup_VTd { get; set; }
            public bool Can_Setup_TXT { get; set; }
            public bool Can_Setup_TPM { get; set; }
            public bool Can_Setup_ME { get; set; }
            public bool VA_Extensions { get; set; }
            public bool SPI_Flash_Reserves_Platform_Data_Region { get; set; }
            public VA_VersionEnum VA_Version { get; set; }
            /// <summary>
            /// Kept separately from VA_Version, and nothing here keeps the two in step.
            /// </summary>
            public uint Raw_VA_Version { get; set; }

            /// <summary>
            /// These members have no explicit values, so they are numbered 0, 1 and 2 in order.
            /// Inserting a member before Other would change Other's number.
            /// </summary>
            public enum VA_VersionEnum
            {
                VA_2_6,
                VA_3_0,
                Other,
            }
        }
    }
}
