/*
 * Per-application mail alert settings: whether alerts are sent, to which addresses and how often,
 * shaped for XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class AppMailSettings
    {
        #region Data Members

        private readonly List<string> _recipientMails;

        #endregion

        #region Properties

        [XmlElement("ApplicationId")]
        public Guid ApplicationId { get; set; }

        [XmlElement("SendAlerts")]
        public bool SendAlerts { get; set; }

        [XmlElement("RecipientMails")]
        public List<string> RecipientMails => _recipientMails;

        [XmlElement("SendMailFrequency")]
        public SendMailFrequency SendMailFrequency { get; set; }

        #endregion

        public AppMailSettings()
        {
            _recipientMails = new List<string>();
        }

    }

}
