/*
 * Links a user to their CCF identity and records whether they are trusted and since when. The
 * manager check treats an associate whose CcfAssociateId is Guid.Empty as having no CCF identity
 * and skips it when matching online peers.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class EvleviaAssociate
    {
        #region Properties

        public EvleviaUser EvleviaUser {  get; set; }

        /// <summary>
        /// A stored flag only; setting it does not update TrustAcquired.
        /// </summary>
        [XmlElement("IsTrusted")]
        public bool IsTrusted { get; set; }  //is this associate trusted or not

        /// <summary>
        /// If never set, this holds DateTime.MinValue, and that value is serialized too.
        /// </summary>
        [XmlElement("TrustAcquired")]
        public DateTime TrustAcquired { get; set; }

        [XmlElement("EvleviaColleague")]
        public EvleviaColleague EvleviaColleague { get; set; }

        /// <summary>
        /// The unique identifier of the CCF associate
        /// </summary>
        [XmlElement("CcfAssociateID")]
        public Guid CcfAssociateId { get; set; }

        /// <summary>
        /// The name of the CCF associate, as received from CCF
        /// </summary>
        [XmlElement("CcfAssociateName")]
        public string CcfAssociateName { get; set; }

        /// <summary>
        /// The avatar picture of the CCF Associate as an array of bytes. Received from CCF
        /// </summary>
        [XmlElement("CcfAssociateAvatar")]
        public byte[] CcfAssociateAvatar { get; set; }

        #endregion
    }
}
