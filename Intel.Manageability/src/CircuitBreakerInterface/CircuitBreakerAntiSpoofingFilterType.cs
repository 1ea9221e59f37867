namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CircuitBreakerDefaultFilterType))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerAntiSpoofingFilterType {
        
        private bool ActionEventOnMatchField;
        
        private bool ActionCountField;
        
        public bool ActionEventOnMatch {
            get {
                return this.ActionEventOnMatchField;
            }
            set {
                this.ActionEventOnMatchField = value;
            }
        }
        
        public bool ActionCount {
            get {
                return this.ActionCountField;
            }
            set {
                this.ActionCountField = value;
            }
        }
    }
}
