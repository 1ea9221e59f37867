// SOAP proxy of the firmware's circuit breaker (system defense) interface, in the shape wsdl.exe
// generates, with the operations the system defense classes call.
namespace CircuitBreakerInterface {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CircuitBreakerSoapBinding", Namespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01")]
    public partial class CircuitBreakerService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public CircuitBreakerService() {
            this.Url = "http://hostname:16992/CircuitBreakerService";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbFilterCreate", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbFilterCreate(CircuitBreakerFilterType Filter, out uint FilterCreationHandle) {
            object[] results = this.Invoke("CbFilterCreate", new object[] {
                        Filter});
            FilterCreationHandle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbFilterDelete", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbFilterDelete(uint FilterCreationHandle) {
            object[] results = this.Invoke("CbFilterDelete", new object[] {
                        FilterCreationHandle});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbFilterEnumerate", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbFilterEnumerate([System.Xml.Serialization.XmlElementAttribute("Filters")] out CircuitBreakerFilterInfoType[] Filters) {
            object[] results = this.Invoke("CbFilterEnumerate", new object[0]);
            Filters = ((CircuitBreakerFilterInfoType[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbFilterGet", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbFilterGet(uint FilterCreationHandle, out CircuitBreakerFilterType Filter) {
            object[] results = this.Invoke("CbFilterGet", new object[] {
                        FilterCreationHandle});
            Filter = ((CircuitBreakerFilterType)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyCreate", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyCreate(CircuitBreakerPolicyType Policy, out uint PolicyCreationHandle) {
            object[] results = this.Invoke("CbPolicyCreate", new object[] {
                        Policy});
            PolicyCreationHandle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyDelete", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyDelete(uint PolicyCreationHandle) {
            object[] results = this.Invoke("CbPolicyDelete", new object[] {
                        PolicyCreationHandle});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyDisable", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyDisable(uint HardwareID, [System.Xml.Serialization.XmlIgnoreAttribute()] bool HardwareIDSpecified) {
            object[] results = this.Invoke("CbPolicyDisable", new object[] {
                        HardwareID,
                        HardwareIDSpecified});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyEnable", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyEnable([System.Xml.Serialization.XmlElementAttribute("EnablePolicies")] CircuitBreakerHardwarePolicyType[] EnablePolicies, [System.Xml.Serialization.XmlElementAttribute("ActivePolicies")] out CircuitBreakerHardwarePolicyType[] ActivePolicies) {
            object[] results = this.Invoke("CbPolicyEnable", new object[] {
                        EnablePolicies});
            ActivePolicies = ((CircuitBreakerHardwarePolicyType[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyEnumerate", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyEnumerate([System.Xml.Serialization.XmlElementAttribute("Policies")] out CircuitBreakerPolicyInfoType[] Policies) {
            object[] results = this.Invoke("CbPolicyEnumerate", new object[0]);
            Policies = ((CircuitBreakerPolicyInfoType[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyGet", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyGet(uint PolicyCreationHandle, out CircuitBreakerPolicyType Policy) {
            object[] results = this.Invoke("CbPolicyGet", new object[] {
                        PolicyCreationHandle});
            Policy = ((CircuitBreakerPolicyType)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyGetActiveStatistics", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyGetActiveStatistics(uint HardwareID, bool ResetStatisticsOnRead, out uint PolicyCreationHandle, out uint ActivationTime, out uint LastResetTime, [System.Xml.Serialization.XmlElementAttribute("Statistics")] out CircuitBreakerFilterStatisticsType[] Statistics) {
            object[] results = this.Invoke("CbPolicyGetActiveStatistics", new object[] {
                        HardwareID,
                        ResetStatisticsOnRead});
            PolicyCreationHandle = ((uint)(results[1]));
            ActivationTime = ((uint)(results[2]));
            LastResetTime = ((uint)(results[3]));
            Statistics = ((CircuitBreakerFilterStatisticsType[])(results[4]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbPolicyGetEnabled", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbPolicyGetEnabled(ushort TypeOfPolicy, [System.Xml.Serialization.XmlIgnoreAttribute()] bool TypeOfPolicySpecified, [System.Xml.Serialization.XmlElementAttribute("HwPolicies")] out CircuitBreakerHardwarePolicyType[] HwPolicies) {
            object[] results = this.Invoke("CbPolicyGetEnabled", new object[] {
                        TypeOfPolicy,
                        TypeOfPolicySpecified});
            HwPolicies = ((CircuitBreakerHardwarePolicyType[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/CircuitBreaker/2004/01/CbQueryCapabilities", RequestNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/CircuitBreaker/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CbQueryCapabilities(out uint MaxSupportedPolicies, out uint MaxSupportedFilters, [System.Xml.Serialization.XmlElementAttribute("Capabilities")] out CircuitBreakerCapabilitiesType[] Capabilities) {
            object[] results = this.Invoke("CbQueryCapabilities", new object[0]);
            MaxSupportedPolicies = ((uint)(results[1]));
            MaxSupportedFilters = ((uint)(results[2]));
            Capabilities = ((CircuitBreakerCapabilitiesType[])(results[3]));
            return ((uint)(results[0]));
        }
    }
}
