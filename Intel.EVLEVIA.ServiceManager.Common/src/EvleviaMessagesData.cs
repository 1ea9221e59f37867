/*
 * Keeps a list of messages in an encrypted XML file under the application data path. Load passes
 * the path in FileName and encrypted file security to the inherited LoadOrClear. The constructor
 * creates the list, and the property only exposes it through a getter.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [XmlRootAttribute("EvleviaMessagesData")]
    public class EvleviaMessagesData : XmlFile<EvleviaMessagesData>
    {
        /// <summary>
        /// Computed once, when the type is first used, from the data path and a message-table
        /// entry.
        /// </summary>
        protected static string FileName =
            GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage( NonLocalizedMessagesId.path_LogFile );

        private List<EvleviaMessage> _evleviaMessages;

        public static EvleviaMessagesData Load()
        {
            return LoadOrClear( FileName, XmlFileSecurity.Encrypted );
        }

        [XmlElement( "EvleviaMessage" )]
        public List<EvleviaMessage> EvleviaMessages
        {
            get { return _evleviaMessages; }
        }

        public EvleviaMessagesData()
        {
            _evleviaMessages = new List<EvleviaMessage>();
        }
    }
}
