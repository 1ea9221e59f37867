using System;
using System.Security;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Helper class for Vpro interoperability
    /// </summary>
    public class VproInteropData
    {
        private const int MaxUsernameLength = 32;
        private const int MaxPasswordLength = 32;

        /// <summary>
        /// Gets or sets the integration mode
        /// </summary>
        [XmlElement("IntegrationMode")]
        public IntegrationMode IntegrationMode { get; set; }

        private string _integrationUsername;
        /// <summary>
        /// Gets or sets the integration username
        /// </summary>
        [XmlElement("IntegrationUsername")]
        public string IntegrationUsername
        {
            get
            {
                return _integrationUsername;
            }
            set
            {
                // Verify parameter is valid
                if (value == null)
                    throw new ArgumentNullException("IntegrationUsername");

                // Username length may be at most 32 chars
                if (value.Length > MaxUsernameLength)
                    throw new ArgumentOutOfRangeException("IntegrationUsername", LocalizedMessages.GetMessage(MessagesId.OUT_OF_RANGE_ERROR));

                _integrationUsername = value;
            }
        }

        private SecureString _integrationPassword;
        /// <summary>
        /// Gets or sets the integration password
        /// </summary>
        [XmlElement("IntegrationPassword")]
        public SerializedSecString IntegrationPassword
        {
            get
            {
                return _integrationPassword;
            }
            set
            {
                // Verify parameter is valid
                if (value == null)
                    throw new ArgumentNullException("IntegrationPassword");

                // Password length may be at most 32 chars
                if (value.Length > MaxPasswordLength)
                    throw new ArgumentOutOfRangeException("IntegrationPassword", LocalizedMessages.GetMessage(MessagesId.OUT_OF_RANGE_ERROR));

                _integrationPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the integrtion timeout value
        /// </summary>
        [XmlElement("IntegrationTimeout")]
        public long IntegrationTimeout { get; set; }
    }
}
