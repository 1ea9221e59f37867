namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerIPv6Type {
        
        private CircuitBreakerIPv6AddressAndMaskType IPv6DescField;
        
        public CircuitBreakerIPv6AddressAndMaskType IPv6Desc {
            get {
                return this.IPv6DescField;
            }
            set {
                this.IPv6DescField = value;
            }
        }
    }
}
