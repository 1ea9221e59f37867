/*
 * Declares the Win32 structures, constants and P/Invoke entry points used to find the management
 * chip's HECI device and exchange messages with it. The usual flow runs as follows.
 * SetupDiGetClassDevsEx builds a device set, and SetupDiEnumDeviceInterfaces walks it by index.
 * SetupDiGetDeviceInterfaceDetail is called twice, first for the size and then for the device
 * path, which CreateFile opens. DeviceIoControl sends the IOCTL codes built by getControllCode,
 * and ReadFile and WriteFile move data, optionally overlapped with an event and
 * GetOverlappedResult. CloseHandle and SetupDiDestroyDeviceInfoList release everything. Handles
 * appear both as Int32 and as IntPtr, so several calls have one overload for each.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Intel.Manageability.Heci
{
    /// <summary>
    /// Wrap for API calls and structs implementations
    /// </summary>
    internal class NativeMethods
    {
        #region struct HECI_VERSION type
        /// <summary>
        /// HECI_VERSION structures.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct HECI_VERSION
        {
            /// <summary>
            /// Pack = 1 keeps the layout byte-exact: three single bytes, then build at offset 3, 5
            /// bytes in all. With natural alignment, build would sit at offset 4.
            /// </summary>
            public byte major;
            public byte minor;
            public byte hotfix;
            public UInt16 build;
        }
        #endregion

        #region struct HECI_CLIENT type
        /// <summary>
        /// HECI_CLIENT structures.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct HECI_CLIENT
        {
            /// <summary>
            /// Five packed bytes: a 4-byte maximum message length followed directly by a 1-byte
            /// protocol version.
            /// </summary>
            public UInt32 MaxMessageLength;
            public byte ProtocolVersion;
        }
        #endregion

        #region struct SP_DEVICE_INTERFACE_DATA type
        // typedef struct _SP_DEVICE_INTERFACE_DATA {
        // DWORD  cbSize;
        // GUID  InterfaceClassGuid;
        // DWORD Flags;
        // ULONG_PTR Reserved;
        // } SP_DEVICE_INTERFACE_DATA, *PSP_DEVICE_INTERFACE_DATA;
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct SP_DEVICE_INTERFACE_DATA
        {
            /// <summary>
            /// cbSize must be set to Marshal.SizeOf of this struct before each SetupDi call,
            /// because Win32 checks it. Packed, the struct is 4 + 16 + 4 + pointer size: 28 bytes
            /// in a 32-bit process and 32 in a 64-bit one.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;

            public Guid InterfaceClassGuid;

            [MarshalAs(UnmanagedType.U4)]
            public int Flags;

            /// <summary>
            /// UIntPtr follows the process pointer size, matching ULONG_PTR.
            /// </summary>
            public UIntPtr Reserved;
        }
        #endregion

        #region struct SP_DEVICE_INTERFACE_DETAIL_DATA type
        //typedef struct _SP_DEVICE_INTERFACE_DETAIL_DATA {
        // DWORD  cbSize;
        // TCHAR DevicePath[ANYSIZE_ARRAY];
        // } SP_DEVICE_INTERFACE_DETAIL_DATA, *PSP_DEVICE_INTERFACE_DETAIL_DATA;
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
        internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            /// <summary>
            /// Win32 expects cbSize to give the size of the fixed header, not of this whole struct
            /// with its 260-character buffer. The right value differs between 32-bit and 64-bit
            /// processes.
            /// </summary>
            public int cbSize;
            /// <summary>
            /// ByValTStr with CharSet.Auto makes DevicePath an inline buffer of 260 characters
            /// rather than a pointer, so the path comes back inside the struct itself.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string DevicePath;
        }
        #endregion

        #region struct SP_DEVINFO_DATA type
        //typedef struct _SP_DEVINFO_DATA {
        // DWORD  cbSize;
        // GUID  ClassGuid;
        // DWORD DevInst;
        // ULONG_PTR Reserved;
        // } SP_DEVINFO_DATA,
        // *PSP_DEVINFO_DATA;
        internal struct SP_DEVINFO_DATA
        {
            /// <summary>
            /// No StructLayout attribute, so the default sequential layout with natural alignment
            /// applies, unlike the packed structs above.
            /// </summary>
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public UIntPtr Reserved;
        }
        #endregion


        #region Constants
        /// <summary>
        /// 0x80000000 does not fit in an int, so unchecked reinterprets it as int.MinValue.
        /// Combined with GENERIC_WRITE, it asks CreateFile for read-write access.
        /// </summary>
        public const int GENERIC_READ = unchecked((int)0x80000000);
        public const int GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// The same 260 is used by DevicePath's SizeConst.
        /// </summary>
        private const int MAX_PATH = 260;

        /// <summary>
        /// Compared with the Int32 handle that CreateFile returns, to detect a failed open.
        /// </summary>
        internal static int INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// 259 is the error that SetupDi enumeration reports once MemberIndex passes the last item,
        /// which ends an enumeration loop.
        /// </summary>
        internal static int ERROR_NO_MORE_FILES = 259;
        internal static int LINE_LEN = 256;

        // Flags controlling what is included in the device information set built by SetupDiGetClassDevs
        internal static int DIGCF_DEFAULT = 0x00000001; // only valid with DIGCF_DEVICEINTERFACE
        /// <summary>
        /// These flags are or-ed together for SetupDiGetClassDevsEx. For example, DIGCF_PRESENT |
        /// DIGCF_DEVICEINTERFACE gives 0x02 | 0x10 = 0x12, which limits the set to present devices
        /// that expose the interface class GUID.
        /// </summary>
        internal static int DIGCF_PRESENT = 0x00000002;
        internal static int DIGCF_ALLCLASSES = 0x00000004;
        internal static int DIGCF_PROFILE = 0x00000008;
        internal static int DIGCF_DEVICEINTERFACE = 0x00000010;

        // Device interface data
        internal static Int32 SPINT_ACTIVE = 0x00000001;
        /// <summary>
        /// SPINT_* bits describe the Flags field that SP_DEVICE_INTERFACE_DATA holds after
        /// enumeration.
        /// </summary>
        internal static Int32 SPINT_DEFAULT = 0x00000002;
        internal static Int32 SPINT_REMOVED = 0x00000004;

        /// <summary>
        /// Further dwDesiredAccess bits for CreateFile.
        /// </summary>
        internal static Int32 GENERIC_EXECUTE = 0x20000000;
        internal static Int32 GENERIC_ALL = 0x10000000;

        /// <summary>
        /// Share and creation values for CreateFile. OPEN_EXISTING opens the device path without
        /// creating anything, and FILE_FLAG_OVERLAPPED is needed when the handle will later be used
        /// with an OVERLAPPED structure.
        /// </summary>
        internal static Int32 FILE_SHARE_READ = 0x00000001;
        internal static Int32 FILE_SHARE_WRITE = 0x00000002;
        internal static Int32 OPEN_EXISTING = 0x00000003;
        internal static Int32 FILE_FLAG_OVERLAPPED = 0x40000000;

        /// <summary>
        /// Inputs to getControllCode: device type 0x8000, buffered transfer, and read plus write
        /// access, 1 | 2 = 3.
        /// </summary>
        internal static Int32 FILE_DEVICE_HECI = 0x00008000;
        internal static Int32 METHOD_BUFFERED = 0x00000000;
        internal static Int32 FILE_READ_ACCESS = (1);
        internal static Int32 FILE_WRITE_ACCESS = (2);

        /// <summary>
        /// These static fields are set up in declaration order, so they must stay below
        /// FILE_DEVICE_HECI, METHOD_BUFFERED and the access values; placed above them, they would
        /// be computed from zeros. Worked value: (0x8000 &lt;&lt; 16) | (3 &lt;&lt; 14) | (0x800
        /// &lt;&lt; 2) | 0 = 0x80000000 | 0xC000 | 0x2000 = 0x8000E000, which is negative as an
        /// Int32.
        /// </summary>
        internal static Int32 IOCTL_HECI_GET_VERSION = getControllCode(FILE_DEVICE_HECI, 0x800, METHOD_BUFFERED, FILE_READ_ACCESS | FILE_WRITE_ACCESS);
        /// <summary>
        /// Function 0x801 shifts to 0x2004, giving 0x8000E004.
        /// </summary>
        internal static Int32 IOCTL_HECI_CONNECT_CLIENT = getControllCode(FILE_DEVICE_HECI, 0x801, METHOD_BUFFERED, FILE_READ_ACCESS | FILE_WRITE_ACCESS);
        /// <summary>
        /// Function 0x805 shifts to 0x2014, giving 0x8000E014.
        /// </summary>
        internal static Int32 IOCTL_HECI_FIXED_WRITE_READ_CLIENT = getControllCode(FILE_DEVICE_HECI, 0x805, METHOD_BUFFERED, FILE_READ_ACCESS | FILE_WRITE_ACCESS);

        /// <summary>
        /// When an overlapped ReadFile, WriteFile or DeviceIoControl call fails with this error,
        /// the operation is still running. It is finished with WaitForSingleObject and
        /// GetOverlappedResult, or stopped with CancelIo.
        /// </summary>
        internal static UInt32 ERROR_IO_PENDING = 997;
        /// <summary>
        /// Returned by the first SetupDiGetDeviceInterfaceDetail call, which passes no buffer and
        /// only reports RequiredSize.
        /// </summary>
        internal static UInt32 ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// 0xFFFFFFFF passed to WaitForSingleObject waits with no timeout.
        /// </summary>
        internal static UInt32 INFINITE = UInt32.MaxValue;
        #endregion


        #region Methods declaration
        //HANDLE WINAPI CreateEventA(
        // __in_opt  LPSECURITY_ATTRIBUTES lpEventAttributes,
        // __in      BOOL bManualReset,
        // __in      BOOL bInitialState,
        // __in_opt  LPCTSTR lpName
        // );
        [DllImport("KERNEL32.DLL", EntryPoint = "CreateEventW", SetLastError = true,
                   CharSet = CharSet.Unicode, ExactSpelling = true,
                   CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 CreateEventW(
           IntPtr lpEventAttributes,
           bool bManualReset,
           bool bInitialState,
           string lpName);

        /// <summary>
        /// With no CharSet set, the default is Ansi and ExactSpelling is false, so the marshaler
        /// binds this to CreateEventA and converts lpName to an ANSI string. This overload returns
        /// the event as an IntPtr, unlike CreateEventW above.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateEvent(
            IntPtr lpEventAttributes,
            bool bManualReset,
            bool bInitialState,
            string lpName);

        //BOOL DeviceIoControl(
        // HANDLE hDevice,
        // DWORD dwIoControlCode,
        // LPVOID lpInBuffer,
        // DWORD nInBufferSize,
        // LPVOID lpOutBuffer,
        // DWORD nOutBufferSize,
        // LPDWORD lpBytesReturned,
        // LPOVERLAPPED lpOverlapped
        //);
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Int32 DeviceIoControl(
           [MarshalAs(UnmanagedType.U4)] Int32 hDevice,
           [MarshalAs(UnmanagedType.U4)] Int32 dwIoControlCode,
           IntPtr lpInBuffer,
           [MarshalAs(UnmanagedType.U4)] UInt32 nInBufferSize,
           IntPtr lpOutBuffer,
           [MarshalAs(UnmanagedType.U4)] UInt32 nOutputBufferSize,
           [MarshalAs(UnmanagedType.U4)]out UInt32 pBytesReturned,
           [In] IntPtr lpOverlapped);

        //HDEVINFO WINAPI SetupDiGetClassDevs(
        // __in_opt  const GUID *ClassGuid,
        // __in_opt  PCTSTR Enumerator,
        // __in_opt  HWND hwndParent,
        // __in      DWORD Flags
        // );
        [DllImport("setupapi.dll")]
        internal static extern IntPtr SetupDiGetClassDevsEx(
           ref Guid ClassGuid,
           [MarshalAs(UnmanagedType.LPStr)] string enumerator,
           IntPtr hwndParent,
           int Flags,
           IntPtr DeviceInfoSet,
           [MarshalAs(UnmanagedType.LPStr)] string MachineName,
           IntPtr Reserved);

        //BOOL WINAPI SetupDiDestroyDeviceInfoList(
        // __in  HDEVINFO DeviceInfoSet
        // );
        [DllImport("setupapi.dll")]
        internal static extern int SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        //BOOL WINAPI SetupDiGetDeviceInterfaceDetail(
        // __in       HDEVINFO DeviceInfoSet,
        // __in       PSP_DEVICE_INTERFACE_DATA DeviceInterfaceData,
        // __out_opt  PSP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData,
        // __in       DWORD DeviceInterfaceDetailDataSize,
        // __out_opt  PDWORD RequiredSize,
        // __out_opt  PSP_DEVINFO_DATA DeviceInfoData
        // );
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(
           IntPtr DeviceInfoSet,
           ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData,
           IntPtr DeviceInterfaceDetailData,
           uint DeviceInterfaceDetailDataSize,
           out uint RequiredSize,
           IntPtr DeviceInfoData);

        /// <summary>
        /// Overload for the fill call. It is called after the IntPtr overload has been called with
        /// IntPtr.Zero and size 0 to learn RequiredSize. Here the struct is passed by reference, so
        /// DevicePath comes back inline.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(
           IntPtr DeviceInfoSet,
           ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData,
           ref SP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData,
           uint DeviceInterfaceDetailDataSize,
           out uint RequiredSize,
           IntPtr DeviceInfoData);
        //BOOL WINAPI SetupDiEnumDeviceInterfaces(
        // __in      HDEVINFO DeviceInfoSet,
        // __in_opt  PSP_DEVINFO_DATA DeviceInfoData,
        // __in      const GUID *InterfaceClassGuid,
        // __in      DWORD MemberIndex,
        // __out     PSP_DEVICE_INTERFACE_DATA DeviceInterfaceData
        // );
        [DllImport("setupapi.dll")]
        internal static extern int SetupDiEnumDeviceInterfaces(
                                   IntPtr DeviceInfoSet,
                                   Int32 DeviceInfoData,
                                   ref Guid InterfaceClassGuid,
                                   Int32 MemberIndex,
                                   ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        // BOOL WINAPI SetupDiEnumDeviceInfo(
        // __in   HDEVINFO hDevInfo,
        // __in   DWORD MemberIndex,
        // __out  PSP_DEVINFO_DATA DeviceInfoData
        // );
        [DllImport("setupapi.dll")]
        internal static extern int SetupDiEnumDeviceInfo(
                                    IntPtr DeviceInfoSet,
                                    int MemberIndex,
                                    ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        //BOOL WINAPI SetupDiClassNameFromGuid(
        // __in   const GUID *ClassGuid,
        // __out  PTSTR ClassName,
        // __in   DWORD ClassNameSize,
        // __out  PDWORD RequiredSize
        // );
        [DllImport("setupapi.dll")]
        internal static extern int SetupDiClassNameFromGuid(
                                   ref Guid ClassGuid,
                                   StringBuilder className,
                                   int ClassNameSize,
                                   ref int RequiredSize);

        //BOOL WINAPI SetupDiGetClassDescription(
        // __in   const GUID *ClassGuid,
        // __out  PTSTR ClassDescription,
        // __in   DWORD ClassDescriptionSize,
        // __out  PDWORD RequiredSize
        // );
        [DllImport("setupapi.dll")]
        internal static extern int SetupDiGetClassDescription(
                                    ref Guid ClassGuid,
                                    StringBuilder classDescription,
                                    int ClassDescriptionSize,
                                    ref int RequiredSize);

        //BOOL CloseHandle(HANDLE hObject);
        // The CloseHandle function closes an open object handle.
        [DllImport("Kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CloseHandle(Int32 hHandle);

        /// <summary>
        /// Overload for handles typed as IntPtr, such as events from CreateEvent. Both overloads
        /// bind to the same CloseHandle export.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hHandle);

        //HANDLE CreateFile(LPCTSTR lpFileName,DWORD dwDesiredAccess,DWORD dwShareMode,LPSECURITY_ATTRIBUTES  lpSecurityAttributes LPSECURITY_ATTRIBUTES LpSecurityAttributes,DWORD dwCreationDisposition,DWORD dwFlagsAndAttributes,HANDLE hTemplateFile);
        // The CreateFile function creates or opens a file, directory, physical disk, volume, console buffer, tape drive, communications resource, mailslot, or named pipe.
        [DllImport("Kernel32.dll", EntryPoint = "CreateFile", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Int32 CreateFile(
            string lpFileName,
            Int32 dwDesiredAccess,
            Int32 dwShareMode,
            IntPtr lpSecurityAttributes,
            Int32 dwCreationDisposition,
            Int32 dwFlagsAndAttributes,
            Int32 hTemplateFile);

        //VOID ZeroMemory(PVOID Destination,SIZE_T Length);
        // The ZeroMemory function fills a block of memory with zeros.
        [DllImport("kernel32.dll")]
        public static extern void ZeroMemory(IntPtr dest, Int32 size);

        // BOOL WINAPI WriteFile(
        // __in         HANDLE hFile,
        // __in_bcount  LPCVOID lpBuffer,
        // __in         DWORD nNumberOfBytesToWrite,
        // __out_opt    LPDWORD lpNumberOfBytesWritten,
        // __inout_opt  LPOVERLAPPED lpOverlapped(125)
        // );
        // The WriteFile function writes data to a file. The function starts writing data to the file at the position indicated by the file pointer.
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int WriteFile(
            IntPtr handle,
            IntPtr buffer,
            Int32 numBytesToWrite,
            IntPtr numBytesWritten,
            Int32 pOverlapped);

        /// <summary>
        /// Overlapped variant. The handle must have been opened with FILE_FLAG_OVERLAPPED, and the
        /// NativeOverlapped usually carries an event that WaitForSingleObject can wait on.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(
            IntPtr hFile,
            byte[] lpBuffer,
            UInt32 nNumberOfBytesToWrite,
            out UInt32 lpNumberOfBytesWritten,
            [In] ref System.Threading.NativeOverlapped lpOverlapped);

        /// <summary>
        /// Variant taking the Int32 handle that CreateFile returns. Pass IntPtr.Zero as
        /// lpOverlapped for a synchronous write, or a pointer to an unmanaged OVERLAPPED for an
        /// asynchronous one.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(
			Int32 hFile,
            byte[] lpBuffer,
			UInt32 nNumberOfBytesToWrite,
			out UInt32 lpNumberOfBytesWritten,
			[In] IntPtr lpOverlapped);

        //BOOL WINAPI ReadFile(
        // __in         HANDLE hFile,
        // __out_bcount_part(nNumberOfBytesToRead, *lpNumberOfBytesRead)           LPVOID lpBuffer,
        // __in         DWORD nNumberOfBytesToRead,
        // __out_opt    LPDWORD lpNumberOfBytesRead,
        // __inout_opt  LPOVERLAPPED lpOverlapped128
        // );
        // The ReadFile function reads data from a file, starting at the position indicated by the file pointer. After the read operation has been completed, the file pointer is adjusted by the number of bytes actually read.
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadFile(
			Int32 hFile,
			[Out] byte[] lpBuffer,
			UInt32 nNumberOfBytesToRead,
			out UInt32 lpNumberOfBytesRead,
			[In] IntPtr lpOverlapped);

        //DWORD WINAPI WaitForSingleObject(
        // __in  HANDLE hHandle,
        // __in  DWORD dwMilliseconds
        // );
        // Waits until the specified object is in the signaled state or the time-out interval elapses.
        [DllImport("kernel32", SetLastError = true)]
        public static extern uint WaitForSingleObject(
            IntPtr handle,
            uint milliseconds
            );

        //BOOL WINAPI GetOverlappedResult(
        // __in   HANDLE hFile,
        // __in   LPOVERLAPPED lpOverlapped,
        // __out  LPDWORD lpNumberOfBytesTransferred,
        // __in   BOOL bWait
        // );
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern Int32 GetOverlappedResult(
			Int32 hFile,
			IntPtr lpOverlapped,
			ref UInt32 lpNumberOfBytesTransferred,
			Int32 bWait);

        //BOOL WINAPI CancelIo(
        // __in  HANDLE hFile
        // );
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern Int32 CancelIo(Int32 hFile);

        /// <summary>
        /// DeviceInstanceId is a StringBuilder whose capacity must be at least DeviceInstanceIdSize
        /// characters. When the buffer is too small, RequiredSize reports how many characters the
        /// ID needs.
        /// </summary>
        [DllImport("setupapi.dll")]
        internal static extern int SetupDiGetDeviceInstanceId(
           IntPtr DeviceInfoSet,
           ref SP_DEVICE_INTERFACE_DATA DeviceInfoData,
           StringBuilder DeviceInstanceId,
           int DeviceInstanceIdSize,
           ref int RequiredSize);
        #endregion

        // COMPUTE THE CORRECT CONTROL CODE VALUE
        // #define CTL_CODE( DeviceType, Function, Method, Access )
        // (((DeviceType) << 16) | ((Access) << 14) | ((Function) << 2) | (Method))
        public static int getControllCode(int type, int function, int method,
                                          int access)
        {
            // Mirrors the CTL_CODE macro: device type in bits 16-31, access in bits 14-15,
            // function in bits 2-13 and method in bits 0-1. Shifting 0x8000 left by 16 sets the
            // sign bit, so the result is a negative int with the intended bit pattern; C# shifts
            // do not throw on overflow.
            return (type << 16) | (access << 14) | (function << 2) | (method);
        }
    }
}
