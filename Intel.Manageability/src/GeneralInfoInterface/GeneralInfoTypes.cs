// Data types of the GeneralInfo SOAP interface, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace GeneralInfoInterface
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public partial class FirmwareVersionType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public enum ProvisioningStateType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public enum PasswordModelType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public enum EnabledInterfacesType
    {
        WebUI,
        SerialOverLAN,
        IdeRedirection,
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public partial class IderSessionLogEntryType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public partial class AuditPolicyType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public partial class CapabilityDataType
    {
    }
}
