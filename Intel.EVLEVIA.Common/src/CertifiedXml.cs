using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Xml;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    /// An XML file signed with a code-signing certificate: the signature covers the whole document
    /// and carries the certificate. Loading checks the signature and the certificate (dates, code
    /// signing usage, chain) and keeps the document without its signature.
    /// </summary>
    public class CertifiedXml
    {
        private const string CodeSigningOid = "1.3.6.1.5.5.7.3.3";

        /// <summary>
        /// Whether LoadOrConfirmUnsigned may ask the user about a file that failed its check; the
        /// services clear it.
        /// </summary>
        public static bool _showUiDialogs = true;

        public ConfigurationFileLoadStatus ConfigurationFileLoadStatus { get; private set; }

        public XmlDocument XmlDocument { get; private set; }

        public X509Certificate2 X509Certificate2 { get; private set; }

        public static CertifiedXml Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return Load(stream, true);
            }
        }

        internal static CertifiedXml Load(Stream stream, bool validateCertificate)
        {
            var certifiedXml = new CertifiedXml { XmlDocument = new XmlDocument { PreserveWhitespace = true } };
            try
            {
                certifiedXml.XmlDocument.Load(stream);
            }
            catch (XmlException)
            {
                certifiedXml.ConfigurationFileLoadStatus = ConfigurationFileLoadStatus.Malformed;
                return certifiedXml;
            }

            var signedXml = ExtractSignature(certifiedXml.XmlDocument);
            certifiedXml.X509Certificate2 = signedXml == null ? null : signedXml.KeyInfo.OfType<KeyInfoX509Data>()
                .SelectMany(data => data.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            if (signedXml == null)
            {
                certifiedXml.ConfigurationFileLoadStatus = ConfigurationFileLoadStatus.InvalidSignature;
            }
            else if (certifiedXml.X509Certificate2 == null)
            {
                certifiedXml.ConfigurationFileLoadStatus = ConfigurationFileLoadStatus.InvalidX509Certificate;
            }
            else if (!signedXml.CheckSignature(certifiedXml.X509Certificate2, true))
            {
                certifiedXml.ConfigurationFileLoadStatus = ConfigurationFileLoadStatus.BadSignature;
            }
            else
            {
                certifiedXml.ConfigurationFileLoadStatus = validateCertificate
                    ? ValidateCertificate(certifiedXml.X509Certificate2)
                    : ConfigurationFileLoadStatus.OK;
            }
            RemoveSignature(certifiedXml.XmlDocument);
            return certifiedXml;
        }

        /// <summary>
        /// Signs the document with the certificate's private key and writes it to the file.
        /// </summary>
        public static void Sign(string fileName, X509Certificate2 certificate, XmlDocument document)
        {
            AppendSignature(document, certificate.GetRSAPrivateKey(), new KeyInfoX509Data(certificate));
            document.Save(fileName);
        }

        /// <summary>
        /// Checks that the certificate is in its validity period, may sign code and chains to a
        /// trusted root, in this order.
        /// </summary>
        public static ConfigurationFileLoadStatus ValidateCertificate(X509Certificate2 certificate)
        {
            if (certificate == null || certificate.PublicKey == null)
            {
                return ConfigurationFileLoadStatus.InvalidX509Certificate;
            }
            if (DateTime.Now < certificate.NotBefore || DateTime.Now > certificate.NotAfter)
            {
                return ConfigurationFileLoadStatus.X509CertificateExpired;
            }
            if (!certificate.Extensions.OfType<X509EnhancedKeyUsageExtension>()
                .Any(usage => usage.EnhancedKeyUsages.Cast<Oid>().Any(oid => oid.Value == CodeSigningOid)))
            {
                return ConfigurationFileLoadStatus.InvalidX509Usage;
            }

            var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            return chain.Build(certificate) ? ConfigurationFileLoadStatus.OK : ConfigurationFileLoadStatus.ChainBroken;
        }

        /// <summary>
        /// Loads a signed file; one that fails its check is taken only where the user, asked,
        /// accepts it, and is refused with a SecurityException otherwise.
        /// </summary>
        public static T LoadOrConfirmUnsigned<T>(Func<T> load) where T : XmlFile<T>, new()
        {
            var data = load();
            if (data.FileLoadStatus == ConfigurationFileLoadStatus.OK ||
                data.FileLoadStatus == ConfigurationFileLoadStatus.NewFileCreated)
            {
                return data;
            }

            if (_showUiDialogs && MessageBox.Show(
                    string.Format("{0} is not signed by a trusted publisher ({1}). Do you want to use it anyway?", data.FileName, data.FileLoadStatus),
                    LocalizedMessages.GetMessage(MessagesId.IntelProductName), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                return data;
            }
            throw new SecurityException(string.Format("{0} was refused: {1}", data.FileName, data.FileLoadStatus));
        }

        #region Signature

        /// <summary>
        /// Reads the document's only signature, which must cover the whole document; null where
        /// there is no such signature.
        /// </summary>
        internal static SignedXml ExtractSignature(XmlDocument document)
        {
            var signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1)
            {
                return null;
            }

            var signedXml = new SignedXml(document);
            try
            {
                signedXml.LoadXml((XmlElement)signatures[0]);
            }
            catch (CryptographicException)
            {
                return null;
            }
            var references = signedXml.SignedInfo.References;
            return references.Count == 1 && ((Reference)references[0]).Uri == string.Empty ? signedXml : null;
        }

        internal static void RemoveSignature(XmlDocument document)
        {
            foreach (var signature in document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Cast<XmlNode>().ToList())
            {
                signature.ParentNode.RemoveChild(signature);
            }
        }

        /// <summary>
        /// Adds an enveloped signature over the whole document.
        /// </summary>
        internal static void AppendSignature(XmlDocument document, AsymmetricAlgorithm key, KeyInfoClause keyInfoClause)
        {
            var signedXml = new SignedXml(document) { SigningKey = key };
            var reference = new Reference(string.Empty);
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(keyInfoClause);
            signedXml.ComputeSignature();
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
        }

        #endregion
    }
}
