namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerIPLayeredPortSimpleType {
        
        private ushort SourcePortField;
        
        private ushort DestinationPortField;
        
        public ushort SourcePort {
            get {
                return this.SourcePortField;
            }
            set {
                this.SourcePortField = value;
            }
        }
        
        public ushort DestinationPort {
            get {
                return this.DestinationPortField;
            }
            set {
                this.DestinationPortField = value;
            }
        }
    }
}
