/*
 * Keeps two lists of named message sources and gives each source a numeric ID from its list's
 * range: first-party sources count up from 0 and third-party sources from 1024. AddSource returns
 * the existing ID when the name is already in the chosen list. SetSourceSeverityLevel finds the
 * list an ID belongs to by its range. XML persistence and enumeration both handle the first-party
 * list before the third-party list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Serializable record for one source; its severity is stored as an int, not as the enum.
    /// </summary>
    public class RegisteredApplication
    {
        public int SourceId { get; set; }

        public string SourceName { get; set; }

        public int SourceSeverityLevel { get; set; }
    }

    class RegisteredApplications : IXmlSerializable, IEnumerable<RegisteredApplication>
    {
        public enum SourceType
        {
            SmallBusinessAdvantage,
            ThirdParty
        }

        /// <summary>
        /// An ID below 1024 indexes the first-party list; for any other ID, the ID minus 1024
        /// indexes the third-party list.
        /// </summary>
        private const int _evleviaSourcesIdOffset = 0;
        private const int _thirdPartySourcesIdOffset = 1024;

        private List<RegisteredApplication> _evleviaSources;
        private List<RegisteredApplication> _thirdPartySources;

        public RegisteredApplications()
        {
            _evleviaSources = new List<RegisteredApplication>();
            _thirdPartySources = new List<RegisteredApplication>();
        }

        public bool AddSource(SourceType type, string name, out int id)
        {
            List<RegisteredApplication> apps;
            int idOffset;
            switch (type)
            {
                case SourceType.SmallBusinessAdvantage:
                    apps = _evleviaSources;
                    idOffset = _evleviaSourcesIdOffset;
                    break;

                case SourceType.ThirdParty:
                    apps = _thirdPartySources;
                    idOffset = _thirdPartySourcesIdOffset;
                    break;

                default:
                    throw new ArgumentException();
            }

            // Names are matched with string.Equals, which is ordinal and case-sensitive; the
            // search covers only the list chosen by the type.
            RegisteredApplication source = apps.Find(src => src.SourceName.Equals(name));

            if (source != null)
            {
                id = source.SourceId;

                return false;
            }

            // The ID is the list position plus the offset, so the third third-party source gets 2
            // + 1024 = 1026. This holds only while entries are never removed from the lists.
            source = new RegisteredApplication
            {
                SourceId = apps.Count + idOffset,
                SourceName = name
            };

            apps.Add(source);

            id = source.SourceId;

            return true;
        }

#region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Each Deserialize call reads one ArrayOfRegisteredApplication element, so the two lists
        /// must appear in the order WriteXml writes them.
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            reader.ReadStartElement();
            
            var deserializer = new XmlSerializer( typeof( List<RegisteredApplication> ) );

            _evleviaSources = ( List<RegisteredApplication> ) deserializer.Deserialize( reader );
            _thirdPartySources = ( List<RegisteredApplication> )deserializer.Deserialize( reader );

            reader.ReadEndElement();
        }

        public void WriteXml( XmlWriter writer )
        {
            var serializer = new XmlSerializer( typeof( List<RegisteredApplication> ) );

            serializer.Serialize( writer, _evleviaSources );
            serializer.Serialize( writer, _thirdPartySources );
        }

#endregion

#region IEnumerable<RegisteredApplication> Members

        public IEnumerator<RegisteredApplication> GetEnumerator()
        {
            foreach ( RegisteredApplication src in _evleviaSources )
            {
                yield return src;
            }

            foreach ( RegisteredApplication src in _thirdPartySources )
            {
                yield return src;
            }
        }

#endregion

#region IEnumerable Members

        /// <summary>
        /// The non-generic path copies both lists into a new list, so it walks a snapshot, while
        /// the generic iterator walks the live lists.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
                var list = new List<RegisteredApplication>(_evleviaSources);
                list.AddRange(_thirdPartySources);

                return list.GetEnumerator();
        }

#endregion

        /// <summary>
        /// Example: ID 5 sets index 5 of the first-party list, and ID 1030 sets index 6 of the
        /// third-party list. An index past the end of a list throws ArgumentOutOfRangeException
        /// from the list.
        /// </summary>
        public void SetSourceSeverityLevel( int sourceId, SeverityLevel severityLevel )
        {
            if ( sourceId < 0 )
            {
                throw new ArgumentException();
            }

            if ( sourceId < _thirdPartySourcesIdOffset )
            {
                _evleviaSources[sourceId].SourceSeverityLevel = (int)severityLevel;
            }
            else
            {
                _thirdPartySources[sourceId - _thirdPartySourcesIdOffset].SourceSeverityLevel = ( int )severityLevel;
            }
        }
    }
}
