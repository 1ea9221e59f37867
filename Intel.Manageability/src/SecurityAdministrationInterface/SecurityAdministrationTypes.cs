// Data types of the SecurityAdministration SOAP interface, in the shape wsdl.exe generates them,
// with the members the manageability classes use.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SecurityAdministrationInterface
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    public enum EnabledInterfacesType
    {
        WebUI,
        SerialOverLAN,
        IdeRedirection,
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    public partial class AdminAclEntryExType
    {
        public string Username { get; set; }

        [XmlElement(DataType = "base64Binary")]
        public byte[] DigestPassword { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    public partial class UserAclEntryExType
    {
        [XmlElement("DigestUser", typeof(UserEntryDigestType))]
        [XmlElement("KerberosUser", typeof(UserEntryKerberosType))]
        public object Item { get; set; }

        public AccessPermissionType AccessPermission { get; set; }

        [XmlArrayItem("Realm", IsNullable = false)]
        public uint[] Realms { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    public partial class UserEntryDigestType
    {
        public string Username { get; set; }

        [XmlElement(DataType = "base64Binary")]
        public byte[] DigestPassword { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    public partial class UserEntryKerberosType
    {
        [XmlElement(DataType = "base64Binary")]
        public byte[] Sid { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class GlobalPowerPolicyType
    {
        public uint IdleWakeTimeout { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class CertificateType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class KeyPairType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class HTTPAuthOptionType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class EnvironmentDetectionType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class CertHashEntryType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2006/01")]
    public partial class ProvisioningAuditRecordType
    {
    }
}
