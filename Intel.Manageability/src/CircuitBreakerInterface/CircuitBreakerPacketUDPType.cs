namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CircuitBreakerPacketTCPType))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerPacketUDPType {
        
        private CircuitBreakerIPPacketType IPPacketField;
        
        private CircuitBreakerIPLayeredPortType IPLayeredPortField;
        
        public CircuitBreakerIPPacketType IPPacket {
            get {
                return this.IPPacketField;
            }
            set {
                this.IPPacketField = value;
            }
        }
        
        public CircuitBreakerIPLayeredPortType IPLayeredPort {
            get {
                return this.IPLayeredPortField;
            }
            set {
                this.IPLayeredPortField = value;
            }
        }
    }
}
