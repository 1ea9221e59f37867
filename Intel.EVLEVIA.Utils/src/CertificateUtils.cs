/*
 * Finds the root certificate file shipped beside the executable and adds it to the machine-wide
 * trusted root store if it is not already there. The path properties build the location from the
 * application base directory, and InstallCertificate takes any path, usually CWCertFilePath.
 * Failures are logged and never thrown to the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Intel.EVLEVIA.Utils
{
    public static class CertificateUtils
    {
        public const string CertificateName = "AddTrustRootCA.cer";

        public static string CWCertDirectory
        {

            get
            {
                string currentExecutableDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // Plain string joining, so the result relies on BaseDirectory's own trailing
                // separator; with "C:\App\" this gives "C:\App\CertInfo\".
                return currentExecutableDirectory + "CertInfo" + '\\';
            }
        }

        public static string CWCertFilePath
        {
            get
            {
                // Continuing the example, this gives "C:\App\CertInfo\AddTrustRootCA.cer".
                return CWCertDirectory + CertificateName;
            }
        }

        /// <summary>Checks whether the certificate is in the trusted root store
        /// and adds it if not</summary>
        public static void InstallCertificate(string certificateFilePath)
        {
            try
            {
                //Add the Certificate to the CA 
                if (!String.IsNullOrEmpty(certificateFilePath) && File.Exists(certificateFilePath))
                {
                    var certificateFile = new FileInfo(certificateFilePath);

                    // Writing to the LocalMachine Root store needs administrative rights; if Open
                    // fails, the outer catch logs the error.
                    var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                    store.Open(OpenFlags.ReadWrite);
                    try
                    {
                        var certificate = new X509Certificate2(certificateFile.FullName);

                        // A certificate that is already present is skipped without a log entry, so
                        // repeated calls change nothing.
                        if (!store.Certificates.Contains(certificate))
                        {
                            store.Add(certificate);
                            EvleviaLogger.Instance.Verbose("install EVLEVIA Root CA successfully");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catching here lets execution continue to store.Close after a failed load
                        // or add.
                        EvleviaLogger.Instance.Error(ex, "unable to install EVLEVIA Root CA");
                    }
                    store.Close();
                }
                else
                {
                    // A null, empty or missing path is only logged, never thrown.
                    EvleviaLogger.Instance.Error("unable to install EVLEVIA Root CA, certificate file does not exists");
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, "unable to install EVLEVIA Root CA");
            }
        }
    }
}
