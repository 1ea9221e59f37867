using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	/// <summary>
	/// Class used to serialize/deserialize some Dictionary object types, implements <see cref="IXmlSerializable"/>
	/// information.
	/// </summary>
	/// <typeparam name="TKey">The type of the keys in the dictionary.</typeparam>
	/// <typeparam name="TValue">The type of the values in the dictionary.</typeparam>
	public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		public XmlSerializableDictionary()
		{
		}

		/// <summary>
		/// Keys are matched with the given comparer, for example StringComparer.InvariantCultureIgnoreCase.
		/// </summary>
		public XmlSerializableDictionary(IEqualityComparer<TKey> comparer)
			: base(comparer)
		{
		}

		/// <summary>
		/// Adds the key with the value, or sets the value of a key that is already there.
		/// </summary>
		public void AddOrSet(TKey key, TValue value)
		{
			this[key] = value;
		}

		#region Implementation of IXmlSerializable

		/// <summary>
		/// This method is reserved and should not be used. When implementing the IXmlSerializable interface, 
		/// you should return null from this method, and instead, if specifying a custom schema is required, 
		/// apply the <see cref="XmlSchemaProviderAttribute"/> to the class. 
		/// </summary>
		/// <returns>
		/// An <see cref="XmlSchema"/> that describes the XML representation of the object that is produced by the 
		/// <see cref="IXmlSerializable.WriteXml">WriteXml</see> method and consumed by the <see cref="IXmlSerializable.ReadXml">ReadXml</see> method.
		/// </returns>
		public XmlSchema GetSchema()
		{
#pragma warning disable 618
			// We are ok returning null, see intellisense comments
			return null;
#pragma warning restore 618
		}

		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader">The <see cref="T:System.Xml.XmlReader"></see> stream from which the object is deserialized.</param>
		public void ReadXml(XmlReader reader)
		{
			//If reader element is empty
			if (reader.IsEmptyElement)
			{
				//<Dictionary>
				reader.Read();
			}
			else
			{
				//<Dictionary>
				reader.ReadStartElement();

				var keySerializer = new XmlSerializer(typeof(TKey));
				var valueSerializer = new XmlSerializer(typeof(TValue));

				while (reader.NodeType != XmlNodeType.EndElement)
				{
					//<entry>
					reader.ReadStartElement("entry");
					reader.MoveToContent();

					var k = (TKey)keySerializer.Deserialize(new StringReader(reader.ReadOuterXml()));
					reader.MoveToContent();

					var value = reader.ReadOuterXml();
					var v = (TValue)valueSerializer.Deserialize(new StringReader(value));

					//</entry>
					reader.ReadEndElement();
					reader.MoveToContent();

					this[k] = v;
				}
				//</Dictionary>
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter"></see> stream to which the object is serialized.</param>
		public void WriteXml(XmlWriter writer)
		{
			var keySerializer = new XmlSerializer(typeof(TKey));
			var valueSerializer = new XmlSerializer(typeof(TValue));
			foreach (var dictionaryPair in this)
			{
				//<entry>
				writer.WriteStartElement("entry");
				keySerializer.Serialize(writer, dictionaryPair.Key);
				valueSerializer.Serialize(writer, dictionaryPair.Value);
				//</entry>
				writer.WriteEndElement();
			}
		}
		#endregion
	}
}
