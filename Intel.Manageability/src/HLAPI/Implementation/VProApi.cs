/*
 * Holds the verification table's type and size, plus masks and shift offsets for reading packed
 * fields out of its UInt32 values. A field is read as (value & MASK) >> OFFSET; masks that have no
 * offset start at bit 0. The MCH, ICH and NETWORK 1 PCI location masks share one layout.
 */
using System;

namespace HLAPI.Implementation
{
    static class VProApi
    {
        /// <summary>
        /// VPRO Verification Table 131
        /// </summary>
        public const uint VPRO_VERIFICATION_TABLE_TYPE = 131;  // Table id 
        /// <summary>
        /// Evaluates to 72.
        /// </summary>
        public const Int32 TABLE_131_SIZE = 18 * 4;

        /// <summary>
        /// MCH 1
        /// </summary>
        public const UInt32 MCH_1_FUNCTION_NUMBER_PCI_DEVICE = 0x07;
        /// <summary>
        /// PCI location layout, the same for ICH and NETWORK 1: function in bits 0-2, device in
        /// bits 3-7 (0xF8), bus in bits 8-15 (0xFF00), and device ID in bits 16-31. For example,
        /// 0x123401F9 gives function 1, device 31, bus 1 and ID 0x1234.
        /// </summary>
        public const Int32 MCH_1_DEVICE_NUMBER_PCI_DEVICE_OFFSET = 3;
        public const UInt32 MCH_1_DEVICE_NUMBER_PCI_DEVICE = 0x1F << MCH_1_DEVICE_NUMBER_PCI_DEVICE_OFFSET;
        public const Int32 MCH_1_BUS_NUMBER_PCI_DEVICE_OFFSET = 8;
        public const UInt32 MCH_1_BUS_NUMBER_PCI_DEVICE = 0xFF << MCH_1_BUS_NUMBER_PCI_DEVICE_OFFSET;
        public const Int32 MCH_1_DEVICE_IDENTIFICATION_NUMBER_OFFSET = 16;
        /// <summary>
        /// The u suffix keeps the shift unsigned. As an int, 0xFFFF &lt;&lt; 16 is negative and
        /// cannot be assigned to a UInt32 constant.
        /// </summary>
        public const UInt32 MCH_1_DEVICE_IDENTIFICATION_NUMBER = 0xFFFFu << MCH_1_DEVICE_IDENTIFICATION_NUMBER_OFFSET;

        /// <summary>
        /// ICH 1 
        /// </summary>
        public const UInt32 ICH_1_FUNCTION_NUMBER_PCI_DEVICE = 0x07;
        public const Int32 ICH_1_DEVICE_NUMBER_PCI_DEVICE_OFFSET = 3;
        public const UInt32 ICH_1_DEVICE_NUMBER_PCI_DEVICE = 0x1F << ICH_1_DEVICE_NUMBER_PCI_DEVICE_OFFSET;
        public const Int32 ICH_1_BUS_NUMBER_PCI_DEVICE_OFFSET = 8;
        public const UInt32 ICH_1_BUS_NUMBER_PCI_DEVICE = 0xFF << ICH_1_BUS_NUMBER_PCI_DEVICE_OFFSET;
        public const Int32 ICH_1_DEVICE_IDENTIFICATION_NUMBER_OFFSET = 16;
        public const UInt32 ICH_1_DEVICE_IDENTIFICATION_NUMBER = 0xFFFFu << ICH_1_DEVICE_IDENTIFICATION_NUMBER_OFFSET;

        /// <summary>
        /// ME 1 
        /// </summary>
        public const UInt32 ME_1_ENABLED = 0x01;

        /// <summary>
        /// ME 2 
        /// </summary>
        public const UInt32 ME_2_FW_MINOR_VERSION = 0xFFFF;
        /// <summary>
        /// Minor version sits in the low 16 bits and major version in the high 16.
        /// </summary>
        public const Int32 ME_2_FW_MAJOR_VERSION_OFFSET = 16;
        public const UInt32 ME_2_FW_MAJOR_VERSION = 0xFFFFu << ME_2_FW_MAJOR_VERSION_OFFSET;


        /// <summary>
        /// ME 3 
        /// </summary>
        public const UInt32 ME_3_FW_BUILD_NUMBER = 0xFFFF;
        /// <summary>
        /// Build number sits in the low 16 bits and hotfix number in the high 16.
        /// </summary>
        public const Int32 ME_3_FW_HOTFIX_NUMBER_OFFSET = 16;
        public const UInt32 ME_3_FW_HOTFIX_NUMBER = 0xFFFFu << ME_3_FW_HOTFIX_NUMBER_OFFSET;

        /// <summary>
        /// TPM 
        /// </summary>
        public const Int32 TPM_MAJOR_TCG_VERSION_OFFSET = 16;
        /// <summary>
        /// Major TCG version occupies bits 16-23 and minor occupies bits 24-31. Only the 24-bit
        /// shift needs the u suffix, since 0xFF &lt;&lt; 16 still fits in a positive int.
        /// </summary>
        public const UInt32 TPM_MAJOR_TCG_VERSION = 0xFF << TPM_MAJOR_TCG_VERSION_OFFSET;
        public const Int32 TPM_MINOR_TCG_VERSION_OFFSET = 24;
        public const UInt32 TPM_MINOR_TCG_VERSION = 0xFFu << TPM_MINOR_TCG_VERSION_OFFSET;

        /// <summary>
        /// NETWORK 1
        /// </summary>
        public const UInt32 NETWORK_1_FUNCTION_NUMBER_PCI_DEVICE = 0x07;
        public const Int32 NETWORK_1_DEVICE_NUMBER_PCI_DEVICE_OFFSET = 3;
        public const UInt32 NETWORK_1_DEVICE_NUMBER_PCI_DEVICE = 0x1F << NETWORK_1_DEVICE_NUMBER_PCI_DEVICE_OFFSET;
        public const Int32 NETWORK_1_BUS_NUMBER_PCI_DEVICE_OFFSET = 8;
        public const UInt32 NETWORK_1_BUS_NUMBER_PCI_DEVICE = 0xFF << NETWORK_1_BUS_NUMBER_PCI_DEVICE_OFFSET;
        public const Int32 NETWORK_1_DEVICE_IDENTIFICATION_NUMBER_OFFSET = 16;
        public const UInt32 NETWORK_1_DEVICE_IDENTIFICATION_NUMBER = 0xFFFFu << NETWORK_1_DEVICE_IDENTIFICATION_NUMBER_OFFSET;

        /// <summary>
        /// NETWORK 2
        /// </summary>
        public const UInt32 NETWORK_2_WIRED_RESERVED = 0xFFFF;
        /// <summary>
        /// The wired part is in the low 16 bits and the wireless part in the high 16; NETWORK_3
        /// spans all 32 bits.
        /// </summary>
        public const Int32 NETWORK_2_WIRELESS_RESERVED_OFFSET = 16;
        public const UInt32 NETWORK_2_WIRELESS_RESERVED = 0xFFFFu << NETWORK_2_WIRELESS_RESERVED_OFFSET;

        /// <summary>
        /// NETWORK 3
        /// </summary>
        public const UInt32 NETWORK_3_WIRELESS_RESERVED = 0xFFFFFFFF;

        /// <summary>
        /// BIOS 7
        /// </summary>
        public const Int32 BIOS_SUPPORTED_VA_OFFSET = 7;
        /// <summary>
        /// 0x07 &lt;&lt; 7 is 0x380, a three-bit field in bits 7-9.
        /// </summary>
        public const UInt32 BIOS_SUPPORTED_VA = 0x07 << BIOS_SUPPORTED_VA_OFFSET;

        /// <summary>
        /// BIOS 15
        /// </summary>
        public const UInt32 BIOS_HIGHEST_VA_2_6 = 0;
        /// <summary>
        /// Like BIOS_HIGHEST_VA_2_6, this is a plain value to compare a field against, not a mask.
        /// </summary>
        public const UInt32 BIOS_HIGHEST_VA_3_0 = 1;
    }
}
