/*
 * Holds application status entries keyed by a string and writes them as XML by hand through
 * IXmlSerializable, while reading back from XML does nothing.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	[XmlInclude(typeof(XmlSerializableDictionary<string, IsvApplicationNameStatusPair>))]
	[XmlRoot("ApplicationsStatus")]
	[Serializable]
	public class IsvSdkApplicationsStatus : IXmlSerializable
	{
		/// <summary>
		/// Created once in the constructor and exposed only through a getter, so callers fill this
		/// same dictionary instead of replacing it.
		/// </summary>
		private readonly XmlSerializableDictionary<string, IsvApplicationNameStatusPair> _applicationsStatus;
		public IsvSdkApplicationsStatus()
		{
			_applicationsStatus = new XmlSerializableDictionary<string, IsvApplicationNameStatusPair>();
		}

		public XmlSerializableDictionary<string, IsvApplicationNameStatusPair> ApplicationsStatus
		{
			get { return _applicationsStatus; }
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Nothing is read from the reader, so a deserialized instance keeps the empty dictionary
		/// built by the constructor.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			//empty implementation
		}

		/// <summary>
		/// Each pair becomes an Entry element with GUID, ApplicationName and ApplicationStatus
		/// children, and an empty dictionary writes no elements.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			foreach (var dictionaryPair in ApplicationsStatus)
			{
                //<Entry>
                writer.WriteStartElement("Entry");

                writer.WriteElementString("GUID", dictionaryPair.Key);
                writer.WriteElementString("ApplicationName", dictionaryPair.Value.Name);
                // The status is written as the enum's ToString text rather than its number.
                writer.WriteElementString("ApplicationStatus", dictionaryPair.Value.SeverityLevel.ToString());
                writer.WriteEndElement(); //Entry
            }
		}
	}
}
