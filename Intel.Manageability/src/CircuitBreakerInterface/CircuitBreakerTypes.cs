// Data types of the CircuitBreaker SOAP schema that the other type files do not hold, in the shape
// wsdl.exe generates them, with the members the system defense classes use.
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace CircuitBreakerInterface
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public partial class CircuitBreakerDefaultFilterType : CircuitBreakerAntiSpoofingFilterType
    {
        public bool ActionDrop { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public partial class CircuitBreakerPolicyInfoType
    {
        public CircuitBreakerPolicyType Policy { get; set; }

        public uint PolicyCreationHandle { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public partial class CircuitBreakerHardwarePolicyType
    {
        public uint HardwareID { get; set; }

        public uint PolicyCreationHandle { get; set; }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/2004/12/management/PC/CircuitBreaker", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        IPLayeredPortRangeDestination,
        IPLayeredPortRangeSource,
        IPLayeredPortSimple,
    }
}
