namespace CircuitBreakerInterface {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class BlockedPortInfoType {
        
        private ushort PortBlockedField;
        
        private ushort ProtocolBlockedField;
        
        public ushort PortBlocked {
            get {
                return this.PortBlockedField;
            }
            set {
                this.PortBlockedField = value;
            }
        }
        
        public ushort ProtocolBlocked {
            get {
                return this.ProtocolBlockedField;
            }
            set {
                this.ProtocolBlockedField = value;
            }
        }
    }
}
