/*
 * Binds each ImrSdkWrapper member to an export of the 32-bit redirection library through platform
 * invoke. Each override hands its arguments unchanged to the private extern declared just above it
 * and returns the library's IMRResult without inspecting it. No check is made here, so argument
 * validation and error handling rest with the native code and with the caller. The runtime
 * resolves the library file on the first call to any of these externs, not when the class is
 * constructed.
 */
using System;
using System.Runtime.InteropServices;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.CimFrameworkSPIImpl.wrapper
{
    /// <summary>
    /// The redirection library for 32-bit processes.
    /// </summary>
    internal class x32NativeMethods : ImrSdkWrapper
    {
        /// <summary>
        /// The Windows loader searches for this file when the first extern is called; a 32-bit DLL
        /// cannot be loaded into a 64-bit process, so calling this class there fails with
        /// BadImageFormatException at that first call.
        /// </summary>
        private const string DLL = "imrsdk.dll";

        /// <summary>
        /// Each import names its IMR_ export explicitly and uses Cdecl; in a 32-bit process this
        /// has to match the export's real convention, or the stack is left unbalanced after every
        /// call.
        /// </summary>
        [DllImport(DLL, EntryPoint = "IMR_Init", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeInit(ref ImrSdkVersion version, string iniFile);

        /// <summary>
        /// version goes by reference, so the library can write the version it reports into the
        /// caller's struct; the struct's sequential layout keeps its two 16-bit fields in declared
        /// order for the native side.
        /// </summary>
        internal override IMRResult Init(ref ImrSdkVersion version, string iniFile)
        {
            return NativeInit(ref version, iniFile);
        }

        [DllImport(DLL, EntryPoint = "IMR_InitEx", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeInitEx(ref ImrSdkVersion version, string iniFile, IntPtr[] funcPtrs);

        /// <summary>
        /// funcPtrs reaches the export as a native array of pointer-sized values, 4 bytes each in
        /// this 32-bit process, so three entries make a 12-byte block.
        /// </summary>
        internal override IMRResult InitEx(ref ImrSdkVersion version, string iniFile, IntPtr[] funcPtrs)
        {
            return NativeInitEx(ref version, iniFile, funcPtrs);
        }

        [DllImport(DLL, EntryPoint = "IMR_Close", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeClose();

        internal override IMRResult Close()
        {
            return NativeClose();
        }

        [DllImport(DLL, EntryPoint = "IMR_AddClient", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeAddClient(RedirectionImpl.IMRClientType type, string host, byte[] guid, out uint clientId);

        /// <summary>
        /// host is marshaled with the default ANSI character set, a null string arriving as a null
        /// pointer, and guid is passed as the address of its first byte; clientId receives whatever
        /// the export stores through its out pointer.
        /// </summary>
        internal override IMRResult AddClient(RedirectionImpl.IMRClientType type, string host, byte[] guid, out uint clientId)
        {
            return NativeAddClient(type, host, guid, out clientId);
        }

        [DllImport(DLL, EntryPoint = "IMR_RemoveClient", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeRemoveClient(uint clientId);

        internal override IMRResult RemoveClient(uint clientId)
        {
            return NativeRemoveClient(clientId);
        }

        [DllImport(DLL, EntryPoint = "IMR_GetAllClients", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeGetAllClients(IntPtr clientList, out int clientNum);

        /// <summary>
        /// clientList must point to unmanaged memory the caller allocated and still owns; the count
        /// comes back separately through clientNum.
        /// </summary>
        internal override IMRResult GetAllClients(IntPtr clientList, out int clientNum)
        {
            return NativeGetAllClients(clientList, out clientNum);
        }

        [DllImport(DLL, EntryPoint = "IMR_GetClientInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeGetClientInfo(uint clientId, IntPtr clientInfo);

        internal override IMRResult GetClientInfo(uint clientId, IntPtr clientInfo)
        {
            return NativeGetClientInfo(clientId, clientInfo);
        }

        [DllImport(DLL, EntryPoint = "IMR_SetOpt", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSetOpt(uint clientId, int optionName, byte[] optionValue, int optionLength);

        /// <summary>
        /// The export gets only a pointer to optionValue, so optionLength is the one bound it has
        /// on how many bytes to read.
        /// </summary>
        internal override IMRResult SetOpt(uint clientId, int optionName, byte[] optionValue, int optionLength)
        {
            return NativeSetOpt(clientId, optionName, optionValue, optionLength);
        }

        [DllImport(DLL, EntryPoint = "IMR_SetCertificateInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSetCertificateInfo(string rootCertificate, string privateCertificate, string password);

        /// <summary>
        /// All three strings, the password included, are copied into ANSI buffers for the duration
        /// of the call.
        /// </summary>
        internal override IMRResult SetCertificateInfo(string rootCertificate, string privateCertificate, string password)
        {
            return NativeSetCertificateInfo(rootCertificate, privateCertificate, password);
        }

        [DllImport(DLL, EntryPoint = "IMR_SetClientCertificateInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSetClientCertificateInfo(string certificate);

        internal override IMRResult SetClientCertificateInfo(string certificate)
        {
            return NativeSetClientCertificateInfo(certificate);
        }

        [DllImport(DLL, EntryPoint = "IMR_SOLOpenTCPSessionEx", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSOLOpenTCPSessionEx(uint clientId, byte[] parameters, IntPtr timeouts, IntPtr callbacks);

        /// <summary>
        /// timeouts and callbacks are passed through as raw pointers, so the memory behind them has
        /// to stay valid for as long as the library may use it.
        /// </summary>
        internal override IMRResult SOLOpenTCPSessionEx(uint clientId, byte[] parameters, IntPtr timeouts, IntPtr callbacks)
        {
            return NativeSOLOpenTCPSessionEx(clientId, parameters, timeouts, callbacks);
        }

        [DllImport(DLL, EntryPoint = "IMR_SOLCloseSession", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSOLCloseSession(uint clientId);

        internal override IMRResult SOLCloseSession(uint clientId)
        {
            return NativeSOLCloseSession(clientId);
        }

        [DllImport(DLL, EntryPoint = "IMR_SOLSendText", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSOLSendText(uint clientId, byte[] data, int length);

        /// <summary>
        /// As with SetOpt, length is the export's only bound on how far it reads into data.
        /// </summary>
        internal override IMRResult SOLSendText(uint clientId, byte[] data, int length)
        {
            return NativeSOLSendText(clientId, data, length);
        }

        [DllImport(DLL, EntryPoint = "IMR_SOLReceiveText", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeSOLReceiveText(uint clientId, IntPtr data, ref int length);

        /// <summary>
        /// data is an unmanaged buffer supplied by the caller, and length travels as an in-out
        /// pointer.
        /// </summary>
        internal override IMRResult SOLReceiveText(uint clientId, IntPtr data, ref int length)
        {
            return NativeSOLReceiveText(clientId, data, ref length);
        }

        [DllImport(DLL, EntryPoint = "IMR_IDEROpenTCPSessionEx", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeIDEROpenTCPSessionEx(uint clientId, byte[] parameters, IntPtr timeouts, string floppyImage, string cdImage);

        internal override IMRResult IDEROpenTCPSessionEx(uint clientId, byte[] parameters, IntPtr timeouts, string floppyImage, string cdImage)
        {
            // floppyImage and cdImage are ANSI-marshaled like the other strings, and parameters
            // goes as the address of its first byte.
            return NativeIDEROpenTCPSessionEx(clientId, parameters, timeouts, floppyImage, cdImage);
        }

        [DllImport(DLL, EntryPoint = "IMR_IDERCloseSession", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeIDERCloseSession(uint clientId);

        internal override IMRResult IDERCloseSession(uint clientId)
        {
            return NativeIDERCloseSession(clientId);
        }

        [DllImport(DLL, EntryPoint = "IMR_IDERSetDeviceState", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeIDERSetDeviceState(uint clientId, byte[] command, IntPtr result);

        internal override IMRResult IDERSetDeviceState(uint clientId, byte[] command, IntPtr result)
        {
            // command is pinned and passed by address, while result must point to caller-owned
            // unmanaged memory the export can write into.
            return NativeIDERSetDeviceState(clientId, command, result);
        }

        [DllImport(DLL, EntryPoint = "IMR_IDERGetSessionStatistics", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeIDERGetSessionStatistics(uint clientId, IntPtr statistics);

        internal override IMRResult IDERGetSessionStatistics(uint clientId, IntPtr statistics)
        {
            return NativeIDERGetSessionStatistics(clientId, statistics);
        }

        [DllImport(DLL, EntryPoint = "IMR_ReadyReadSock", CallingConvention = CallingConvention.Cdecl)]
        private static extern IMRResult NativeReadyReadSock(uint connectionId);

        internal override IMRResult ReadyReadSock(uint connectionId)
        {
            return NativeReadyReadSock(connectionId);
        }
    }
}
