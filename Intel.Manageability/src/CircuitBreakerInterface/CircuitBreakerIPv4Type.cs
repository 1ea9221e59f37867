namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerIPv4Type {
        
        private CircuitBreakerIPv4AddressAndMaskType IPv4DescField;
        
        public CircuitBreakerIPv4AddressAndMaskType IPv4Desc {
            get {
                return this.IPv4DescField;
            }
            set {
                this.IPv4DescField = value;
            }
        }
    }
}
