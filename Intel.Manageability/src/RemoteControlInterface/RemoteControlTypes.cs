// Data types of the RemoteControl SOAP interface, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace RemoteControlInterface
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/RemoteControl/2004/01")]
    public partial class DateTimeType
    {
    }
}
