// SOAP proxy of the firmware's local agent watchdog interface, in the shape wsdl.exe generates,
// with the operations the local agent presence calls.
namespace AgentWatchdogLocalInterface {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AgentWatchdogLocalSoapBinding", Namespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01")]
    public partial class AgentWatchdogLocalService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public AgentWatchdogLocalService() {
            this.Url = "http://hostname:16992/AgentWatchdogLocalService";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01/AgentWatchdogRegister", RequestNamespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public uint AgentWatchdogRegister([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] AgentID, string AgentDescription, out uint SessionSequenceNumber, out ushort AgentHeartbeatTime) {
            object[] results = this.Invoke("AgentWatchdogRegister", new object[] {
                        AgentID,
                        AgentDescription});
            SessionSequenceNumber = ((uint)(results[1]));
            AgentHeartbeatTime = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01/AgentWatchdogHeartbeat", RequestNamespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public uint AgentWatchdogHeartbeat([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] AgentID, uint SessionSequenceNumber, string AgentDescription) {
            object[] results = this.Invoke("AgentWatchdogHeartbeat", new object[] {
                        AgentID,
                        SessionSequenceNumber,
                        AgentDescription});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01/AgentWatchdogShutdown", RequestNamespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/AgentWatchdogLocal/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public uint AgentWatchdogShutdown([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] AgentID, uint SessionSequenceNumber, string AgentDescription) {
            object[] results = this.Invoke("AgentWatchdogShutdown", new object[] {
                        AgentID,
                        SessionSequenceNumber,
                        AgentDescription});
            return ((uint)(results[0]));
        }
    }
}
