/*
 * Holds SMTP provider settings stored as XML. The file path is the application data path joined
 * with a file name looked up from a message table. Load passes that path and default security to
 * the XmlFile base loader. The Providers list is created in the constructor and has no setter, so
 * deserialized entries are added to it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [XmlRoot("MailProvidersData")]
    public class MailProvidersData : XmlFile<MailProvidersData>
    {
        protected static string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.SERVICE_MANAGER_CONFIG_FILENAME);

        private List<SmtpData> _providers;

        [XmlElement("SmtpSettings")]
        public List<SmtpData> Providers
        {
            get { return _providers; }
        }

        public static MailProvidersData Load()
        {
            return Load(FileName, default(XmlFileSecurity));
        }


        public MailProvidersData()
        {
            _providers = new List<SmtpData>();
        }
    }
}
