// Data types of the WirelessConfiguration and XProfiles SOAP schemas, in the shape wsdl.exe
// generates them, with the members the wireless classes use.
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace HLAPI.WirelessConfigurationService
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class WirelessSettingsType
    {
        private bool radioOnField;

        public bool RadioOn {
            get {
                return this.radioOnField;
            }
            set {
                this.radioOnField = value;
            }
        }

        private string activeProfileField;

        public string ActiveProfile {
            get {
                return this.activeProfileField;
            }
            set {
                this.activeProfileField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class ProfileType
    {
        private string profileNameField;

        public string ProfileName {
            get {
                return this.profileNameField;
            }
            set {
                this.profileNameField = value;
            }
        }

        private byte priorityField;

        public byte Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }

        private byte[] sSIDField;

        [XmlElement(DataType = "base64Binary")]
        public byte[] SSID {
            get {
                return this.sSIDField;
            }
            set {
                this.sSIDField = value;
            }
        }

        private ProfileSecuritySettingsType securityField;

        public ProfileSecuritySettingsType Security {
            get {
                return this.securityField;
            }
            set {
                this.securityField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class ProfileSecuritySettingsType
    {
        private object itemField;

        [XmlElement("RSN", typeof(ProfileSecuritySettingRSNType))]
        [XmlElement("WPA", typeof(ProfileSecuritySettingWPAType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class ProfileSecuritySettingWPAType
    {
        private object itemField;

        [XmlElement("DataEncryptionCCMP", typeof(DataEncryptionCCMPType))]
        [XmlElement("DataEncryptionTKIP", typeof(DataEncryptionTKIPType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class ProfileSecuritySettingRSNType
    {
        private object itemField;

        [XmlElement("DataEncryptionCCMP", typeof(DataEncryptionCCMPType))]
        [XmlElement("DataEncryptionTKIP", typeof(DataEncryptionTKIPType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class DataEncryptionTKIPType
    {
        private object itemField;

        [XmlElement("PassPhrase", typeof(string))]
        [XmlElement("RawKey", typeof(byte[]))]
        [XmlElement("XProfile", typeof(XProfileType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class DataEncryptionCCMPType
    {
        private object itemField;

        [XmlElement("PassPhrase", typeof(string))]
        [XmlElement("RawKey", typeof(byte[]))]
        [XmlElement("XProfile", typeof(XProfileType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileType
    {
        private object itemField;

        [XmlElement("TLS", typeof(XProfileTLSType))]
        [XmlElement("TTLS_MSCHAPv2", typeof(XProfileTTLS_MSCHAPv2Type))]
        [XmlElement("PEAP_MSCHAPv2", typeof(XProfilePEAP_MSCHAPv2Type))]
        [XmlElement("EAP_GTC", typeof(XProfileEAP_GTCType))]
        [XmlElement("EAPFAST_MSCHAPv2", typeof(XProfileEAPFAST_MSCHAPv2Type))]
        [XmlElement("EAPFAST_GTC", typeof(XProfileEAPFAST_GTCType))]
        [XmlElement("EAPFAST_TLS", typeof(XProfileEAPFAST_TLSType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileTLSType
    {
        private string usernameField;

        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }

        private ServerIdentityType serverIdentityField;

        public ServerIdentityType ServerIdentity {
            get {
                return this.serverIdentityField;
            }
            set {
                this.serverIdentityField = value;
            }
        }

        private uint clientCertificateField;

        public uint ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }

        private string domainField;

        public string Domain {
            get {
                return this.domainField;
            }
            set {
                this.domainField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileTTLS_MSCHAPv2Type
    {
        private string roamingIdentityField;

        public string RoamingIdentity {
            get {
                return this.roamingIdentityField;
            }
            set {
                this.roamingIdentityField = value;
            }
        }

        private ServerIdentityType serverIdentityField;

        public ServerIdentityType ServerIdentity {
            get {
                return this.serverIdentityField;
            }
            set {
                this.serverIdentityField = value;
            }
        }

        private uint clientCertificateField;

        public uint ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }

        private bool clientCertificateSpecifiedField;

        [XmlIgnore]
        public bool ClientCertificateSpecified {
            get {
                return this.clientCertificateSpecifiedField;
            }
            set {
                this.clientCertificateSpecifiedField = value;
            }
        }

        private UserCredentialsType userCredentialsField;

        public UserCredentialsType UserCredentials {
            get {
                return this.userCredentialsField;
            }
            set {
                this.userCredentialsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfilePEAP_MSCHAPv2Type
    {
        private string roamingIdentityField;

        public string RoamingIdentity {
            get {
                return this.roamingIdentityField;
            }
            set {
                this.roamingIdentityField = value;
            }
        }

        private ServerIdentityType serverIdentityField;

        public ServerIdentityType ServerIdentity {
            get {
                return this.serverIdentityField;
            }
            set {
                this.serverIdentityField = value;
            }
        }

        private uint clientCertificateField;

        public uint ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }

        private bool clientCertificateSpecifiedField;

        [XmlIgnore]
        public bool ClientCertificateSpecified {
            get {
                return this.clientCertificateSpecifiedField;
            }
            set {
                this.clientCertificateSpecifiedField = value;
            }
        }

        private UserCredentialsType userCredentialsField;

        public UserCredentialsType UserCredentials {
            get {
                return this.userCredentialsField;
            }
            set {
                this.userCredentialsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileEAP_GTCType
    {
        private UserCredentialsType userCredentialsField;

        public UserCredentialsType UserCredentials {
            get {
                return this.userCredentialsField;
            }
            set {
                this.userCredentialsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileEAPFAST_MSCHAPv2Type
    {
        private string roamingIdentityField;

        public string RoamingIdentity {
            get {
                return this.roamingIdentityField;
            }
            set {
                this.roamingIdentityField = value;
            }
        }

        private ServerIdentityType serverIdentityField;

        public ServerIdentityType ServerIdentity {
            get {
                return this.serverIdentityField;
            }
            set {
                this.serverIdentityField = value;
            }
        }

        private uint clientCertificateField;

        public uint ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }

        private bool clientCertificateSpecifiedField;

        [XmlIgnore]
        public bool ClientCertificateSpecified {
            get {
                return this.clientCertificateSpecifiedField;
            }
            set {
                this.clientCertificateSpecifiedField = value;
            }
        }

        private UserCredentialsType userCredentialsField;

        public UserCredentialsType UserCredentials {
            get {
                return this.userCredentialsField;
            }
            set {
                this.userCredentialsField = value;
            }
        }

        private ManualPACType protectedAccessCredentialsField;

        public ManualPACType ProtectedAccessCredentials {
            get {
                return this.protectedAccessCredentialsField;
            }
            set {
                this.protectedAccessCredentialsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileEAPFAST_GTCType
    {
        private string roamingIdentityField;

        public string RoamingIdentity {
            get {
                return this.roamingIdentityField;
            }
            set {
                this.roamingIdentityField = value;
            }
        }

        private ServerIdentityType serverIdentityField;

        public ServerIdentityType ServerIdentity {
            get {
                return this.serverIdentityField;
            }
            set {
                this.serverIdentityField = value;
            }
        }

        private uint clientCertificateField;

        public uint ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }

        private bool clientCertificateSpecifiedField;

        [XmlIgnore]
        public bool ClientCertificateSpecified {
            get {
                return this.clientCertificateSpecifiedField;
            }
            set {
                this.clientCertificateSpecifiedField = value;
            }
        }

        private UserCredentialsType userCredentialsField;

        public UserCredentialsType UserCredentials {
            get {
                return this.userCredentialsField;
            }
            set {
                this.userCredentialsField = value;
            }
        }

        private ManualPACType protectedAccessCredentialsField;

        public ManualPACType ProtectedAccessCredentials {
            get {
                return this.protectedAccessCredentialsField;
            }
            set {
                this.protectedAccessCredentialsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class XProfileEAPFAST_TLSType
    {
        private string roamingIdentityField;

        public string RoamingIdentity {
            get {
                return this.roamingIdentityField;
            }
            set {
                this.roamingIdentityField = value;
            }
        }

        private ServerIdentityType serverIdentityField;

        public ServerIdentityType ServerIdentity {
            get {
                return this.serverIdentityField;
            }
            set {
                this.serverIdentityField = value;
            }
        }

        private uint clientCertificateField;

        public uint ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }

        private UserCredentialsType userCredentialsField;

        public UserCredentialsType UserCredentials {
            get {
                return this.userCredentialsField;
            }
            set {
                this.userCredentialsField = value;
            }
        }

        private ManualPACType protectedAccessCredentialsField;

        public ManualPACType ProtectedAccessCredentials {
            get {
                return this.protectedAccessCredentialsField;
            }
            set {
                this.protectedAccessCredentialsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class ManualPACType
    {
        private byte[] pACDataField;

        [XmlElement(DataType = "base64Binary")]
        public byte[] PACData {
            get {
                return this.pACDataField;
            }
            set {
                this.pACDataField = value;
            }
        }

        private string passwordField;

        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class ServerIdentityType
    {
        private CertificateNameType serverNameOptionsField;

        public CertificateNameType ServerNameOptions {
            get {
                return this.serverNameOptionsField;
            }
            set {
                this.serverNameOptionsField = value;
            }
        }

        private uint certificateIssuerField;

        public uint CertificateIssuer {
            get {
                return this.certificateIssuerField;
            }
            set {
                this.certificateIssuerField = value;
            }
        }

        private bool certificateIssuerSpecifiedField;

        [XmlIgnore]
        public bool CertificateIssuerSpecified {
            get {
                return this.certificateIssuerSpecifiedField;
            }
            set {
                this.certificateIssuerSpecifiedField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class UserCredentialsType
    {
        private string usernameField;

        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }

        private string passwordField;

        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        private string domainField;

        public string Domain {
            get {
                return this.domainField;
            }
            set {
                this.domainField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public partial class CertificateNameType
    {
        private string serverOrCertNameField;

        public string ServerOrCertName {
            get {
                return this.serverOrCertNameField;
            }
            set {
                this.serverOrCertNameField = value;
            }
        }

        private CertNameOptionsType optionsField;

        public CertNameOptionsType Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
    }
}
