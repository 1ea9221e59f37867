/*
 * Decides whether a message passes, using severity thresholds keyed by application GUID and by
 * event ID. DoesMessagePassFilter rejects a level at or below the global threshold, then at or
 * below the application's threshold, then at or below the event's threshold. A key with no entry
 * sets no limit. Custom IXmlSerializable code writes and reads the two maps in a fixed order, and
 * enumeration yields only the application map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class NotificationMessagesFilter : IXmlSerializable, IEnumerable<KeyValuePair<Guid, SeverityLevel>>
    {
        private XmlSerializableDictionary<Guid, SeverityLevel> _sourceFilter;
        private XmlSerializableDictionary<int, SeverityLevel> _eventFilter;

        /// <summary>
        /// Fixed at Unknown, so the global check rejects only levels ordered at or below Unknown.
        /// </summary>
        public SeverityLevel GlobalFilter
        {
            get
            {
                return SeverityLevel.Unknown;
            }
        }

        public NotificationMessagesFilter()
        {
            _sourceFilter = new XmlSerializableDictionary<Guid, SeverityLevel>();
            _eventFilter = new XmlSerializableDictionary<int, SeverityLevel>();
        }

        /// <summary>
        /// Example: application A is set to Warning and event 7 has no entry. A Warning message
        /// from A for event 7 fails the application check and returns false. A level ordered above
        /// both Unknown and Warning passes every check and returns true.
        /// </summary>
        public bool DoesMessagePassFilter( Guid appliactionId, int eventId, SeverityLevel level )
        {
            if ( level <= GlobalFilter )
            {
                return false;
            }

            SeverityLevel severityLevel;

            if ( _sourceFilter.TryGetValue( appliactionId, out severityLevel ) )
            {
                if ( level <= severityLevel )
                {
                    return false;
                }
            }

            if ( _eventFilter.TryGetValue( eventId, out severityLevel ) )
            {
                if ( level <= severityLevel )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces any earlier threshold for the same application instead of rejecting the
        /// duplicate.
        /// </summary>
        public void SetSourceFilter( Guid applicationId, SeverityLevel level)
        {
            _sourceFilter[applicationId] = level;
        }

        /// <summary>
        /// Returns Unknown when the application has no entry, the same value the global threshold
        /// uses.
        /// </summary>
        public SeverityLevel GetSourceFilter( Guid applicationId )
        {
            SeverityLevel severityLevel;

            if ( !_sourceFilter.TryGetValue( applicationId, out severityLevel ) )
            {
                return SeverityLevel.Unknown;
            }

            return severityLevel;
        }

        public void SetEventFilter( int eventId, SeverityLevel level )
        {
            _eventFilter[eventId] = level;
            
        }
#region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Consumes the outer start tag, lets each map read its own content in the order WriteXml
        /// wrote them, then consumes the end tag.
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            reader.ReadStartElement();

            _sourceFilter.ReadXml( reader );
            _eventFilter.ReadXml( reader );

            reader.ReadEndElement();
        }

        /// <summary>
        /// XmlSerializer writes the outer element for an IXmlSerializable type; this method adds
        /// only the two named children, with the source map first.
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            writer.WriteStartElement( "SourceFilter" );
            _sourceFilter.WriteXml( writer );
            writer.WriteEndElement();

            writer.WriteStartElement( "EventFilter" );
            _eventFilter.WriteXml( writer );
            writer.WriteEndElement();
        }

#endregion

#region IEnumerable<KeyValuePair<Guid,SeverityLevel>> Members

        /// <summary>
        /// Only the application thresholds are enumerated; the event thresholds are left out.
        /// </summary>
        public IEnumerator<KeyValuePair<Guid, SeverityLevel>> GetEnumerator()
        {
            return _sourceFilter.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _sourceFilter.GetEnumerator();
        }

        #endregion
    }
}
