/*
 * Authenticode checks for the SDK side: the proxy DLL that IsvFactory loads and the ISV executable
 * that the proxy registers. WinVerifyTrust decides trust; without it (no Wintrust.dll) every file
 * counts as untrusted.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    public class AuthenticDlls
    {
        private static Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00aac56b-cd44-11d0-8cc2-00c04fc295ee}");
        private const uint WTD_REVOCATION_CHECK_END_CERT = 0x00000020;
        private const uint WTD_CACHE_ONLY_URL_RETRIEVAL = 0x00001000;
        private const uint WTD_STATEACTION_IGNORE = 0x00000000;
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_UICONTEXT_EXECUTE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_REVOKE_NONE = 0;

        private struct WINTRUST_FILE_INFO
        {
            public uint CbStruct;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string PcwszFilePath;
            public IntPtr HFile;
            public IntPtr PgKnownSubject;
        }

        private struct WINTRUST_DATA
        {
            public uint CbStruct;
            public IntPtr PPolicyCallbackData;
            public IntPtr PSipClientData;
            public uint DwUiChoice;
            public uint FdwRevocationChecks;
            public uint DwUnionChoice;
            // pointer to WINTRUST_FILE_INFO structure
            public IntPtr PFile;
            public uint DwStateAction;
            public IntPtr HWvtStateData;
            public IntPtr PwszUrlReference;
            public uint DwProvFlags;
            public uint DwUiContext;
        }

        internal static class SafeNativeMethods
        {
            [DllImport("Wintrust.dll", EntryPoint = "WinVerifyTrust", CharSet = CharSet.Auto, SetLastError = true)]
            internal static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWVTData);
        }

        /// <summary>
        /// True only when WinVerifyTrust accepts the file's signature; any failure gives false.
        /// </summary>
        public static bool VerifyFileTrust(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException();

            IntPtr pgActionID = IntPtr.Zero;
            IntPtr pWVTData = IntPtr.Zero;
            IntPtr pFile = IntPtr.Zero;

            try
            {
                pgActionID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                pWVTData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA)));
                pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));

                WINTRUST_FILE_INFO sFileInfo = new WINTRUST_FILE_INFO
                {
                    PcwszFilePath = fileName,
                    PgKnownSubject = IntPtr.Zero,
                    HFile = IntPtr.Zero,
                    CbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))
                };

                WINTRUST_DATA sWintrustData = new WINTRUST_DATA
                {
                    PFile = pFile,
                    CbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)),
                    DwProvFlags = WTD_REVOCATION_CHECK_END_CERT | WTD_CACHE_ONLY_URL_RETRIEVAL,
                    DwStateAction = WTD_STATEACTION_IGNORE,
                    DwUiChoice = WTD_UI_NONE,
                    DwUiContext = WTD_UICONTEXT_EXECUTE,
                    DwUnionChoice = WTD_CHOICE_FILE,
                    HWvtStateData = IntPtr.Zero,
                    FdwRevocationChecks = WTD_REVOKE_NONE,
                    PPolicyCallbackData = IntPtr.Zero,
                    PSipClientData = IntPtr.Zero,
                    PwszUrlReference = IntPtr.Zero
                };

                Marshal.StructureToPtr(sFileInfo, pFile, false);
                Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, pgActionID, false);
                Marshal.StructureToPtr(sWintrustData, pWVTData, false);

                //dwRet equal to 0 is good, else bad
                uint dwRet = SafeNativeMethods.WinVerifyTrust(IntPtr.Zero, pgActionID, pWVTData);
                return 0 == dwRet;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (IntPtr.Zero != pFile)
                {
                    Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(pFile);
                }

                if (IntPtr.Zero != pgActionID)
                    Marshal.FreeHGlobal(pgActionID);

                if (IntPtr.Zero != pWVTData)
                    Marshal.FreeHGlobal(pWVTData);
            }
        }

        /// <summary>
        /// Reads whether the file exists, whether its signature is trusted, and the signer's CN.
        /// </summary>
        /// <param name="fileName">file full path</param>
        public static FileCertInfo GetFileSignature(string fileName)
        {
            string expandedFileName = Environment.ExpandEnvironmentVariables(fileName);

            FileCertInfo fileCertInfo = new FileCertInfo();
            if (!File.Exists(expandedFileName))
            {
                fileCertInfo.FileExist = false;
                return fileCertInfo;
            }
            fileCertInfo.FileExist = true;

            try
            {
                if (VerifyFileTrust(expandedFileName))
                {
                    fileCertInfo.IsSign = true;
                    X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(expandedFileName));
                    fileCertInfo.CN = cert.GetNameInfo(X509NameType.SimpleName, false);
                }
            }
            catch
            {
                fileCertInfo.IsSign = false;
            }

            return fileCertInfo;
        }
    }
}
