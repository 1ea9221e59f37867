// SOAP proxy of the firmware's wireless configuration interface, in the shape wsdl.exe generates,
// with the operations the wireless classes call.
namespace HLAPI.WirelessConfigurationService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WirelessConfigurationSoapBinding", Namespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
    public partial class WirelessConfigurationService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public WirelessConfigurationService() {
            this.Url = "http://hostname:16992/WirelessConfigurationService";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/GetWirelessSettings", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetWirelessSettings(out WirelessSettingsType WirelessSettings) {
            object[] results = this.Invoke("GetWirelessSettings", new object[0]);
            WirelessSettings = ((WirelessSettingsType)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/GetWirelessCapabilities", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetWirelessCapabilities([System.Xml.Serialization.XmlElementAttribute("SupportedFeatures")] out FeatureType[] SupportedFeatures) {
            object[] results = this.Invoke("GetWirelessCapabilities", new object[0]);
            SupportedFeatures = ((FeatureType[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/GetWirelessProfile", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetWirelessProfile(string ProfileName, out ProfileType Profile) {
            object[] results = this.Invoke("GetWirelessProfile", new object[] {
                        ProfileName});
            Profile = ((ProfileType)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/EnumerateWirelessProfiles", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnumerateWirelessProfiles([System.Xml.Serialization.XmlElementAttribute("ProfileName")] out string[] ProfilesNames) {
            object[] results = this.Invoke("EnumerateWirelessProfiles", new object[0]);
            ProfilesNames = ((string[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/AddWirelessProfile", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint AddWirelessProfile(ProfileType Profile) {
            object[] results = this.Invoke("AddWirelessProfile", new object[] {
                        Profile});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/UpdateWirelessProfile", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint UpdateWirelessProfile(ProfileType Profile) {
            object[] results = this.Invoke("UpdateWirelessProfile", new object[] {
                        Profile});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01/RemoveWirelessProfile", RequestNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", ResponseNamespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint RemoveWirelessProfile(string ProfileName) {
            object[] results = this.Invoke("RemoveWirelessProfile", new object[] {
                        ProfileName});
            return ((uint)(results[0]));
        }
    }
}
