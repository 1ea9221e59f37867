namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerIPv4AddressAndMaskType {
        
        private ushort IPAddressDirectionField;
        
        private string AddressField;
        
        private string AddressMaskField;
        
        public ushort IPAddressDirection {
            get {
                return this.IPAddressDirectionField;
            }
            set {
                this.IPAddressDirectionField = value;
            }
        }
        
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                this.AddressField = value;
            }
        }
        
        public string AddressMask {
            get {
                return this.AddressMaskField;
            }
            set {
                this.AddressMaskField = value;
            }
        }
    }
}
