/*
 * What a registration gives back to the ISV application: its GUID and the ISV token that later
 * calls (UnregisterApplication, AddMessage, ...) must present. The token travels from the proxy to
 * the SDK inside an XmlHolder, so it is written as its own element, Base64 encoded as the service
 * stores ISV credentials.
 */
using System;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// the result of a successful registration
    /// </summary>
    [XmlRoot("ApplicationRegistrationInfo")]
    public class ApplicationRegistrationInfo : IXmlSerializable
    {
        #region Properties

        /// <summary>
        /// the application GUID given by the service
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// the ISV token
        /// </summary>
        public SecureString IsvToken { get; set; }

        #endregion

        #region Implementation of IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            Guid = reader.ReadElementString("Guid");
            var token = new SecureString();
            foreach (char c in Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadElementString("IsvToken"))))
            {
                token.AppendChar(c);
            }
            IsvToken = token;
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Guid", Guid);
            string encodedToken = IsvToken == null ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(IsvCommomnUtils.SecureStringToString(IsvToken)));
            writer.WriteElementString("IsvToken", encodedToken);
        }

        #endregion
    }
}
