namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerPacketIPType {
        
        private CircuitBreakerIPPacketType IPPacketField;
        
        private byte NextProtocolField;
        
        private bool NextProtocolFieldSpecified;
        
        public CircuitBreakerIPPacketType IPPacket {
            get {
                return this.IPPacketField;
            }
            set {
                this.IPPacketField = value;
            }
        }
        
        public byte NextProtocol {
            get {
                return this.NextProtocolField;
            }
            set {
                this.NextProtocolField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NextProtocolSpecified {
            get {
                return this.NextProtocolFieldSpecified;
            }
            set {
                this.NextProtocolFieldSpecified = value;
            }
        }
    }
}
