namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerPacketType {
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("PacketIP", typeof(CircuitBreakerPacketIPType))]
        [System.Xml.Serialization.XmlElementAttribute("PacketTCP", typeof(CircuitBreakerPacketTCPType))]
        [System.Xml.Serialization.XmlElementAttribute("PacketETH", typeof(CircuitBreakerPacketETHType))]
        [System.Xml.Serialization.XmlElementAttribute("PacketUDP", typeof(CircuitBreakerPacketUDPType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
