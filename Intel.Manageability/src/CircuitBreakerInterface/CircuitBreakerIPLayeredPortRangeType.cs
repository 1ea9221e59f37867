namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerIPLayeredPortRangeType {
        
        private ushort PortMinField;
        
        private ushort PortMaxField;
        
        public ushort PortMin {
            get {
                return this.PortMinField;
            }
            set {
                this.PortMinField = value;
            }
        }
        
        public ushort PortMax {
            get {
                return this.PortMaxField;
            }
            set {
                this.PortMaxField = value;
            }
        }
    }
}
