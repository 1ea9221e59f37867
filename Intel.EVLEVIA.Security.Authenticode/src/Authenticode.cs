/*
 * Checks Authenticode signatures on files through the native WinVerifyTrust call, and reads
 * details of the signing certificate with the managed X509 classes. VerifyFileTrust builds the
 * WINTRUST_FILE_INFO and WINTRUST_DATA blocks in unmanaged memory, calls the native API, and frees
 * the blocks in its finally. GetFileSignature and VerifyFileSignatureRootHash both call
 * VerifyFileTrust first and only then extract the certificate, so a file whose signature does not
 * verify yields no certificate data. GetFileSignature then passes the certificate to X509Chain to
 * fill the root thumbprint fields and hashes the file contents with GetFileHash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
namespace Intel.EVLEVIA.Security.Authenticode
{
    public class Authenticode
    {
        /// <summary>
        /// Flag values for WINTRUST_DATA: the WTD_REVOCATION_CHECK_* and
        /// WTD_CACHE_ONLY_URL_RETRIEVAL values go into DwProvFlags, the WTD_REVOKE_* values into
        /// FdwRevocationChecks, and the rest into the UI, state-action and union-choice fields.
        /// </summary>
        private const UInt32 WTD_REVOCATION_CHECK_END_CERT = 0x00000020;
        private const UInt32 WTD_REVOCATION_CHECK_CHAIN = 0x00000040;
        private const UInt32 WTD_CACHE_ONLY_URL_RETRIEVAL = 0x00001000;
        private const UInt32 WTD_STATEACTION_IGNORE = 0x00000000;
        private const UInt32 WTD_UI_NONE = 0x00000002;
        private const UInt32 WTD_UICONTEXT_EXECUTE = 0x00000000;
        private const UInt32 WTD_CHOICE_FILE = 1;
        private const UInt32 WTD_REVOKE_NONE = 0x00000000;
        private const UInt32 WTD_REVOKE_WHOLECHAIN = 0x00000001;

        /// <summary>
        /// Thumbprint strings in the form VerifyFileSignatureRootHash compares, case-insensitively,
        /// against a certificate hash.
        /// </summary>
        public static readonly List<string> IntelHash = new List<string>
                                                        {
                                                            @"F19B68BEB4ACB3F92AFD1008F2456FBC28FCC49C",
                                                            "\u200F\u200FC1090B1606F9BC9293BAE8BFC3CF12C3061EE5E9",
                                                            @"2D26F941D54368BF2226A41B8B7B012DB05EC044",
                                                            "\u200E\u200E02FaF3E291435468607857694DF5E45B68851868"
                                                        };


        public static readonly String IntelSmartConnectHash = @"5CC4A7D43138BF8FC86CA9107E9753B0228EBDD6";
        public static readonly String IntelConnectCenterHash = @"4AB584BBF4C1A1E6DE0CF085583E8EC8EF4C36C7";

        /// <summary>
        /// Subject common-name strings, in the same form GetFileSignature stores in FileCertInfo.CN
        /// from the certificate's simple name.
        /// </summary>
        public static readonly String IntelWidiCertificateSubjectCNv3 = "Intel Corporation";
        public static readonly String IntelWidiCertificateSubjectCNv4 = "Intel Wireless Display";
        public static readonly String IntelWidiCertificateSubjectCNv6 = "Intel(R) Wireless Display";

        public static readonly String IntelSmartConnectCertificateSubjectCNv4 = "Intel(R) Smart Connect software";
        public static readonly String IntelSmartConnectCertificateSubjectCNv5 = "Intel CASE";

        /// <summary>
        /// Action identifier passed to WinVerifyTrust; VerifyFileTrust copies it into unmanaged
        /// memory on each call, because the native function takes a pointer to it.
        /// </summary>
        private static Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00aac56b-cd44-11d0-8cc2-00c04fc295ee}");

        /// <summary>
        /// Managed mirror of the native file-info block, so the field order must stay as it is for
        /// StructureToPtr to produce the layout WinVerifyTrust reads.
        /// </summary>
        private struct WINTRUST_FILE_INFO : IDisposable
        {
            public UInt32 CbStruct;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string PcwszFilePath;

            public IntPtr HFile;

            public IntPtr PgKnownSubject;

            /// <summary>
            /// Releases only the subject GUID block, and only when one was allocated; the file path
            /// string is not freed here.
            /// </summary>
            public void Dispose()
            {

                // Free the subject guid stuct if the pointer isn't null
                if (IntPtr.Zero != this.PgKnownSubject)
                {
                    Marshal.DestroyStructure(this.PgKnownSubject, typeof(Guid));
                    Marshal.FreeHGlobal(this.PgKnownSubject);
                }
            }
        }

        /// <summary>
        /// Managed mirror of the native trust-data block; DwUnionChoice tells which kind of block
        /// PFile points to, so the field order must not change.
        /// </summary>
        private struct WINTRUST_DATA : IDisposable
        {
            public uint CbStruct;
            public IntPtr PPolicyCallbackData;
            public IntPtr PSipClientData;
            public uint DwUiChoice;
            public uint FdwRevocationChecks;
            public uint DwUnionChoice;
            public IntPtr PFile;
            public uint DwStateAction;
            public IntPtr HWvtStateData;
            public IntPtr PwszUrlReference;
            public uint DwProvFlags;
            public uint DwUiContext;

            /// <summary>
            /// Only for the file union choice: it reads the file-info block back from PFile, frees
            /// its GUID block, then destroys and frees the file-info block itself.
            /// </summary>
            public void Dispose()
            {
                if (WTD_CHOICE_FILE == DwUnionChoice)
                {
                    WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO();
                    Marshal.PtrToStructure(PFile, fileInfo);
                    fileInfo.Dispose();
                    Marshal.DestroyStructure(this.PFile, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(this.PFile);
                }
            }
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Returns zero when the subject's signature verifies under the given action;
            /// VerifyFileTrust treats every other value as failure.
            /// </summary>
            [DllImport("Wintrust.dll", CharSet = CharSet.Auto, SetLastError = true)]
            internal static extern UInt32 WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWVTData);
        }
        
        /// <summary>
        /// Takes an object so it matches a thread-start delegate signature, and always asks for
        /// revocation checking; a non-string argument becomes null and makes VerifyFileTrust throw
        /// ArgumentException.
        /// </summary>
        private static void VerifyFileTrustWithCrlCheckThread(object fileNameAsObject)
        {
            VerifyFileTrust(fileNameAsObject as string, true);
        }

        /// <summary>
        /// Verifies without revocation checking of the certificate chain.
        /// </summary>
        public static bool VerifyFileTrust(string fileName)
        {
            return VerifyFileTrust(fileName, false);
        }

        /// <summary>
        /// Returns true only when WinVerifyTrust returns zero; any exception after the argument
        /// check is swallowed and gives false.
        /// </summary>
        public static bool VerifyFileTrust(string fileName, bool checkRevocation)
        {
            // The check sits outside the try, so an empty or null name throws to the caller
            // instead of returning false.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException();
            }

            // Environment variables in the path are expanded before use, e.g.
            // "%WINDIR%\notepad.exe" becomes the full path under the Windows directory.
            string processedFileName = Environment.ExpandEnvironmentVariables(fileName);

            IntPtr guidPtr = IntPtr.Zero;
            IntPtr trustDataPtr = IntPtr.Zero;
            IntPtr fileInfoPtr = IntPtr.Zero;
            // Set only after the file-info block has been written, so the finally block destroys
            // the marshalled path string only when it actually exists.
            bool fileInfoMarshalled = false;

            try
            {
                // Action Guid
                guidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (Guid)));

                // Trust data structure
                trustDataPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (WINTRUST_DATA)));

                // File Information Structure
                WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO
                                              {
                                                  PcwszFilePath = processedFileName,
                                                  PgKnownSubject = IntPtr.Zero,
                                                  HFile = IntPtr.Zero,
                                                  CbStruct = (UInt32)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO))
                                              };

                // Data structure
                WINTRUST_DATA trustData = new WINTRUST_DATA
                                          {
                                              CbStruct = (UInt32) Marshal.SizeOf(typeof (WINTRUST_DATA)),
                                              DwProvFlags = WTD_REVOCATION_CHECK_END_CERT | WTD_CACHE_ONLY_URL_RETRIEVAL,
                                              DwStateAction = WTD_STATEACTION_IGNORE,
                                              DwUiChoice = WTD_UI_NONE,
                                              DwUiContext = WTD_UICONTEXT_EXECUTE,
                                              DwUnionChoice = WTD_CHOICE_FILE,
                                              FdwRevocationChecks = WTD_REVOKE_NONE,
                                              HWvtStateData = IntPtr.Zero,
                                              PFile = fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (WINTRUST_FILE_INFO))),
                                              PPolicyCallbackData = IntPtr.Zero,
                                              PSipClientData = IntPtr.Zero,
                                              PwszUrlReference = IntPtr.Zero
                                          };


                // By default the end certificate is checked only against cached revocation data
                // and whole-chain revocation is off; with checkRevocation, DwProvFlags is
                // replaced, which drops the cache-only flag and checks the whole chain.
                if (checkRevocation)
                {
                    trustData.DwProvFlags = WTD_REVOCATION_CHECK_CHAIN;
                    trustData.FdwRevocationChecks = WTD_REVOKE_WHOLECHAIN;
                }

                // trustData holds only the pointer to this block, so the block must be filled
                // before WinVerifyTrust reads it through PFile.
                Marshal.StructureToPtr(fileInfo, trustData.PFile, false);
                fileInfoMarshalled = true;

                Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, guidPtr, true);
                Marshal.StructureToPtr(trustData, trustDataPtr, true);

                // A zero window handle together with WTD_UI_NONE means no dialog is shown.
                uint winVerifyTrustResult = NativeMethods.WinVerifyTrust(IntPtr.Zero, guidPtr, trustDataPtr);

                Boolean verified = (( 0 == winVerifyTrustResult  ));

                return verified;
            }
            catch (Exception)
            {
                // Failures in allocation, marshalling or the native call are all reported as an
                // unverified file.
                return false;
            }
            finally
            {
                // The GUID, trust-data and file-info blocks are all freed here.
                if (IntPtr.Zero != fileInfoPtr)
                {
                    // DestroyStructure frees the unmanaged copy of PcwszFilePath before the block
                    // itself is released.
                    if (fileInfoMarshalled)
                    {
                        Marshal.DestroyStructure(fileInfoPtr, typeof(WINTRUST_FILE_INFO));
                    }
                    Marshal.FreeHGlobal(fileInfoPtr);
                }

                if (IntPtr.Zero != guidPtr)
                {
                    Marshal.FreeHGlobal(guidPtr);
                }

                if (IntPtr.Zero != trustDataPtr)
                {
                    Marshal.FreeHGlobal(trustDataPtr);
                }
            }
        }

        /// <summary>
        /// Gets the file signature info. Verify trust is called then the certificate is built.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static FileCertInfo GetFileSignature(string fileName)
        {
            // This call runs outside the try, so a null fileName throws ArgumentNullException to
            // the caller.
            string processedFileName = Environment.ExpandEnvironmentVariables(fileName);

            FileCertInfo fileCertInfo = new FileCertInfo();

            //quick return if file doesn't exist
            if (!File.Exists(processedFileName))
            {
                // A missing file returns at once with no signature fields filled.
                fileCertInfo.FileExist = false;
                return fileCertInfo;
            }
            else
            {
                fileCertInfo.FileExist = true;
            }

            // Only a file that passes VerifyFileTrust without revocation checking has its
            // certificate, chain and hash read.
            try
            {
                //check if file is signed and signature is verified
                if (VerifyFileTrust(processedFileName))
                {
                    // Set before the certificate is read, so if anything after it throws, the
                    // catch turns it back to false.
                    fileCertInfo.IsSign = true;

                    //get the cert 
                    X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(processedFileName));
                    fileCertInfo.Subject = cert.Subject;
                    fileCertInfo.SubjectThumbprint = cert.Thumbprint;

                    //build chain and reset chain
                    X509Chain( cert, fileCertInfo);

                    //get the file signer info
                    fileCertInfo.CN = cert.GetNameInfo(X509NameType.SimpleName, false);

                    //hash the file
                    fileCertInfo.FileHash = GetFileHash(processedFileName);
                }
            }
            catch
            {
                // Fields already assigned before the exception, such as Subject or
                // SubjectThumbprint, keep their values.
                fileCertInfo.IsSign = false;
            }

            return fileCertInfo;
        }

        /// <summary>
        /// Hashes the whole file with SHA-256 through a 1 MiB buffer; any I/O or hashing error
        /// gives null instead of throwing.
        /// </summary>
        private static string GetFileHash(string fileName)
        {
            try
            {
                using (BufferedStream bs = new BufferedStream(File.OpenRead(fileName), 1048576))
                {
                    SHA256Managed sha256Managed = new SHA256Managed();
                    // BitConverter formats the 32-byte digest as uppercase hex pairs joined by
                    // dashes, e.g. "9F-86-D0-...", 95 characters in all.
                    return BitConverter.ToString(sha256Managed.ComputeHash(bs));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills RootThumbprint and, when the chain does not build, the offline-tolerance flag on
        /// fileCertInfo; returns whether the last Build call succeeded.
        /// </summary>
        private static bool X509Chain(X509Certificate2 cert, FileCertInfo fileCertInfo)
        {
            // The first build uses the machine certificate context, and revocation is not checked.
            X509Chain chain = new X509Chain(true)
                              {
                                  ChainPolicy = {RevocationMode = X509RevocationMode.NoCheck}
                              };

            //"first time" build, the revocation check is turned off
            bool result = chain.Build(cert); 

            if (!result)
            {
                // If the machine-context build failed with a partial chain, the chain is rebuilt
                // with the user context, whose stores may hold the missing intermediate or root.
                if (chain.ChainStatus.Any(status =>  status.Status == X509ChainStatusFlags.PartialChain ))
                {
                    // The replacement chain is built again so its elements and statuses are
                    // available below.
                    chain = new X509Chain(false)
                            {
                                ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck }
                            };
                    result = chain.Build(cert);
                }
            }

            //get the root cert thumbprint
            try
            {
                // The last chain element is the root, or the top certificate reached if the chain
                // is partial; with no elements the index is -1, the lookup throws, and
                // RootThumbprint becomes null.
                fileCertInfo.RootThumbprint = chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Thumbprint;
            }
            catch
            {
                fileCertInfo.RootThumbprint = null;
            }


            //check the chain status if chain build failed. if all status are Offline side error. Consider the result is still good.
            if (!result)
            {
                // Stays true only when every status is PartialChain or NoError; for example,
                // statuses {PartialChain} give true, while {PartialChain, NotTimeValid} give
                // false, and an empty status list gives true.
                bool allOfflineSideError = true;
                foreach (X509ChainStatus status in chain.ChainStatus)
                {
                    if (status.Status != X509ChainStatusFlags.PartialChain && status.Status!= X509ChainStatusFlags.NoError)
                    {
                        allOfflineSideError = false;
                    }
                }

                // Assigned only on a failed build; on success the field is left untouched.
                fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = allOfflineSideError;
            }
            chain.Reset();

            return result;
        }

        /// <summary>
        /// Wraps the single hash in a list and uses the list overload.
        /// </summary>
        public static bool VerifyFileSignatureRootHash(string fileName, string hash)
        {
            return VerifyFileSignatureRootHash(fileName, new List<string> {hash});
        }

        /// <summary>
        /// Compares the hash of the certificate that signed the file, not of its chain root,
        /// against each entry; an empty list gives false.
        /// </summary>
        public static bool VerifyFileSignatureRootHash(string fileName, List<string> hashList)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException();
            }

            // Reads the certificate only after the trust check, so an unsigned file returns
            // false.
            if (!VerifyFileTrust(fileName))
            {
                return false;
            }
            X509Certificate cert = X509Certificate.CreateFromSignedFile(fileName);

            // GetCertHashString gives the certificate's SHA-1 hash as hex, so a list entry matches
            // whatever its letter case.
            string hash = cert.GetCertHashString();

            foreach(var item in hashList)
            {
                // The comparison ignores case, and a null entry never matches.
                bool result = String.Equals(item, hash, StringComparison.InvariantCultureIgnoreCase);
                if (result) return true;
            }

            return false;
        }
    }
}
