namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerFilterType {
        
        private string FilterNameField;
        
        private ushort FilterDirectionField;
        
        private ushort FilterProfileField;
        
        private uint FilterProfileDataField;
        
        private CircuitBreakerPacketType FilterPacketField;
        
        private bool ActionEventOnMatchField;
        
        public string FilterName {
            get {
                return this.FilterNameField;
            }
            set {
                this.FilterNameField = value;
            }
        }
        
        public ushort FilterDirection {
            get {
                return this.FilterDirectionField;
            }
            set {
                this.FilterDirectionField = value;
            }
        }
        
        public ushort FilterProfile {
            get {
                return this.FilterProfileField;
            }
            set {
                this.FilterProfileField = value;
            }
        }
        
        public uint FilterProfileData {
            get {
                return this.FilterProfileDataField;
            }
            set {
                this.FilterProfileDataField = value;
            }
        }
        
        public CircuitBreakerPacketType FilterPacket {
            get {
                return this.FilterPacketField;
            }
            set {
                this.FilterPacketField = value;
            }
        }
        
        public bool ActionEventOnMatch {
            get {
                return this.ActionEventOnMatchField;
            }
            set {
                this.ActionEventOnMatchField = value;
            }
        }
    }
}
