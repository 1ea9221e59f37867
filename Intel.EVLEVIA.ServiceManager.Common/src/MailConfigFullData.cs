using System;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Mail configuration data,including SMTP and Mail Config data.
    /// </summary>
    [Serializable]
    public class MailConfigFullData
    {
        /// <summary>
        /// Smtp Server data
        /// </summary>
        [XmlElement("SmptData")]
        public SmtpData smtpData { get; set; }

        /// <summary>
        /// Mail Config data
        /// </summary>
        [XmlElement("MailConfigData")]
        public MailConfigData mailConfigData { get; set; }
    
    }

}
