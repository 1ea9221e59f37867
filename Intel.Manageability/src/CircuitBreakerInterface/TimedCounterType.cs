namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class TimedCounterType {
        
        private uint thresholdField;
        
        private uint clearTimeField;
        
        public uint Threshold {
            get {
                return this.thresholdField;
            }
            set {
                this.thresholdField = value;
            }
        }
        
        public uint ClearTime {
            get {
                return this.clearTimeField;
            }
            set {
                this.clearTimeField = value;
            }
        }
    }
}
