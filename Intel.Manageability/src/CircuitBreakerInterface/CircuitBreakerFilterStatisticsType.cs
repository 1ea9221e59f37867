namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerFilterStatisticsType {
        
        private uint FilterCreationHandleField;
        
        private uint ReadCountField;
        
        private bool FilterMatchedField;
        
        public uint FilterCreationHandle {
            get {
                return this.FilterCreationHandleField;
            }
            set {
                this.FilterCreationHandleField = value;
            }
        }
        
        public uint ReadCount {
            get {
                return this.ReadCountField;
            }
            set {
                this.ReadCountField = value;
            }
        }
        
        public bool FilterMatched {
            get {
                return this.FilterMatchedField;
            }
            set {
                this.FilterMatchedField = value;
            }
        }
    }
}
