namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerPacketTCPType : CircuitBreakerPacketUDPType {
        
        private CircuitBreakerIPLayeredTCPFlagsType TCPFlagsField;
        
        public CircuitBreakerIPLayeredTCPFlagsType TCPFlags {
            get {
                return this.TCPFlagsField;
            }
            set {
                this.TCPFlagsField = value;
            }
        }
    }
}
