namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerFilterInfoType {
        
        private CircuitBreakerFilterType FilterField;
        
        private uint FilterCreationHandleField;
        
        public CircuitBreakerFilterType Filter {
            get {
                return this.FilterField;
            }
            set {
                this.FilterField = value;
            }
        }
        
        public uint FilterCreationHandle {
            get {
                return this.FilterCreationHandleField;
            }
            set {
                this.FilterCreationHandleField = value;
            }
        }
    }
}
