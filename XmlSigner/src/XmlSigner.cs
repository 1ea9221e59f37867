/*
 * Signs XML files with an X.509 certificate, verifies signed XML files, or only shows which
 * certificate would be used. Run first calls ParseArgs, which fills the instance fields that every
 * later step reads. For sign and test it then gets a certificate, either from a PFX file or from
 * the current user's personal store. For sign and verify it passes one file, or every *.xml file
 * in a folder, through CertifiedXml. A parse failure prints usage, and any later exception prints
 * its message in place of the success line.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Intel.EVLEVIA.Common;

namespace XmlSigner
{
    class XmlSigner
    {
        private const string SignCommand = "sign";
        private const string VerifyCommand = "verify";
        private const string TestCommand = "test";
        /// <summary>
        /// Starts as an empty string, so a PFX given without /p is opened with an empty password.
        /// </summary>
        private string _pvkPass = string.Empty;
        private string _input;
        private string _command;
        private string _pfxFile;
        private X509Certificate2 _cert;
        

        static void Main(string[] args)
        {
            XmlSigner signer = new XmlSigner();
            signer.Run(args);
        }

        private void Run(string[] args)
        {
            try
            {
                ParseArgs(args);
            }
            catch (Exception)
            {
                PrintUsage();
                return;
            }

            try
            {
                if (_command == SignCommand || _command == TestCommand)
                {
                    // Without /f the personal store is searched. A null from either path means no
                    // usable certificate, and the reason has already been printed, so Run stops
                    // without the success line.
                    _cert = string.IsNullOrEmpty(_pfxFile) ? GetCertFromStore() : LoadCertificate(_pfxFile, _pvkPass);
                    if (_cert == null)
                        return;
                }
                if (_command == TestCommand)
                {
                    PrintCertificate(_cert);
                    return;
                }

                FileInfo[] files;
                if (Directory.Exists(_input))
                {
                    DirectoryInfo folder = new DirectoryInfo(_input);
                    // Only the folder's top level is searched. If it holds no .xml files the loop
                    // does nothing and success is still reported.
                    files = folder.GetFiles("*.xml");
                }
                else if (File.Exists(_input))
                {
                    files = new FileInfo[] { new FileInfo( _input) };
                }
                else
                {
                    Console.WriteLine("Error: The input path doesn't exist.");
                    return;
                }

                foreach (var file in files)
                {
                    string filename = file.FullName;

                    // Each file is loaded once. For verify, the status and embedded certificate
                    // come from this load. For sign, the loaded XmlDocument is what gets signed,
                    // so a malformed load only warns and does not stop signing.
                    CertifiedXml document = CertifiedXml.Load(filename);
                    if (document.ConfigurationFileLoadStatus == ConfigurationFileLoadStatus.Malformed)
                    {
                        Console.WriteLine("Warning: " + filename + " may be corrupted.");
                    }
                    // Only sign and verify can reach this point, because test returned earlier and
                    // ParseArgs rejects any other token.
                    switch (_command)
                    {
                        case SignCommand:
                            Console.WriteLine("Signing " + filename + " ...");
                            CertifiedXml.Sign(filename, _cert, document.XmlDocument);
                            break;
                        case VerifyCommand:
                            Console.WriteLine("Verifying " + filename + ": " + document.ConfigurationFileLoadStatus);
                            PrintCertificate(document.X509Certificate2);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is shown, and an exception on one file skips all files after
                // it.
                Console.WriteLine("Error: The operation failed with the following error:");
                Console.WriteLine(ex.Message);
                return;
            }
            Console.WriteLine("The operation completed successfully.");
        }
        
        /// <summary>
        /// During verify, a null here is reported as no certificate being available instead of
        /// failing.
        /// </summary>
        private static void PrintCertificate(X509Certificate2 cert)
        {
            if (cert != null)
            {
                Console.WriteLine("certificate name: {0}", cert.FriendlyName);
                Console.WriteLine("certificate Subject: {0}", cert.Subject);
                Console.WriteLine("certificate thumb: {0}", cert.Thumbprint);
            }
            else
            {
                Console.WriteLine("No certificate is available.");
            }
        }

        private static void PrintUsage()
        {
            Console.WriteLine("Usage: XmlSignTool.exe {sign | verify}  { <filename> | <foldername> } [ /f <pfxFile> ] [ /p <password>]");
        }

        /// <summary>
        /// Tokens are matched case-insensitively, and an option's value is always the next
        /// argument. If that argument is missing, the index throws and Run prints usage. For
        /// example, "Verify C:\x /p pw" sets _command to "verify", _input to "C:\x" and _pvkPass to
        /// "pw". A later command token overwrites an earlier one.
        /// </summary>
        private void ParseArgs(string[] args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            for (int c = 0; c < args.Length; c++)
            {
                switch (args[c].ToLowerInvariant())
                {
                    case "/f":
                        c++;
                        _pfxFile = args[c];
                        break;
                    case "/p":
                        c++;
                        _pvkPass = args[c];
                        break;
                    case SignCommand:
                    case VerifyCommand:
                        _command = args[c].ToLowerInvariant();
                        c++;
                        _input = args[c];
                        break;
                    case TestCommand:
                        _command = args[c].ToLowerInvariant();
                        break;
                    default:
                        throw new ArgumentException();
                }
            }
            // Test is the only command that needs no path. An empty argument list ends up here
            // with both fields null, so it throws.
            if (_input == null && _command != TestCommand)
                throw (new ArgumentException("filename"));
        }

        /// <summary>
        /// A missing file or a wrong password makes the constructor throw, and Run's catch reports
        /// it. A broken chain only warns and still returns the certificate. Statuses not listed
        /// here, including success, fall to the default case and accept the certificate.
        /// </summary>
        private X509Certificate2 LoadCertificate(string filename, string pvkPass)
        {
            X509Certificate2 cert = new X509Certificate2(filename, pvkPass);
            ConfigurationFileLoadStatus status = CertifiedXml.ValidateCertificate(cert);
            switch (status)
            {
                case ConfigurationFileLoadStatus.ChainBroken:
                    Console.WriteLine("Warning: Could not validate the certificate because the X509 chain could not be built up to the root certificate.");
                    break;
                case ConfigurationFileLoadStatus.InvalidX509Usage: //EnhancedKeyUsage != CodeSigning
                    Console.WriteLine("Error: The supplied certificate cannot be used for code signing.");
                    return null;
                case ConfigurationFileLoadStatus.InvalidX509Certificate:
                    Console.WriteLine("Error: The supplied certificate in not valid or usable.");
                    return null;
                case ConfigurationFileLoadStatus.X509CertificateExpired:
                    Console.WriteLine("Error: Certificate has expired or is not yet valid.");
                    return null;
                default:
                    break;
            }
            return cert;
        }

        /// <summary>
        /// Returns the first certificate in the store whose enhanced key usage names Code Signing,
        /// matched by the usage's friendly name text. The store is closed on both exit paths.
        /// </summary>
        private static X509Certificate2 GetCertFromStore()
        {
            X509Store store = new X509Store("My");
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection certificates = store.Certificates;

            Console.WriteLine("Store name: {0}", store.Name);
            Console.WriteLine("Store location: {0}", store.Location);

            foreach (X509Certificate2 x509Certificate2 in certificates)
            {
                // Details are buffered per certificate so that only the selected certificate's
                // details reach the console.
                StringWriter sw = new StringWriter();
                bool printCertificate = false;
                sw.WriteLine("certificate name: {0}", x509Certificate2.FriendlyName);
                sw.WriteLine("certificate Subject: {0}", x509Certificate2.Subject);
                sw.WriteLine("certificate thumb: {0}", x509Certificate2.Thumbprint);
                sw.WriteLine("certificate pvk: {0}", x509Certificate2.HasPrivateKey);
                foreach (X509Extension extension in x509Certificate2.Extensions)
                {
                    sw.WriteLine("certificate Extensions: {0}", extension.Oid.FriendlyName);
                    sw.WriteLine("certificate Extensions: {0}", extension.Oid.Value);
                    if (extension.Oid.FriendlyName == "Enhanced Key Usage")
                    {
                        X509EnhancedKeyUsageExtension e = (X509EnhancedKeyUsageExtension)extension;
                        OidCollection c = e.EnhancedKeyUsages;
                        foreach (Oid o in c)
                        {
                            sw.WriteLine(o.FriendlyName + "(" + o.Value + ")");
                            if ("Code Signing".Equals(o.FriendlyName))
                            {
                                printCertificate = true;
                                // This break leaves only the OID loop. The outer loop keeps
                                // appending the certificate's remaining extensions to the buffer
                                // before it is printed.
                                break;
                            }
                        }
                    }
                }
                sw.WriteLine();
                if (printCertificate)
                {
                    Console.WriteLine(sw);
                    store.Close();
                    return x509Certificate2;
                }
            }

            // When nothing matches, only the store name and location have been printed, and Run
            // stops on the null.
            store.Close();
            return null;
        }
    }
}
