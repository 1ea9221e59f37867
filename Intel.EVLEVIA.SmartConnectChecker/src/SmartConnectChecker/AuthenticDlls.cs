/*
 * Checks a file's Authenticode signature through the Windows WinVerifyTrust API, then reads
 * details of the signing certificate and its chain. VerifyFileTrust builds the native
 * WINTRUST_FILE_INFO and WINTRUST_DATA structures in unmanaged memory, calls WinVerifyTrust with
 * no UI, and frees that memory in a finally block. GetFileSignature and
 * VerifyFileSignatureRootHash both call VerifyFileTrust first and read the certificate only when
 * it returns true. GetFileSignature fills a FileCertInfo with the file's existence, the signer's
 * subject and common name, and the thumbprint of the last chain element. FileCertInfo then
 * compares two such results, either fully or partially.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Intel.EVLEVIA.SmartConnectChecker
{
    class AuthenticDlls
    {
        /// <summary>
        /// Thumbprints in the hex form that GetCertHashString and Thumbprint return; the comparison
        /// in VerifyFileSignatureRootHash ignores case.
        /// </summary>
        public static readonly string IntelHash = "F19B68BEB4ACB3F92AFD1008F2456FBC28FCC49C";       	//certificate thumbprint
        public static readonly string IntelSmartConnectHash = "5CC4A7D43138BF8FC86CA9107E9753B0228EBDD6";       //certificate thumbprint

        /// <summary>
        /// Action identifier handed to WinVerifyTrust; the API takes a pointer, so VerifyFileTrust
        /// copies it into unmanaged memory on each call.
        /// </summary>
        private static Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00aac56b-cd44-11d0-8cc2-00c04fc295ee}");
        /// <summary>
        /// Provider flags combined in VerifyFileTrust: check revocation of the end certificate
        /// only, using only URL data already cached.
        /// </summary>
        private const uint WTD_REVOCATION_CHECK_END_CERT = 0x00000020;
        private const uint WTD_CACHE_ONLY_URL_RETRIEVAL = 0x00001000;
        private const uint WTD_STATEACTION_IGNORE = 0x00000000;
        /// <summary>
        /// With no UI, WinVerifyTrust shows no dialogs, which matches the zero window handle passed
        /// in.
        /// </summary>
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_UICONTEXT_EXECUTE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_REVOKE_NONE = 0;

        /// <summary>
        /// Managed copy of the native structure, written with StructureToPtr, so its fields must
        /// stay in this order; the path is marshaled as a native string pointer.
        /// </summary>
        private struct WINTRUST_FILE_INFO : IDisposable
        {
            public uint CbStruct;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string PcwszFilePath;
            public IntPtr HFile;
            public IntPtr PgKnownSubject;

            /// <summary>
            /// Frees the known-subject GUID block only when one was set; VerifyFileTrust always
            /// leaves it zero.
            /// </summary>
            public void Dispose()
            {
                if (IntPtr.Zero != PgKnownSubject)
                {
                    // destroy the structure
                    Marshal.DestroyStructure(PgKnownSubject, typeof(Guid));

                    // free the memory
                    Marshal.FreeHGlobal(PgKnownSubject);
                }
            }
        }

        /// <summary>
        /// Managed copy of the native structure; PFile is read as a WINTRUST_FILE_INFO pointer only
        /// when DwUnionChoice is WTD_CHOICE_FILE.
        /// </summary>
        private struct WINTRUST_DATA : IDisposable
        {
            public uint CbStruct;
            public IntPtr PPolicyCallbackData;
            public IntPtr PSipClientData;
            public uint DwUiChoice;
            public uint FdwRevocationChecks;
            public uint DwUnionChoice;
            // pointer to WINTRUST_FILE_INFO structure
            public IntPtr PFile;		//Input, required
            public uint DwStateAction;
            public IntPtr HWvtStateData;
            public IntPtr PwszUrlReference;
            public uint DwProvFlags;
            public uint DwUiContext;

            /// <summary>
            /// VerifyFileTrust does not call this; it does the same cleanup itself in its finally
            /// block.
            /// </summary>
            public void Dispose()
            {
                if (DwUnionChoice == WTD_CHOICE_FILE)
                {
                    WINTRUST_FILE_INFO info = new WINTRUST_FILE_INFO();
                    Marshal.PtrToStructure(PFile, info);

                    info.Dispose();

                    // destroy the structure
                    Marshal.DestroyStructure(PFile, typeof(WINTRUST_FILE_INFO));

                    // free the memory
                    Marshal.FreeHGlobal(PFile);
                }
            }
        }

        /// <summary>
        /// SetLastError keeps the native error code available through Marshal.GetLastWin32Error
        /// after the call.
        /// </summary>
        internal static class SafeNativeMethods
        {
            [DllImport("Wintrust.dll", EntryPoint = "WinVerifyTrust", CharSet = CharSet.Auto, SetLastError = true)]
            internal static extern uint WinVerifyTrust(IntPtr hWnd,
                IntPtr pgActionID,
                IntPtr pWVTData);
        }

        /// <summary>
        /// Returns true only when WinVerifyTrust returns 0. It throws ArgumentException on a null
        /// or empty name, and any exception while marshaling or calling gives false.
        /// </summary>
        public static bool VerifyFileTrust(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException();

            IntPtr pgActionID = IntPtr.Zero;
            IntPtr pWVTData = IntPtr.Zero;
            IntPtr pFileInfo = IntPtr.Zero;
            // Records whether the file info was written, so the finally block runs
            // DestroyStructure, which frees the marshaled path string, only on initialized memory.
            bool fileInfoMarshaled = false;

            try
            {
                pgActionID = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                pWVTData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA)));

                WINTRUST_FILE_INFO sFileInfo = new WINTRUST_FILE_INFO
                {
                    PcwszFilePath = fileName,
                    PgKnownSubject = IntPtr.Zero,
                    HFile = IntPtr.Zero,
                    CbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))
                };

                WINTRUST_DATA sWintrustData = new WINTRUST_DATA
                {
                    PFile = pFileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))),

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

                // fDeleteOld is false because the block comes straight from AllocHGlobal and holds
                // nothing to release.
                Marshal.StructureToPtr(sFileInfo, sWintrustData.PFile, false);
                fileInfoMarshaled = true;
                Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, pgActionID, true);
                Marshal.StructureToPtr(sWintrustData, pWVTData, true);

                //dwRet equal to 0 is good, else bad
                uint dwRet = SafeNativeMethods.WinVerifyTrust(IntPtr.Zero, pgActionID, pWVTData);
                // Any nonzero status, such as an unsigned file or an untrusted chain, counts as
                // not trusted.
                return 0 == dwRet;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (IntPtr.Zero != pgActionID)
                    Marshal.FreeHGlobal(pgActionID);

                if (IntPtr.Zero != pWVTData)
                    Marshal.FreeHGlobal(pWVTData);

                // The path string that StructureToPtr allocated is released before the block
                // holding its pointer is freed.
                if (IntPtr.Zero != pFileInfo)
                {
                    if (fileInfoMarshaled)
                        Marshal.DestroyStructure(pFileInfo, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(pFileInfo);
                }
            }
        }

        //fileName - file full path
        public static FileCertInfo GetFileSignature(string fileName)
        {
            // Expands environment variables, so a path such as "%SystemRoot%\x.dll" resolves
            // before the existence check.
            string expandedFileName = Environment.ExpandEnvironmentVariables(fileName);

            // File exist or not
            FileCertInfo fileCertInfo = new FileCertInfo();
            // A missing file returns with FileExist false and every other field at its default:
            // IsSign false, strings null.
            if (!System.IO.File.Exists(expandedFileName))
            {
                fileCertInfo.FileExist = false;
                return fileCertInfo;
            }
            fileCertInfo.FileExist = true;

            try
            {
                // When trust fails, the result keeps IsSign false and null strings while FileExist
                // stays true.
                if (VerifyFileTrust(expandedFileName))
                {
                    fileCertInfo.IsSign = true;
                    // CreateFromSignedFile takes the signer's certificate from the file's embedded
                    // signature.
                    X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(expandedFileName));

                    fileCertInfo.Subject = cert.Subject;
                    fileCertInfo.CN = cert.GetNameInfo(X509NameType.SimpleName, false);

                    // The true argument builds the chain in the machine context.
                    X509Chain chain = new X509Chain(true);//use machine context X509 chain
                    // revocation is not checked
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

                    // A failed build is flagged, but the thumbprint is still taken from whatever
                    // elements the retry chain holds.
                    fileCertInfo.RootThumbprintRetrievedFailed = !chain.Build(cert);
                    // additional verification in case if the first build-chain attempt failed
                    if (fileCertInfo.RootThumbprintRetrievedFailed)
                    {
                        // reset chain
                        chain.Reset();

                        // try chain build again with new chain
                        X509Chain chain2 = new X509Chain();
                        chain2.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                        // The second chain uses the default current-user context.
                        // RootThumbprintRetrievedFailed ends up reflecting this attempt only.
                        fileCertInfo.RootThumbprintRetrievedFailed = !chain2.Build(cert);

                        // use chain 2 to retrieve root thumbprint
                        fileCertInfo.RootThumbprint = chain2.ChainElements[chain2.ChainElements.Count - 1].Certificate.Thumbprint;
                        chain2.Reset();
                    }
                    else
                    {
                        // use chain 1 to retrieve root thumbprint
                        fileCertInfo.RootThumbprint = chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Thumbprint;
                        // The last chain element is the farthest certificate the chain reached,
                        // normally the root.
                        chain.Reset();
                    }
                }
            }
            catch
            {
                // An exception after IsSign was set resets it to false, but Subject, CN and
                // RootThumbprint may already be filled.
                fileCertInfo.IsSign = false;
            }

            return fileCertInfo;
        }

        //fileName - file full path
        //hash - certificate hash value
        public static bool VerifyFileSignatureRootHash(string fileName, string hash)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException();

            // An untrusted file returns false before the certificate is read, so the hash
            // comparison only runs on trusted files.
            if (!VerifyFileTrust(fileName))
                return false;

            X509Certificate x509Cert = X509Certificate.CreateFromSignedFile(fileName);
            // This is the SHA-1 hash of the signing certificate itself, not of a chain root.
            string currenthash = x509Cert.GetCertHashString();

            // Case-insensitive, so "ab12" matches "AB12"; a null hash never equals the non-null
            // current hash.
            return string.Equals(hash, currenthash, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Result of GetFileSignature: FileExist tells whether the file was found, and the other fields
    /// are filled only for trusted signed files.
    /// </summary>
    public class FileCertInfo
    {
        public string Subject { get; set; }
        public string RootThumbprint { get; set; }
        public bool IsSign { get; set; }
        public bool FileExist { get; set; }
        public bool IsCompromised { get; set; }
        public bool RootThumbprintRetrievedFailed { get; set; }
        public string CN { get; set; }
        /// <summary>
        /// Subject, IsSign and RootThumbprint must all match; two null subjects or thumbprints
        /// count as equal.
        /// </summary>
        public bool IsSignatureEqual(FileCertInfo fileCertInfo)
        {
            if (fileCertInfo == null)
                return false;

            return Subject == fileCertInfo.Subject &&
                    fileCertInfo.IsSign == IsSign &&
                    fileCertInfo.RootThumbprint == RootThumbprint;
        }

        /// <summary>
        /// When this instance's root lookup failed, the thumbprint check is skipped; the argument's
        /// RootThumbprintRetrievedFailed flag is not consulted.
        /// </summary>
        public bool IsSignaturePartiallyEqual(FileCertInfo fileCertInfo)
        {
            if (fileCertInfo == null)
                return false;

            return Subject == fileCertInfo.Subject &&
                  fileCertInfo.IsSign == IsSign &&
                  (RootThumbprintRetrievedFailed || (fileCertInfo.RootThumbprint == RootThumbprint));
        }
    }
}
