/*
 * Converts objects to and from XML strings with XmlSerializer; IsvSdk uses it to wrap requests in
 * an XmlHolder and to unwrap replies.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	public class Serializer
	{
		public static string SerializeObject(object obj)
		{
			var stream = new MemoryStream();
			var serializer = new XmlSerializer(obj.GetType());
			var xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);

			serializer.Serialize(xmlWriter, obj);

			// The buffered stream bytes are decoded as UTF-8 to match the writer's encoding.
			return new UTF8Encoding().GetString(((MemoryStream)xmlWriter.BaseStream).ToArray());
		}


		public static Object DeserializeObject(string xml, Type typ)
		{
			// Null input throws ArgumentNullException before any serializer is built.
			if (xml == null)
				throw new ArgumentNullException("xml");
			if (typ == null)
				throw new ArgumentNullException("typ");

			var serializer = new XmlSerializer(typ);
			var stream = new MemoryStream(new UTF8Encoding().GetBytes(xml));

			try
			{
				// DTDs are prohibited and no resolver is set, so the input cannot pull in external
				// entities.
				var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				return serializer.Deserialize(XmlReader.Create(stream, readerSettings));
			}
			finally
			{
				stream.Close();
			}
		}
	}
}
