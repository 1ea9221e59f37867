/*
 * Maps application id strings to SecureString secrets and serializes them to XML. WriteXml emits
 * one "entry" element per pair, holding a Key and a Value that is the base64 of the secret's UTF-8
 * text. ReadXml reads entries back into the dictionary, decoding each Value the same way.
 */
using System;
using System.Collections.Generic;
// SynoLor
using Intel.EVLEVIA.Utils;
// System
using System.Security;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Holds the ISV credentials for secure storage.
    /// </summary>
    [Serializable]
    public class IsvCredentials : Dictionary<string, SecureString>, IXmlSerializable
    {
        /// <summary>
        /// Get schema
        /// </summary>
        /// <returns>XmlSchema</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // should never get called
            return null;
        }

        /// <summary>
        /// Reads object from Xml
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The reader must sit on the IsvCredentials element; otherwise nothing is read and the
            // reader is not advanced.
            if (!reader.Name.Equals("IsvCredentials", StringComparison.InvariantCulture))
                return;
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            // Consumes entries until the closing element. A repeated Key overwrites the earlier
            // entry, so the last one wins.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("entry");
                reader.MoveToContent();

                string appId = reader.ReadElementString("Key");
                reader.MoveToContent();
                // An empty Value, which WriteXml writes for a null secret, decodes to an empty
                // string before conversion, so a null entry is not restored as null.
                SecureString value = SecurityUtils.ConvertToSecureString(Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadElementString("Value"))));
                reader.ReadEndElement();
                reader.MoveToContent();

                this[appId] = value;
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes object to Xml
        /// </summary>
        /// <param name="writer">Xml Writer</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes no wrapping element of its own; the calling serializer supplies the outer
            // element.
            foreach (KeyValuePair<string, SecureString> pair in this)
            {
                writer.WriteStartElement("entry");
                writer.WriteElementString("Key", pair.Key);
                string encodedValue = pair.Value == null ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(SecurityUtils.ConvertToString(pair.Value)));
                writer.WriteElementString("Value", encodedValue);
                writer.WriteEndElement();
            }
        }
    }
}
