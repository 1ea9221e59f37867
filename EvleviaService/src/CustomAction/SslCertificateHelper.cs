/*
 * Install custom action that gives the https endpoint (port 8090) its certificate: a self-signed
 * localhost certificate, made once. Under Windows it goes into the machine's personal and trusted
 * root stores and is bound to the port with netsh; under Mono its certificate and key files are
 * written where Mono's HttpListener looks for the port's certificate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using EvleviaCommon;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace CustomAction
{
    /// <summary>
    /// Gives the https port a self-signed localhost certificate, creating one only when no usable
    /// one is found. The install entry point picks the Mono path when the Mono.Runtime type exists
    /// and the Windows path otherwise; any exception on either path becomes an error message box
    /// and a false result. The Mono path writes a DER certificate file and a PVK key file, both
    /// named after the port, under the running account's application-data folder. The Windows path
    /// finds or creates the certificate in the machine's personal store, copies it into the trusted
    /// root store and rebinds the port with netsh. Both paths share the key pair and certificate
    /// builders.
    /// </summary>
    public static class SslCertificateHelper
    {
        private const string SubjectName = "CN=localhost";
        private const string AppId = "{bf88943d-ff5a-4250-a1ae-4852abaf4e64}";
        private const int PvkMagic = unchecked((int)0xb0b5f11e);
        private const int KeyExchange = 1;

        public static bool InstallSslCertificateSupprt(IMesssages messages)
        {
            try
            {
                return Type.GetType("Mono.Runtime") != null ? InstallForMono(messages) : InstallForHttpSys(messages);
            }
            catch (Exception e)
            {
                messages.ErrorMessageBox("Unable to set up the SSL certificate: " + e.Message);
                return false;
            }
        }

        private static bool InstallForMono(IMesssages messages)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            var certificateFile = Path.Combine(folder, WcfConsts.HttpsPort + ".cer");
            var keyFile = Path.Combine(folder, WcfConsts.HttpsPort + ".pvk");
            // Only both files together skip creation; if just one exists, both are written again,
            // and existing files are not checked for expiry.
            if (File.Exists(certificateFile) && File.Exists(keyFile))
            {
                messages.LogMessage("SSL certificate found: " + certificateFile);
                return true;
            }

            var keyPair = CreateKeyPair();
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(certificateFile, CreateCertificate(keyPair).GetEncoded());

            // A PVK file: its header, then the key as a CryptoAPI private key blob.
            using (var rsa = new RSACryptoServiceProvider())
            using (var writer = new BinaryWriter(File.Create(keyFile)))
            {
                // The BouncyCastle private key goes through RSAParameters so the CryptoAPI
                // provider can export it, private part included, as a CSP blob.
                rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)keyPair.Private));
                var blob = rsa.ExportCspBlob(true);
                // BinaryWriter writes each value as a 4-byte little-endian Int32, so the header is
                // 24 bytes; its last field must equal the length of the blob written after it.
                foreach (var value in new[] { PvkMagic, 0, KeyExchange, 0, 0, blob.Length })
                {
                    writer.Write(value);
                }
                writer.Write(blob);
            }

            messages.LogMessage("SSL certificate installed: " + certificateFile);
            return true;
        }

        private static bool InstallForHttpSys(IMesssages messages)
        {
            X509Certificate2 certificate;
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                // Only an exact CN=localhost subject with a private key and a future NotAfter is
                // reused; validOnly false keeps the untrusted self-signed certificate from being
                // filtered out.
                certificate = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, SubjectName, false)
                    .OfType<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey && c.NotAfter > DateTime.Now);
                if (certificate == null)
                {
                    // Root gets a copy built from RawData, so only the public certificate is
                    // trusted; a reused certificate is not added to Root again.
                    certificate = CreateStoredCertificate();
                    store.Add(certificate);
                    using (var root = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
                    {
                        root.Open(OpenFlags.ReadWrite);
                        root.Add(new X509Certificate2(certificate.RawData));
                    }
                }
            }

            var ipPort = "0.0.0.0:" + WcfConsts.HttpsPort;
            // The delete's exit code is ignored because no earlier binding may exist; clearing
            // first lets the add below succeed when one does.
            Netsh("http delete sslcert ipport=" + ipPort);
            if (Netsh(string.Format("http add sslcert ipport={0} certhash={1} appid={2}", ipPort, certificate.Thumbprint, AppId)) != 0)
            {
                messages.ErrorMessageBox("Unable to bind the SSL certificate to " + ipPort);
                return false;
            }

            messages.LogMessage("SSL certificate bound to " + ipPort + ": " + certificate.Thumbprint);
            return true;
        }

        private static X509Certificate2 CreateStoredCertificate()
        {
            var keyPair = CreateKeyPair();
            // The PKCS#12 round trip lets X509Certificate2 load the key with MachineKeySet and
            // PersistKeySet, so it lives in the machine key store after this object is gone.
            var pkcs12 = new Pkcs12StoreBuilder().Build();
            pkcs12.SetKeyEntry("localhost", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(CreateCertificate(keyPair)) });
            using (var stream = new MemoryStream())
            {
                // The empty char array here and string.Empty below are the same empty password, so
                // the import can open the file.
                pkcs12.Save(stream, new char[0], new SecureRandom());
                return new X509Certificate2(stream.ToArray(), string.Empty, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            }
        }

        private static AsymmetricCipherKeyPair CreateKeyPair()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            return generator.GenerateKeyPair();
        }

        private static Org.BouncyCastle.X509.X509Certificate CreateCertificate(AsymmetricCipherKeyPair keyPair)
        {
            var generator = new X509V3CertificateGenerator();
            // The serial is the current UTC tick count, a positive number that differs between
            // certificates made at different ticks.
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(new X509Name(SubjectName));
            generator.SetSubjectDN(new X509Name(SubjectName));
            // Starting a day back keeps the certificate valid on a clock running up to a day
            // behind.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(10));
            generator.SetPublicKey(keyPair.Public);
            // Issuer equals subject and the certificate is signed with its own key, making it
            // self-signed; the non-critical DNS name localhost is also given as a subject
            // alternative name.
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(new GeneralName(GeneralName.DnsName, "localhost")));
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private));
        }

        private static int Netsh(string arguments)
        {
            var startInfo = new ProcessStartInfo("netsh", arguments) { UseShellExecute = false, CreateNoWindow = true };
            using (var process = Process.Start(startInfo))
            {
                // Blocks until netsh exits; callers treat exit code 0 as success and anything else
                // as failure.
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
