using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace Intel.EVLEVIA.Security.Authenticode
{
    /// <summary>
    /// Authenticode subcheck to verify the file signature
    /// </summary>
    public class Authenticode
    {
        /// <summary>
        /// Intel files are signed using these signatures
        /// </summary>
        public static readonly List<String> IntelHash = new List<String> { "F19B68BEB4ACB3F92AFD1008F2456FBC28FCC49C", 
            "\u200F\u200FC1090B1606F9BC9293BAE8BFC3CF12C3061EE5E9", 
            "2D26F941D54368BF2226A41B8B7B012DB05EC044", 
            "\u200E\u200E02FaF3E291435468607857694DF5E45B68851868" };

        /// <summary>
        /// iSCT Hash
        /// </summary>
        public static readonly String IntelSmartConnectHash = "5CC4A7D43138BF8FC86CA9107E9753B0228EBDD6";

        /// <summary>
        /// ICP Hash
        /// </summary>
        public static readonly String IntelConnectCenterHash = "4AB584BBF4C1A1E6DE0CF085583E8EC8EF4C36C7";

        /// <summary>
        /// Intel Widi Certificate Subject, the CN part
        /// </summary>
        public static readonly string IntelWidiCertificateSubjectCNv3 = "Intel Corporation";

        /// <summary>
        /// Intel Widi Certificate Subject, the CN part
        /// </summary>
        public static readonly string IntelWidiCertificateSubjectCNv4 = "Intel Wireless Display";

        /// <summary>
        /// Intel Widi Certificate Subject, the CN part
        /// </summary>
        public static readonly string IntelWidiCertificateSubjectCNv6 = "Intel(R) Wireless Display";

        /// <summary>
        /// Intel Smart Connect Certificate Subject, the CN part
        /// </summary>
        public static readonly string IntelSmartConnectCertificateSubjectCNv4 = "Intel(R) Smart Connect software";

        /// <summary>
        /// Intel Smart Connect Certificate Subject, the CN part
        /// </summary>
        public static readonly string IntelSmartConnectCertificateSubjectCNv5 = "Intel CASE";

        /// <summary>
        /// These values are passed straight to WinVerifyTrust and must keep the numeric values
        /// wintrust.h defines; GUID and flags are not interchangeable between versions.
        /// </summary>
        private static Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00aac56b-cd44-11d0-8cc2-00c04fc295ee}");
        private const uint WTD_REVOCATION_CHECK_END_CERT = 0x00000020;
        private const uint WTD_REVOCATION_CHECK_CHAIN = 0x00000040;
        private const uint WTD_CACHE_ONLY_URL_RETRIEVAL = 0x00001000;    // affects CRL retrieval and AIA retrieval
        private const uint WTD_STATEACTION_IGNORE = 0x00000000;
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_UICONTEXT_EXECUTE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_REVOKE_NONE = 0x00000000;
        private const uint WTD_REVOKE_WHOLECHAIN = 0x00000001;
        
        /// <summary>
        /// Field order and types mirror the native WINTRUST_FILE_INFO layout; reordering or
        /// retyping breaks marshalling.
        /// </summary>
        private struct WINTRUST_FILE_INFO : IDisposable
        {
            /// <summary>
            /// The size, in bytes, of this structure
            /// </summary>
            public uint CbStruct;

            /// <summary>
            /// Pointer to the file name to be verifyied
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string PcwszFilePath;

            /// <summary>
            /// Optional, used to add indirect data to the hash.
            /// </summary>
            public IntPtr HFile;

            /// <summary>
            /// Optional, copied to pgKnownSubject of the WTHelperProvDataStruct struct
            /// </summary>
            public IntPtr PgKnownSubject;

            /// <summary>
            /// Dispose
            /// </summary>
            public void Dispose()
            {
                // Frees the known-subject GUID only when one was allocated; VerifyFileTrust always
                // leaves it zero.
                if (IntPtr.Zero != this.PgKnownSubject)
                {
                    Marshal.DestroyStructure(this.PgKnownSubject, typeof(Guid));
                    Marshal.FreeHGlobal(this.PgKnownSubject);
                }
            }
        }

        /// <summary>
        /// Field order mirrors the native WINTRUST_DATA layout and CbStruct tells the native side
        /// which fields exist, so neither may change independently.
        /// </summary>
        private struct WINTRUST_DATA : IDisposable
        {
            /// <summary>
            /// The caller must populate this member with the size, in bytes, of the WINTRUST_DATA structure.
            /// </summary>
            public uint CbStruct;

            /// <summary>
            /// The caller must set this member to NULL.
            /// This member is not included in the WINTRUST_DATA structure that is overlayed for Windows 7.
            /// </summary>
            public IntPtr PPolicyCallbackData;

            /// <summary>
            /// The caller must set this member to NULL.
            /// This member is not included in the WINTRUST_DATA structure that is overlayed for Windows 7.
            /// </summary>
            public IntPtr PSipClientData;

            /// <summary>
            /// The caller must set this member to a WinTrust defined constant that specifies whether dialog boxes will be displayed by WinVerifyTrust.
            /// </summary>
            public uint DwUiChoice;

            /// <summary>
            /// The caller must set this member to a Wintrust.h-defined WTD_REVOKE Xor'd combination value that enables or disables certificate revocation checking.
            /// </summary>
            public uint FdwRevocationChecks;

            /// <summary>
            /// The caller must set this member to a wintrust.h-defined unions choice value that indicates what will be verified.
            /// When set to WTD_CHOICE_FILE, the caller must point pFile to a valid WINTRUST_FILE_INFO structure.
            /// Other values are defined in Wintrust.h.
            /// </summary>
            public uint DwUnionChoice;

            /// <summary>
            /// If the dwUnionChoice member is set to WTD_CHOICE_FILE, the caller must point this member to a WinTrust initialized WINTRUST_FILE_INFO structure.
            /// </summary>
            public IntPtr PFile;

            /// <summary>
            /// The caller must set this member to a valid member of the WTD_STATEACTION enumeration.
            /// </summary>
            public uint DwStateAction;

            /// <summary>
            /// Optional.
            /// If the dwStateAction member is set to WTD_STATEACTION_VERIFY, the caller may create a WinTrust state data structure and set this member to the handle value.
            /// When WinVerifyTrust returns this member will contain a valid state handle to a WinTrust state structure that contains the data.
            /// The state structure is valid for the lifetime or scope of the calling code or until the WinTrust action value is set to WTD_STATEACTION_CLOSE.
            /// </summary>
            public IntPtr HWvtStateData;

            /// <summary>
            /// Optional.
            /// If dwUIChoice is set to WTD_UI_ONLY, the caller can point this member to a caller-created Unicode string value that contains a URL.
            /// This URL points to an external viewer that verifies the trust chain for the subject.
            /// </summary>
            public IntPtr PwszUrlReference;

            /// <summary>
            /// The caller must populate this member with a valid flag from the WTD_PROV_FLAGS enumeration.
            /// </summary>
            public uint DwProvFlags;

            /// <summary>
            /// The caller must populate this member with one of the following values, which indicate what type of action is taken.
            /// WTD_UICONTEXT_EXECUTE, WTD_UICONTEXT_INSTALL
            /// </summary>
            public uint DwUiContext;

            /// <summary>
            /// Dispose
            /// </summary>
            public void Dispose()
            {
                // 1 is WTD_CHOICE_FILE; only then does PFile point to an unmanaged
                // WINTRUST_FILE_INFO owned by this struct.
                if (1 == this.DwUnionChoice)
                {
                    WINTRUST_FILE_INFO info = new WINTRUST_FILE_INFO();
                    info = (WINTRUST_FILE_INFO)Marshal.PtrToStructure(this.PFile, typeof(WINTRUST_FILE_INFO));
                    info.Dispose();
                    Marshal.DestroyStructure(this.PFile, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(this.PFile);
                }
            }
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Wrapper, DLL imports
            /// </summary>
            [DllImport("Wintrust.dll", CharSet = CharSet.Auto, SetLastError = true)]
            internal static extern uint WinVerifyTrust(
                IntPtr hWnd,
                IntPtr pgActionID,
                IntPtr pWVTData);
        }

        /// <summary>
        /// Takes object so it can serve as a thread start callback; a non-string argument becomes
        /// null and makes VerifyFileTrust throw.
        /// </summary>
        private static void VerifyFileTrustWithCrlCheckThread(object fileNameAsObject)
        {
            Authenticode.VerifyFileTrust(fileNameAsObject as string, true);
        }
        
        /// <summary>
        /// Verifies the integrity of the file specified by filename and checks its publisher certificate
        /// </summary>
        /// <param name="fileName">Path of the file to be checked</param>
        /// <returns>true if the file had a valid software publishing certificate; otherwise, false</returns>
        public static bool VerifyFileTrust(string fileName)
        {
            // Without revocation checking, so the check does not wait on network retrieval.
            return Authenticode.VerifyFileTrust(fileName, false);
        }

        /// <summary>
        /// Verifies the integrity of the file specified by filename and checks its publisher certificate
        /// </summary>
        /// <param name="fileName">Path of the file to be checked</param>
        /// <param name="checkRevocation">Check the certificate for Revocation. This might take longer to be checked</param>
        /// <returns>true if the file had a valid software publishing certificate; otherwise, false</returns>
        public static bool VerifyFileTrust(string fileName, bool checkRevocation)
        {
            // Null or empty paths are rejected before any unmanaged memory is allocated.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException();
            }

            // Environment variables such as %ProgramFiles% are expanded so callers may pass
            // unexpanded paths.
            string expandedFileName = Environment.ExpandEnvironmentVariables(fileName);
            IntPtr pActionGuid = IntPtr.Zero;
            IntPtr pTrustData = IntPtr.Zero;
            WINTRUST_DATA trustData = new WINTRUST_DATA();

            try
            {
                pActionGuid = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                pTrustData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA)));

                WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO()
                {
                    PcwszFilePath = expandedFileName,
                    PgKnownSubject = IntPtr.Zero,
                    HFile = IntPtr.Zero,
                    CbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))
                };

                trustData = new WINTRUST_DATA()
                {
                    CbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)),
                    DwProvFlags = WTD_CACHE_ONLY_URL_RETRIEVAL | WTD_REVOCATION_CHECK_END_CERT,
                    DwStateAction = WTD_STATEACTION_IGNORE,
                    DwUiChoice = WTD_UI_NONE,
                    DwUiContext = WTD_UICONTEXT_EXECUTE,
                    DwUnionChoice = WTD_CHOICE_FILE,
                    FdwRevocationChecks = WTD_REVOKE_NONE,
                    HWvtStateData = IntPtr.Zero,
                    PFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))),
                    PPolicyCallbackData = IntPtr.Zero,
                    PSipClientData = IntPtr.Zero,
                    PwszUrlReference = IntPtr.Zero
                };

                // Revocation mode replaces the cache-only provider flags entirely, so CRL
                // retrieval may go to the network and take longer.
                if (checkRevocation)
                {
                    trustData.DwProvFlags = WTD_REVOCATION_CHECK_CHAIN;
                    trustData.FdwRevocationChecks = WTD_REVOKE_WHOLECHAIN;
                }

                // The file info must be copied to unmanaged memory before the trust data holding
                // its pointer is marshalled.
                Marshal.StructureToPtr(fileInfo, trustData.PFile, false);
                Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, pActionGuid, true);
                Marshal.StructureToPtr(trustData, pTrustData, true);

                // No window handle is passed; WTD_UI_NONE keeps WinVerifyTrust from showing
                // dialogs.
                uint result = Authenticode.NativeMethods.WinVerifyTrust(IntPtr.Zero, pActionGuid, pTrustData);

                // Any nonzero result, including unsigned or untrusted, counts as not trusted.
                return result == 0;
            }
            catch (Exception)
            {
                // Marshalling or interop failures are reported as untrusted rather than thrown.
                return false;
            }
            finally
            {
                // The file info block at trustData.PFile is released through Dispose, then the
                // GUID and trust data blocks are freed.
                trustData.Dispose();
                if (IntPtr.Zero != pActionGuid)
                {
                    Marshal.FreeHGlobal(pActionGuid);
                }

                if (IntPtr.Zero != pTrustData)
                {
                    Marshal.FreeHGlobal(pTrustData);
                }
            }
        }

        /// <summary>
        /// Get the file signature
        /// This method requires that the file exists and the user to have read access, so no exceptions would be thrown.
        /// </summary>
        /// <param name="fileName">File to get signature from</param>
        /// <returns>FileCertInfo with the signature information</returns>
        public static FileCertInfo GetFileSignature(string fileName)
        {
            // A missing file yields FileExist false with every other field left at its default.
            string expandedFileName = Environment.ExpandEnvironmentVariables(fileName);
            FileCertInfo wlFileCertInfo = new FileCertInfo();

            if (!File.Exists(expandedFileName))
            {
                wlFileCertInfo.FileExist = false;
                return wlFileCertInfo;
            }

            wlFileCertInfo.FileExist = true;

            try
            {
                // Certificate details are filled in only when the file passes the trust check;
                // otherwise IsSign stays false and Subject and thumbprints stay null.
                if (VerifyFileTrust(expandedFileName))
                {
                    wlFileCertInfo.IsSign = true;

                    X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(expandedFileName));
                    wlFileCertInfo.Subject = cert.Subject;
                    wlFileCertInfo.SubjectThumbprint = cert.Thumbprint;

                    Authenticode.X509Chain(cert, wlFileCertInfo);

                    wlFileCertInfo.CN = cert.GetNameInfo(X509NameType.SimpleName, false);
                    
                    wlFileCertInfo.FileHash = GetFileHash(expandedFileName);
                }
            }
            catch
            {
                // Any failure while reading certificate details marks the file unsigned, even
                // though some fields may already be set.
                wlFileCertInfo.IsSign = false;
            }

            return wlFileCertInfo;
        }

        /// <summary>
        /// Get file hash SHA256
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>the file hash</returns>
        private static string GetFileHash(string fileName)
        {
            try
            {
                // A 1 MiB buffer reduces read calls when hashing large files.
                using (BufferedStream bs = new BufferedStream(File.OpenRead(fileName), 1048576))
                {
                    // Result is uppercase hex pairs joined by dashes, for example "AB-01-..."; 32
                    // bytes give 95 characters.
                    return System.BitConverter.ToString(new System.Security.Cryptography.SHA256Managed().ComputeHash(bs));
                }
            }
            catch (Exception)
            {
                // Null means the hash could not be read, which the signature comparisons treat as
                // a value of its own.
                return null;
            }
        }

        /// <summary>
        /// Records the last chain element as the root thumbprint and flags whether the only chain
        /// problem was a partial chain.
        /// </summary>
        private static bool X509Chain(X509Certificate2 cert, FileCertInfo fileCertInfo)
        {
            X509Chain chain = new X509Chain(true);

            // Revocation is not checked so chain building does not depend on network access.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

            //// Retrieve the certification chain and check the certificate revocation status: NoCheck for Containment
            bool isValid = chain.Build(cert);

            if (!isValid)
            {
                // On a partial chain a fresh chain object replaces the built one and is built
                // again, so the root lookup below reads its topmost element.
                if (chain.ChainStatus.Any(status => status.Status == X509ChainStatusFlags.PartialChain))
                {
                    //// Root CA is untrusted or missing from windows root locations (for example: WS2008R2 root locations do not contain chain used by iSCT install exe)
                    //// Verify chain without root certificate to get proper RootThumbprint
                    chain.Reset();
                    chain = new X509Chain(false);
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    chain.Build(cert);
                }
            }

            try
            {
                // The last element is the topmost certificate found; an empty chain throws and is
                // caught below.
                fileCertInfo.RootThumbprint = chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Thumbprint;
            }
            catch
            {
                fileCertInfo.RootThumbprint = null;
            }

            // The network-only flag is set only for invalid chains, so it stays false after a
            // successful build.
            if (!isValid)
            {
                bool RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = true;
                for (int i = 0; i < chain.ChainStatus.Length; ++i)
                {
                    X509ChainStatus cs = chain.ChainStatus[i];

                    // Any status besides PartialChain and NoError means a real chain problem, so
                    // the fallback match must not be used.
                    if (cs.Status != X509ChainStatusFlags.PartialChain && (int)cs.Status != 0)
                    {
                        RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = false;
                    }
                }
                fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat;
            }

            chain.Reset();

            return isValid;
        }

        /// <summary>
        /// Verifies the integrity of the file specified by filename and checks its publisher certificate
        /// </summary>
        /// <param name="fileName">Path of the file to be checked</param>
        /// <param name="hash">hash</param>
        /// <returns>true if the file had a valid software publishing certificate; otherwise, false</returns>
        public static bool VerifyFileSignatureRootHash(string fileName, string hash)
        {
            // Wraps a single hash in a list so both overloads share one comparison.
            return Authenticode.VerifyFileSignatureRootHash(fileName, new List<string> { hash });
        }

        /// <summary>
        /// Verifies the integrity of the file specified by filename and checks its publisher certificate
        /// </summary>
        /// <param name="fileName">Path of the file to be checked</param>
        /// <param name="hashList">Hash list</param>
        /// <returns>true if the file had a valid software publishing certificate; otherwise, false</returns>
        public static bool VerifyFileSignatureRootHash(string fileName, List<string> hashList)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException();
            }

            if (!Authenticode.VerifyFileTrust(fileName))
            {
                return false;
            }

            // Reached only for files that pass the trust check; exceptions here are not caught.
            X509Certificate cert = X509Certificate.CreateFromSignedFile(fileName);
            // This is the signer certificate's SHA-1 hash, not the root's, despite the method
            // name.
            string hash = cert.GetCertHashString();

            foreach (string hsh in hashList)
            {
                // Case-insensitive so uppercase and lowercase hex entries both match.
                if (string.Equals(hsh, hash, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
