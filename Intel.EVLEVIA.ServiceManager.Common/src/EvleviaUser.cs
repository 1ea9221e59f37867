/*
 * A user's name, id, manager role and three RSA public keys for management, regular and signing
 * use.
 */
using System;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class EvleviaUser
    {
        #region Properties

        [XmlElement("Name")]
        public string Name{ get; set; }

        public Guid EvleviaId{ get; set; }

        public bool IsManager {get; set;}

        [XmlElement("ManagementPublicKey")]
        public RSAParameters ManagementPublicKey{ get; set; }

        [XmlElement("RegularPublicKey")]
        public RSAParameters RegularPublicKey{ get; set; }

        [XmlElement("SigningPublicKey")]
        public RSAParameters SigningPublicKey{ get; set; }

        /// <summary>
        /// Computed from ManagementPublicKey alone: RSAParameters is a struct, so an unset key has
        /// a null Exponent and this reads false. With no setter, it is worked out again on each
        /// read.
        /// </summary>
        [XmlElement("HavePublicKey")]
        public bool HavePublicKey {get { return (ManagementPublicKey.Exponent != null); }}
       
        #endregion
    }
}
