/*
 * Groups the notification settings that are exported as one shared MEF part. These are separate
 * filters for e-mail and Windows event log notifications, a case-insensitive map from application
 * key to severity level, and a list of key/event-state pairs. The constructor creates every filter
 * and collection, and the two collections are exposed through getters only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Public fields and a parameterless constructor let XmlSerializer read and write this as plain
    /// Key and Value elements.
    /// </summary>
    public class DataItem
    {
        public string Key;
        public EventState Value;

        public DataItem(String key, EventState value)
        {
            this.Key = key;
            this.Value = value;
        }   

        /// <summary>
        /// default constructor needed for XML serialization 
        /// </summary>
        public DataItem()
        { }
    }


    /// <summary>
    /// Export with Shared policy gives every importer in a container the same instance.
    /// </summary>
    [Export]
    [PartCreationPolicy( CreationPolicy.Shared )]
    public class MessagesConfigurationData
    {
        private XmlSerializableDictionary<string, SeverityLevel> _applicationsState;
        private List<DataItem> _severityStateBookkeeper;

        [XmlElement( "EmailNotificationFilter" )]
        public NotificationMessagesFilter EmailNotificationFilter
        {
            get;
            set;
        }

        [XmlElement( "WindowsEventLogNotificationFilter" )]
        public NotificationMessagesFilter WindowsEventLogNotificationFilter
        {
            get;
            set;
        }

        [XmlElement( "SeverityStateBookkeeper" )]
        public List<DataItem>  SeverityStateBookkeeper
        {
            get
            {
                return _severityStateBookkeeper;
            }
        }

        [XmlElement( "ApplicationsState" )]
        public XmlSerializableDictionary<string, SeverityLevel> ApplicationsState
        {
            get { return _applicationsState; }
        }

        public MessagesConfigurationData()
        {
            EmailNotificationFilter = new NotificationMessagesFilter();
            WindowsEventLogNotificationFilter = new NotificationMessagesFilter();
            // Keys compare without regard to case under the invariant culture, so "App" and "APP"
            // refer to one entry.
            _applicationsState = new XmlSerializableDictionary<string, SeverityLevel>( StringComparer.InvariantCultureIgnoreCase );
            _severityStateBookkeeper = new List<DataItem>();
        }
    }
}
