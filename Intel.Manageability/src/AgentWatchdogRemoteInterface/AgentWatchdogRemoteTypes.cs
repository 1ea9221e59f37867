// Data types of the AgentWatchdogRemote SOAP schema, in the shape wsdl.exe generates them; nothing
// reads their fields, so they hold none.
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace AgentWatchdogRemoteInterface
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote")]
    public partial class ConsoleWatchdogEntryType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote")]
    public partial class ConsoleWatchdogEntryVAType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote")]
    public partial class ConsoleWatchdogActionType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote")]
    public partial class AgentPresenceCapabilitiesType
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public partial class CircuitBreakerHardwarePolicyType
    {
    }
}
