/*
 * Holds the enrollment state written to XML: whether the service is configured, its credentials,
 * interop data, last culture, OS version and two session-locker records. The constructor creates
 * the credential, interop and both session objects, so a new instance has those nested parts
 * non-null, while culture and OS version start null. ConfigurationDataLoaded has no XmlElement
 * attribute, but as a public read/write property XmlSerializer still writes it under its own name.
 */
using System.ComponentModel.Composition;
using System.Security.Principal;
using System.Xml;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Utils;
using Version = Intel.EVLEVIA.Utils.OperatingSystemVersion;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [PartCreationPolicy( CreationPolicy.Shared )]
    public class EnrollmentData
    {

        [XmlElement( "ServiceConfigured" )]
        public bool ServiceConfigured
        {
            get; set;
        }


        [XmlElement("ServiceCredentials")]
        public ServiceCredentials ServiceCredentials
        { 
            get; set;
        }

        [XmlElement( "vProInterop" )]
        public VproInteropData VproInteropData
        {
            get; set;
        }

        [XmlElement( "LastKnownCulture" )]
        public string LastKnownCulture { get; set; }

        [XmlElement( "OperatingSystemVersionData" )]
        public Version OperatingSystemVersionData { get; set; }

        [XmlElement("PasswordSessionData")]
        public SessionLockerData PasswordSessionData { get; set; }

        [XmlElement( "RemediationAnswerSessionData" )]
        public SessionLockerData RemediationAnswerSessionData { get; set; }

        public EnrollmentData()
        {
            // A new instance starts out unconfigured.
            ServiceConfigured = false;

            ServiceCredentials = new ServiceCredentials();
            
            VproInteropData = new VproInteropData();
            PasswordSessionData = new SessionLockerData();
            RemediationAnswerSessionData = new SessionLockerData();
        }

        public bool ConfigurationDataLoaded { get; set; }
    }
}
