/*
 * XML text of objects with XmlSerializer, in the same shape as the ISV SDK's Serializer: an object
 * becomes a UTF-8 XML document as a string and is read back from one. Reading prohibits DTDs.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.Utils
{
    public static class StringSerializer
    {
        /// <summary>
        /// Serializes by the object's own type; a failure gives an empty string.
        /// </summary>
        public static string SerializeObject(object obj)
        {
            string result = String.Empty;
            try
            {
                var stream = new MemoryStream();
                var serializer = new XmlSerializer(obj.GetType());
                var xmlHolder = new XmlTextWriter(stream, Encoding.UTF8);

                serializer.Serialize(xmlHolder, obj);

                result = new UTF8Encoding().GetString(((MemoryStream)xmlHolder.BaseStream).ToArray());
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
            return result;
        }

        public static string SerializeObject<T>(this T obj)
        {
            return SerializeObject((object)obj);
        }

        public static Object DeserializeObject(string xml, Type typ)
        {
            if (xml == null)
                throw new ArgumentNullException("xml");
            if (typ == null)
                throw new ArgumentNullException("typ");

            var serializer = new XmlSerializer(typ);
            var stream = new MemoryStream(new UTF8Encoding().GetBytes(xml));

            try
            {
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                return serializer.Deserialize(XmlReader.Create(stream, readerSettings));
            }
            finally
            {
                stream.Close();
            }
        }

        public static T DeserializeObject<T>(string xml)
        {
            return (T)DeserializeObject(xml, typeof(T));
        }

        /// <summary>
        /// The same XML document with a Version attribute on its root element.
        /// </summary>
        public static string GetXmlDocumentWithVersionString(this string xml, string version)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(xml.TrimStart('\uFEFF'));
            var versionAttribute = document.CreateAttribute("Version");
            versionAttribute.Value = version;
            document.DocumentElement.Attributes.Append(versionAttribute);
            return document.OuterXml;
        }
    }
}
