using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace HLAPI.General
{
    /// <summary>
    /// Certificate helpers for client authentication, key export, the PEM files the redirection
    /// library reads, and a cache of the TLS certificate chains the devices presented.
    /// </summary>
    internal static class CertificateOperations
    {
        private static readonly Dictionary<string, X509Certificate2[]> tlsCertificates =
            new Dictionary<string, X509Certificate2[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Remembers the certificate chain a host presented on a TLS connection; a later chain
        /// of the same host replaces it.
        /// </summary>
        internal static void AddTlsCertificateCache(string host, X509Certificate2[] chain)
        {
            lock (tlsCertificates)
                tlsCertificates[host] = chain;
        }

        /// <summary>
        /// The chain the host last presented, or null when none was seen.
        /// </summary>
        internal static X509Certificate2[] GetTlsCertificates(string host)
        {
            X509Certificate2[] chain;
            lock (tlsCertificates)
                return tlsCertificates.TryGetValue(host, out chain) ? chain : null;
        }

        /// <summary>
        /// Writes every certificate of the trusted root stores (current user and local machine)
        /// to a new PEM file.
        /// </summary>
        internal static void AllTrustedRootsToPemFile(string path)
        {
            var pem = new StringBuilder();
            foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                X509Store store = new X509Store(StoreName.Root, location);
                store.Open(OpenFlags.ReadOnly);
                try
                {
                    foreach (X509Certificate2 certificate in store.Certificates)
                        AppendPem(pem, "CERTIFICATE", certificate.RawData);
                }
                finally
                {
                    store.Close();
                }
            }
            File.WriteAllText(path, pem.ToString());
        }

        /// <summary>
        /// Adds the self-signed (root) certificates of a chain to a PEM file.
        /// </summary>
        internal static void AllRootsToPemFile(string path, X509Certificate2[] chain)
        {
            var pem = new StringBuilder();
            foreach (var certificate in chain)
                if (certificate.Subject == certificate.Issuer)
                    AppendPem(pem, "CERTIFICATE", certificate.RawData);
            File.AppendAllText(path, pem.ToString());
        }

        /// <summary>
        /// Writes a client certificate, its RSA private key (PKCS#1, unencrypted) and the rest of
        /// its chain to a new PEM file. A passphrase to encrypt the key is not supported.
        /// </summary>
        internal static void CertAndKeyChainToPemFile(X509Certificate2 certificate, string path, string passphrase)
        {
            if (passphrase != null)
                throw new ArgumentException("Encrypted private keys are not supported.", "passphrase");
            var rsa = certificate.PrivateKey as RSA;
            if (rsa == null)
                throw new ArgumentException("The certificate has no RSA private key.", "certificate");

            var pem = new StringBuilder();
            AppendPem(pem, "CERTIFICATE", certificate.RawData);
            AppendPem(pem, "RSA PRIVATE KEY", RsaPrivateKeyDer(rsa.ExportParameters(true)));
            var chain = new X509Chain();
            chain.Build(certificate);
            for (int i = 1; i < chain.ChainElements.Count; i++)
                AppendPem(pem, "CERTIFICATE", chain.ChainElements[i].Certificate.RawData);
            File.WriteAllText(path, pem.ToString());
        }

        private static void AppendPem(StringBuilder pem, string label, byte[] der)
        {
            pem.Append("-----BEGIN ").Append(label).Append("-----\n");
            pem.Append(Convert.ToBase64String(der, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n"));
            pem.Append("\n-----END ").Append(label).Append("-----\n");
        }

        /// <summary>
        /// DER of the PKCS#1 RSAPrivateKey structure: a sequence of version 0 and the eight key
        /// integers.
        /// </summary>
        private static byte[] RsaPrivateKeyDer(RSAParameters key)
        {
            var body = new MemoryStream();
            foreach (var value in new[] { new byte[] { 0 }, key.Modulus, key.Exponent, key.D, key.P, key.Q, key.DP, key.DQ, key.InverseQ })
            {
                int start = 0;
                while (start < value.Length - 1 && value[start] == 0)
                    start++;
                bool pad = (value[start] & 0x80) != 0;
                WriteDer(body, 0x02, pad ? new byte[] { 0 } : new byte[0], value, start);
            }
            var result = new MemoryStream();
            WriteDer(result, 0x30, new byte[0], body.ToArray(), 0);
            return result.ToArray();
        }

        private static void WriteDer(MemoryStream output, byte tag, byte[] prefix, byte[] value, int start)
        {
            int length = prefix.Length + value.Length - start;
            output.WriteByte(tag);
            if (length < 0x80)
                output.WriteByte((byte)length);
            else
            {
                var lengthBytes = new List<byte>();
                for (int l = length; l > 0; l >>= 8)
                    lengthBytes.Insert(0, (byte)(l & 0xFF));
                output.WriteByte((byte)(0x80 | lengthBytes.Count));
                output.Write(lengthBytes.ToArray(), 0, lengthBytes.Count);
            }
            output.Write(prefix, 0, prefix.Length);
            output.Write(value, start, value.Length - start);
        }
        /// <summary>
        /// The certificates of the current user's personal store whose subject name contains the
        /// given name.
        /// </summary>
        internal static X509Certificate2Collection getCertFromStore(string certificateName)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                return store.Certificates.Find(X509FindType.FindBySubjectName, certificateName, false);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The certificate with its private key as PKCS#12, base64 encoded into a SecureString.
        /// </summary>
        internal static SecureString ExportPrivateKeyToSecureString(X509Certificate2 certificate)
        {
            SecureString result = new SecureString();
            foreach (char c in Convert.ToBase64String(certificate.Export(X509ContentType.Pkcs12)))
                result.AppendChar(c);
            result.MakeReadOnly();
            return result;
        }
    }
}
