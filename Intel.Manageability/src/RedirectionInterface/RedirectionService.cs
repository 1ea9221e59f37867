// SOAP proxy of the firmware's redirection listener interface, in the shape wsdl.exe generates,
// with the operations the redirection classes call.
namespace RedirectionInterface {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RedirectionSoapBinding", Namespace="http://schemas.intel.com/platform/client/Redirection/2004/01")]
    public partial class RedirectionService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public RedirectionService() {
            this.Url = "http://hostname:16992/RedirectionService";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/Redirection/2004/01/GetRedirectionListenerState", RequestNamespace="http://schemas.intel.com/platform/client/Redirection/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/Redirection/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetRedirectionListenerState(out bool Enabled) {
            object[] results = this.Invoke("GetRedirectionListenerState", new object[0]);
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/Redirection/2004/01/SetRedirectionListenerState", RequestNamespace="http://schemas.intel.com/platform/client/Redirection/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/Redirection/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetRedirectionListenerState(bool Enabled) {
            object[] results = this.Invoke("SetRedirectionListenerState", new object[] {
                        Enabled});
            return ((uint)(results[0]));
        }
    }
}
