/*
 * Sign appends a signature that carries its own RSA public key, and LoadXml reverses this. It
 * checks the signature against that key, keeps the key for the caller to judge the signer, and
 * strips the signature from the document. Bad XML or a missing key is reported through the status
 * rather than thrown.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    /// An XML message signed with an RSA key that the signature carries: loading checks the
    /// signature against that key, exposes the key so the caller can tell who signed, and keeps
    /// the message without its signature.
    /// </summary>
    public class IntelSignedXml
    {
        public ConfigurationFileLoadStatus ConfigurationFileLoadStatus { get; private set; }

        public XmlDocument XmlDocument { get; private set; }

        public RSAParameters PublicKey { get; private set; }

        public static XmlDocument Sign(string xml, RSACryptoServiceProvider rsaCryptoServiceProvider)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            // A leading byte order mark is cut, since LoadXml rejects it before the root element.
            document.LoadXml(xml.TrimStart('\uFEFF'));
            CertifiedXml.AppendSignature(document, rsaCryptoServiceProvider, new RSAKeyValue(rsaCryptoServiceProvider));
            return document;
        }

        public static IntelSignedXml LoadXml(string signedXml)
        {
            // Whitespace is kept because the signed digest depends on the exact text.
            var intelSignedXml = new IntelSignedXml { XmlDocument = new XmlDocument { PreserveWhitespace = true } };
            try
            {
                intelSignedXml.XmlDocument.LoadXml(signedXml);
            }
            catch (XmlException)
            {
                // A fresh empty document replaces the half-loaded one; PublicKey keeps its
                // default.
                intelSignedXml.XmlDocument = new XmlDocument();
                intelSignedXml.ConfigurationFileLoadStatus = ConfigurationFileLoadStatus.InvalidConfigurationFile;
                return intelSignedXml;
            }

            var signature = CertifiedXml.ExtractSignature(intelSignedXml.XmlDocument);
            // No signature, or key info without an RSA key, ends as InvalidSignature with
            // PublicKey left at its default.
            var keyValue = signature == null ? null : signature.KeyInfo.OfType<RSAKeyValue>().FirstOrDefault();
            if (keyValue == null)
            {
                intelSignedXml.ConfigurationFileLoadStatus = ConfigurationFileLoadStatus.InvalidSignature;
            }
            else
            {
                // false exports only the public parts, the modulus and exponent.
                intelSignedXml.PublicKey = keyValue.Key.ExportParameters(false);
                intelSignedXml.ConfigurationFileLoadStatus = signature.CheckSignature(keyValue.Key)
                    ? ConfigurationFileLoadStatus.Success
                    : ConfigurationFileLoadStatus.BadSignature;
            }
            // Every document that parsed loses its signature, so XmlDocument holds the bare
            // message whatever the status.
            CertifiedXml.RemoveSignature(intelSignedXml.XmlDocument);
            return intelSignedXml;
        }
    }
}
