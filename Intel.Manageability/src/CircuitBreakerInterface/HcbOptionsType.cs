namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class HcbOptionsType {
        
        private TimedCounterType FastConnectionRateField;
        
        private TimedCounterType SlowConnectionRateField;
        
        private bool BlockAllField;
        
        private bool BlockOffensivePortField;
        
        private uint PolicyCreationHandleField;
        
        private bool PolicyCreationHandleFieldSpecified;
        
        private ushort EncounterTimeoutField;
        
        public TimedCounterType FastConnectionRate {
            get {
                return this.FastConnectionRateField;
            }
            set {
                this.FastConnectionRateField = value;
            }
        }
        
        public TimedCounterType SlowConnectionRate {
            get {
                return this.SlowConnectionRateField;
            }
            set {
                this.SlowConnectionRateField = value;
            }
        }
        
        public bool BlockAll {
            get {
                return this.BlockAllField;
            }
            set {
                this.BlockAllField = value;
            }
        }
        
        public bool BlockOffensivePort {
            get {
                return this.BlockOffensivePortField;
            }
            set {
                this.BlockOffensivePortField = value;
            }
        }
        
        public uint PolicyCreationHandle {
            get {
                return this.PolicyCreationHandleField;
            }
            set {
                this.PolicyCreationHandleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PolicyCreationHandleSpecified {
            get {
                return this.PolicyCreationHandleFieldSpecified;
            }
            set {
                this.PolicyCreationHandleFieldSpecified = value;
            }
        }
        
        public ushort EncounterTimeout {
            get {
                return this.EncounterTimeoutField;
            }
            set {
                this.EncounterTimeoutField = value;
            }
        }
    }
}
