/*
 * Holds the numeric values for the interop calls in NativeMethods, grouped by the function or
 * field they feed.
 */
namespace Intel.EVLEVIA.UsbBlocker.Service.pinvoke
{
    class WinConstants
    {
        /// <summary>
        /// One pack value shared by every NativeMethods structure marked with it, so changing it
        /// changes all of their layouts at once.
        /// </summary>
        public const int SetupApiStructPack = 1;
        public const int MAX_PATH = 260;
        public const int LINE_LEN = 256;

        /// <summary>
        /// DIGCF_ flags for SetupDiGetClassDevs, combined with bitwise OR, for example to get
        /// present devices of every class.
        /// </summary>
        public const uint DIGCF_PRESENT = 0x00000002;
        public const uint DIGCF_ALLCLASSES = 0x00000004;

        /// <summary>
        /// InstallFunction value for SP_CLASSINSTALL_HEADER and SetupDiCallClassInstaller when a
        /// device's state is changed.
        /// </summary>
        public const int DIF_PROPERTYCHANGE = 18;

        /// <summary>
        /// The DICS_FLAG_ values go in SP_PROPCHANGE_PARAMS.Scope, and the other DICS_ values go in
        /// StateChange.
        /// </summary>
        public const int DICS_FLAG_GLOBAL = 0x00000001;
        public const int DICS_FLAG_CONFIGSPECIFIC = 0x00000002;
        public const int DICS_ENABLE = 0x00000001;
        public const int DICS_DISABLE = 0x00000002;
        public const int DICS_PROPCHANGE = 0x00000003;
        public const int DICS_STOP = 0x00000005;
        public const int DICS_START = 0x00000004;
        public const uint SPDRP_DEVICEDESC = 0x00000000;     // DeviceDesc (R/W)
        public const uint SPDRP_HARDWAREID = 0x00000001;     // HardwareID (R/W)
        public const uint SPDRP_COMPATIBLEIDS = 0x00000002;  // CompatibleIDs (R/W)
        public const uint SPDRP_SERVICE = 0x00000004;  // Service (R/W)
        public const uint SPDRP_CLASS = 0x00000007;  // Class (R--tied to ClassGUID)
        public const uint SPDRP_CONFIGFLAGS = 0x0000000A;  // ConfigFlags (R/W)
        public const uint SPDRP_CAPABILITIES = 0x0000000F;  // Capabilities (R)

        /// <summary>
        /// Problem codes compared with the problem number that CM_Get_DevNode_Status returns when
        /// the status has DN_HAS_PROBLEM set.
        /// </summary>
        public const int CM_PROB_DEVICE_NOT_THERE = 24;
        public const int CM_PROB_REGISTRY = 0x13;

        public const int DN_HAS_PROBLEM = 0x00000400;
        public const int CM_PROB_FAILED_INSTALL = 28;
        public const int CM_PROB_DISABLED = 22;
        public const int CM_PROB_NOT_CONFIGURED = 1;
        public const int CM_PROB_DISABLED_SERVICE = 32;

        public static int CR_NO_SUCH_DEVNODE = 13;
        /// <summary>
        /// CONFIGRET results of the CM_* functions; any value other than CR_SUCCESS means the call
        /// failed.
        /// </summary>
        public const uint CR_SUCCESS = 0;
        public const int CM_LOCATE_DEVNODE_NORMAL = 0x00000000;
        public const int CM_REENUMERATE_ASYNCHRONOUS = 0x00000004;
        public const int CM_REENUMERATE_SYNCHRONOUS = 0x00000001;
        public const int CM_REENUMERATE_RETRY_INSTALLATION = 0x00000002;

        public const uint CM_DEVCAP_UNIQUEID = 0x00000010;

        // This is an invalid handle value constant to verify if the handle is valid.
        public const long INVALID_HANDLE_VALUE = -1L;

        public static uint DEVPKEY_Device_Address { get; set; }
    }
}
