/*
 * Declares, as abstract members, the calls made into the native redirection library, so a caller
 * can hold one ImrSdkWrapper reference without knowing which native binary serves it. Each member
 * reports its outcome as an IMRResult value rather than by throwing, and most take a uint
 * clientId, the same type AddClient yields through its out parameter.
 */
using System;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.CimFrameworkSPIImpl.wrapper
{
    /// <summary>
    /// The redirection (IMR) library's functions as RedirectionImpl calls them; one subclass per
    /// process bitness binds them to the matching native library.
    /// </summary>
    internal abstract class ImrSdkWrapper
    {
        internal abstract IMRResult Init(ref ImrSdkVersion version, string iniFile);

        internal abstract IMRResult InitEx(ref ImrSdkVersion version, string iniFile, IntPtr[] funcPtrs);

        internal abstract IMRResult Close();

        /// <summary>
        /// clientId is an out parameter, so every implementation has to assign it, even when the
        /// returned result is a failure code.
        /// </summary>
        internal abstract IMRResult AddClient(RedirectionImpl.IMRClientType type, string host, byte[] guid, out uint clientId);

        internal abstract IMRResult RemoveClient(uint clientId);

        internal abstract IMRResult GetAllClients(IntPtr clientList, out int clientNum);

        internal abstract IMRResult GetClientInfo(uint clientId, IntPtr clientInfo);

        internal abstract IMRResult SetOpt(uint clientId, int optionName, byte[] optionValue, int optionLength);

        internal abstract IMRResult SetCertificateInfo(string rootCertificate, string privateCertificate, string password);

        internal abstract IMRResult SetClientCertificateInfo(string certificate);

        internal abstract IMRResult SOLOpenTCPSessionEx(uint clientId, byte[] parameters, IntPtr timeouts, IntPtr callbacks);

        internal abstract IMRResult SOLCloseSession(uint clientId);

        internal abstract IMRResult SOLSendText(uint clientId, byte[] data, int length);

        /// <summary>
        /// length is passed by reference, so an implementation can both read the caller's value and
        /// replace it.
        /// </summary>
        internal abstract IMRResult SOLReceiveText(uint clientId, IntPtr data, ref int length);

        internal abstract IMRResult IDEROpenTCPSessionEx(uint clientId, byte[] parameters, IntPtr timeouts, string floppyImage, string cdImage);

        internal abstract IMRResult IDERCloseSession(uint clientId);

        internal abstract IMRResult IDERSetDeviceState(uint clientId, byte[] command, IntPtr result);

        internal abstract IMRResult IDERGetSessionStatistics(uint clientId, IntPtr statistics);

        internal abstract IMRResult ReadyReadSock(uint connectionId);
    }
}
