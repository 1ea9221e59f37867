namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CircuitBreakerPolicyType {
        
        private string policyNameField;
        
        private uint PolicyPrecedenceField;
        
        private CircuitBreakerAntiSpoofingFilterType AntiSpoofingFilterField;
        
        private uint[] FilterCreationHandlesField;
        
        private CircuitBreakerDefaultFilterType DefaultTXFilterField;
        
        private CircuitBreakerDefaultFilterType DefaultRXFilterField;
        
        private uint TimeoutField;
        
        private bool TimeoutFieldSpecified;
        
        public string PolicyName {
            get {
                return this.policyNameField;
            }
            set {
                this.policyNameField = value;
            }
        }
        
        public uint PolicyPrecedence {
            get {
                return this.PolicyPrecedenceField;
            }
            set {
                this.PolicyPrecedenceField = value;
            }
        }
        
        public CircuitBreakerAntiSpoofingFilterType AntiSpoofingFilter {
            get {
                return this.AntiSpoofingFilterField;
            }
            set {
                this.AntiSpoofingFilterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("FilterCreationHandles")]
        public uint[] FilterCreationHandles {
            get {
                return this.FilterCreationHandlesField;
            }
            set {
                this.FilterCreationHandlesField = value;
            }
        }
        
        public CircuitBreakerDefaultFilterType DefaultTXFilter {
            get {
                return this.DefaultTXFilterField;
            }
            set {
                this.DefaultTXFilterField = value;
            }
        }
        
        public CircuitBreakerDefaultFilterType DefaultRXFilter {
            get {
                return this.DefaultRXFilterField;
            }
            set {
                this.DefaultRXFilterField = value;
            }
        }
        
        public uint Timeout {
            get {
                return this.TimeoutField;
            }
            set {
                this.TimeoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeoutSpecified {
            get {
                return this.TimeoutFieldSpecified;
            }
            set {
                this.TimeoutFieldSpecified = value;
            }
        }
    }
}
