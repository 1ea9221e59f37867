/*
 * Declares the Win32 interop layer for the blocker: marshalled layouts for SetupAPI structures and
 * P/Invoke signatures for SetupAPI, configuration manager (CM_*), newdev and winspool functions.
 * The usual flow is to open a device information set with SetupDiGetClassDevs, walk it with
 * SetupDiEnumDeviceInfo into an SP_DEVINFO_DATA, and read its properties and instance ID. Its
 * DevInst then goes to the CM_* calls for status, parent, eject or re-enumeration. A state change
 * is written as SP_PROPCHANGE_PARAMS with SetupDiSetClassInstallParams and then applied by
 * SetupDiCallClassInstaller. The numeric arguments come from WinConstants.
 */
namespace Intel.EVLEVIA.UsbBlocker.Service.pinvoke
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;

    public class NativeMethods
    {
        /// <summary>
        /// Header that SetupAPI expects at the start of every class-install parameter block; cbSize
        /// must hold the header's marshalled size, and InstallFunction must hold the DIF_ code the
        /// block is for, such as DIF_PROPERTYCHANGE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = WinConstants.SetupApiStructPack)]
        public class SP_CLASSINSTALL_HEADER
        {
            public int cbSize;
            public int InstallFunction;
        }

        /// <summary>
        /// Property-change request written with SetupDiSetClassInstallParams and applied with
        /// SetupDiCallClassInstaller; StateChange takes a DICS_ value and Scope a DICS_FLAG_ value.
        /// That call takes an IntPtr, so the object has to be copied to unmanaged memory first and
        /// its size passed with it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = WinConstants.SetupApiStructPack)]
        public class SP_PROPCHANGE_PARAMS
        {
            /// <summary>
            /// Initialised inline so the nested header is never null when the outer class is
            /// marshalled.
            /// </summary>
            public NativeMethods.SP_CLASSINSTALL_HEADER ClassInstallHeader = new NativeMethods.SP_CLASSINSTALL_HEADER();
            public int StateChange;
            public int Scope;
            public int HwProfile;
        }

        /// <summary>
        /// Property key for SetupDiGetDevicePropertyW: a format GUID plus a property ID within that
        /// set.
        /// </summary>
        public struct DEVPROPKEY
        {
            public Guid fmtid;
            public uint pid;
        }

        /// <summary>
        /// Capability selectors for winspool DeviceCapabilities; the first is 1 and each later
        /// member is one more in declaration order, so inserting or reordering members changes
        /// every later value sent to the driver.
        /// </summary>
        public enum DeviceCapabilitiesFlags : short
        {
            DC_FIELDS = 1,
            DC_PAPERS,
            DC_PAPERSIZE,
            DC_MINEXTENT,
            DC_MAXEXTENT,
            DC_BINS,
            DC_DUPLEX,
            DC_SIZE,
            DC_EXTRA,
            DC_VERSION,
            DC_DRIVER,
            DC_BINNAMES,
            DC_ENUMRESOLUTIONS,
            DC_FILEDEPENDENCIES,
            DC_TRUETYPE,
            DC_PAPERNAMES,
            DC_ORIENTATION,
            DC_COPIES,
            DC_BINADJUST,
            DC_EMF_COMPLIANT,
            DC_DATATYPE_PRODUCED,
            DC_COLLATE,
            DC_MANUFACTURER,
            DC_MODEL,
            DC_PERSONALITY,
            DC_PRINTRATE,
            DC_PRINTRATEUNIT,
            DC_PRINTERMEM,
            DC_MEDIAREADY,
            DC_STAPLE,
            DC_PRINTRATEPPM,
            DC_COLORDEVICE,
            DC_NUP
        }

        /// <summary>
        /// Veto reasons from CM_Request_Device_Eject; Ok and TypeUnknown both take 0 and later
        /// members take implicit values in declaration order, and the native code is read back
        /// through that order, so it must not change.
        /// </summary>
        internal enum PNP_VETO_TYPE
        {
            Ok,
            TypeUnknown = 0,
            LegacyDevice,
            PendingClose,
            WindowsApp,
            WindowsService,
            OutstandingOpen,
            Device,
            Driver,
            IllegalDeviceRequest,
            InsufficientPower,
            NonDisableable,
            LegacyDriver
        }

        /// <summary>
        /// Per-device record filled by SetupDiEnumDeviceInfo; cbSize must be set to the marshalled
        /// size before the call, and DevInst is the device node handle that the CM_* functions
        /// take.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = WinConstants.SetupApiStructPack)]
        public struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            /// <summary>
            /// Never read, but needed so the marshalled size and layout match what SetupAPI writes.
            /// </summary>
            IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class SP_DRVINFO_DATA
        {
            public int cbSize;
            public int DriverType;
            IntPtr Reserved;

            /// <summary>
            /// Fixed 256-character buffers inlined in the structure, the same length as
            /// WinConstants.LINE_LEN.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = WinConstants.LINE_LEN)]
            public string Description;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = WinConstants.LINE_LEN)]
            public string MfgName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = WinConstants.LINE_LEN)]
            public string ProviderName;

            public System.Runtime.InteropServices.ComTypes.FILETIME DriverDate;
            public long DriverVersion;
        }

        /// <summary>
        /// Returns a CONFIGRET, where CR_SUCCESS is 0; status receives DN_ flags, and when
        /// DN_HAS_PROBLEM is set, probNum holds a CM_PROB_ code.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern int CM_Get_DevNode_Status(out uint status, out uint probNum, uint devInst, int flags);

        [DllImport("setupapi.dll")]
        internal static extern int CM_Get_Parent(ref uint parentDevInst, uint devInst, int ulFlags);

        /// <summary>
        /// Binds the same native entry point as the declaration below; this form takes the veto
        /// type as a raw pointer so IntPtr.Zero can be passed, while the other receives it as
        /// PNP_VETO_TYPE.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "CM_Request_Device_Eject")]
        internal static extern int CM_Request_Device_Eject_NoUi
            (uint devInst, IntPtr pVetoType, StringBuilder pszVetoName, int ulNameLength, int ulFlags);

        [DllImport("setupapi.dll", EntryPoint = "CM_Request_Device_Eject")]
        internal static extern int CM_Request_Device_Eject(uint devInst, out PNP_VETO_TYPE pVetoType, StringBuilder pszVetoName, int ulNameLength, int ulFlags);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiRemoveDevice
            (IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// For DIF_PROPERTYCHANGE it applies the parameters stored earlier by
        /// SetupDiSetClassInstallParams, so that call has to come first.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiCallClassInstaller(uint InstallFunction, IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// NeedReboot is marshalled as a 4-byte Win32 BOOL in both directions and is set when the
        /// install needs a restart.
        /// </summary>
        [DllImport("newdev.dll", SetLastError = true)]
        public static extern bool DiInstallDevice(IntPtr hParent,
            IntPtr lpInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            IntPtr DriverInfoData,
            uint Flags,
            [MarshalAs(UnmanagedType.Bool)] ref bool NeedReboot);

        [DllImport("setupapi.dll")]
        internal static extern int CM_Setup_DevNode(uint devInst, uint flag);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiUnremoveDevice
                (IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiSetClassInstallParams
                (IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData,
                IntPtr ClassInstallParams, int ClassInstallParamsSize);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiChangeState", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiChangeState(IntPtr deviceInfoSet, [In] ref SP_DEVINFO_DATA deviceInfoData);

        /// <summary>
        /// Returns a device information set handle, or INVALID_HANDLE_VALUE on failure; each
        /// successful handle has to be released with SetupDiDestroyDeviceInfoList. Flags combine
        /// DIGCF_ values with bitwise OR.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs
            (IntPtr ClassGuid, string Enumerator, IntPtr hwndParent, uint Flags);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr hDevInfo);

        /// <summary>
        /// Called with MemberIndex 0, 1, 2 and so on; it returns false once the index passes the
        /// last device, which ends the walk.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// Property is an SPDRP_ selector. With CharSet.Auto, string properties arrive as UTF-16
        /// bytes. A buffer that is too small makes the call fail and reports the needed byte count
        /// in RequiredSize, so a first call can size the buffer.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceRegistryProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            uint Property,
            out uint PropertyRegDataType,
            byte[] PropertyBuffer,
            uint PropertyBufferSize,
            out uint RequiredSize);

        /// <summary>
        /// Returns the native BOOL as an int: non-zero means the description was written.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int SetupDiGetClassDescription(ref Guid ClassGuid, StringBuilder classDescription, int ClassDescriptionSize, ref int RequiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, StringBuilder DeviceInstanceId, int DeviceInstanceIdSize, out int RequiredSize);

        /// <summary>
        /// Extended form of CM_Get_DevNode_Status; a null hMachine means the local computer.
        /// </summary>
        [DllImport("setupapi", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int CM_Get_DevNode_Status_Ex(
            ref uint pulStatus,
            ref uint pulProblemNumber,
            uint dnDevInst,
            uint ulFlags,
            IntPtr hMachine);

        [DllImport("setupapi", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int CM_Locate_DevNodeA(ref int pdnDevInst, string pDeviceID, int ulFlags);

        /// <summary>
        /// ulFlags takes the CM_REENUMERATE_ values, which can be combined.
        /// </summary>
        [DllImport("setupapi", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int CM_Reenumerate_DevNode(int pdnDevInst, int ulFlags);

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int lstrlen(string lpString);

        /// <summary>
        /// Passing IntPtr.Zero as outputBuffer asks only for the entry count, so a buffer can be
        /// sized for a second call.
        /// </summary>
        [DllImport(@"winspool.drv", PreserveSig = true, SetLastError = true)]
        public static extern int DeviceCapabilities(
        string device,
        string port,
        DeviceCapabilitiesFlags capability,
        IntPtr outputBuffer,
        IntPtr deviceMode);

        /// <summary>
        /// Explicit Unicode entry point; the caller allocates and frees the unmanaged buffer, and
        /// flags must be 0.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern bool SetupDiGetDevicePropertyW(
            IntPtr deviceInfoSet, [In]
    ref SP_DEVINFO_DATA DeviceInfoData,
        [In] ref DEVPROPKEY propertyKey,
            out uint propertyType,
            IntPtr propertyBuffer,
            uint propertyBufferSize,
            out uint requiredSize,
            uint flags);
    }
}
