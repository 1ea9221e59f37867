namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerIPLayeredTCPFlagsType {
        private bool tCP_FLAG_FINField;
        
        private bool tCP_FLAG_FINFieldSpecified;
        
        private bool tCP_FLAG_SYNField;
        
        private bool tCP_FLAG_SYNFieldSpecified;
        
        private bool tCP_FLAG_RSTField;
        
        private bool tCP_FLAG_RSTFieldSpecified;
        
        private bool tCP_FLAG_PUSHField;
        
        private bool tCP_FLAG_PUSHFieldSpecified;
        
        private bool tCP_FLAG_ACKField;
        
        private bool tCP_FLAG_ACKFieldSpecified;
        
        private bool tCP_FLAG_URGField;
        
        private bool tCP_FLAG_URGFieldSpecified;
        
        private bool tCP_FLAG_ECNEField;
        
        private bool tCP_FLAG_ECNEFieldSpecified;
        
        private bool tCP_FLAG_CWRField;
        
        private bool tCP_FLAG_CWRFieldSpecified;
        
        private bool tCP_FLAG_NSField;
        
        private bool tCP_FLAG_NSFieldSpecified;
        
        private bool tCP_FLAG_Reserved1Field;
        
        private bool tCP_FLAG_Reserved1FieldSpecified;
        
        private bool tCP_FLAG_Reserved2Field;
        
        private bool tCP_FLAG_Reserved2FieldSpecified;
        
        private bool tCP_FLAG_Reserved3Field;
        
        private bool tCP_FLAG_Reserved3FieldSpecified;
        
        public bool TCP_FLAG_FIN {
            get {
                return this.tCP_FLAG_FINField;
            }
            set {
                this.tCP_FLAG_FINField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_FINSpecified {
            get {
                return this.tCP_FLAG_FINFieldSpecified;
            }
            set {
                this.tCP_FLAG_FINFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_SYN {
            get {
                return this.tCP_FLAG_SYNField;
            }
            set {
                this.tCP_FLAG_SYNField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_SYNSpecified {
            get {
                return this.tCP_FLAG_SYNFieldSpecified;
            }
            set {
                this.tCP_FLAG_SYNFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_RST {
            get {
                return this.tCP_FLAG_RSTField;
            }
            set {
                this.tCP_FLAG_RSTField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_RSTSpecified {
            get {
                return this.tCP_FLAG_RSTFieldSpecified;
            }
            set {
                this.tCP_FLAG_RSTFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_PUSH {
            get {
                return this.tCP_FLAG_PUSHField;
            }
            set {
                this.tCP_FLAG_PUSHField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_PUSHSpecified {
            get {
                return this.tCP_FLAG_PUSHFieldSpecified;
            }
            set {
                this.tCP_FLAG_PUSHFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_ACK {
            get {
                return this.tCP_FLAG_ACKField;
            }
            set {
                this.tCP_FLAG_ACKField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_ACKSpecified {
            get {
                return this.tCP_FLAG_ACKFieldSpecified;
            }
            set {
                this.tCP_FLAG_ACKFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_URG {
            get {
                return this.tCP_FLAG_URGField;
            }
            set {
                this.tCP_FLAG_URGField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_URGSpecified {
            get {
                return this.tCP_FLAG_URGFieldSpecified;
            }
            set {
                this.tCP_FLAG_URGFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_ECNE {
            get {
                return this.tCP_FLAG_ECNEField;
            }
            set {
                this.tCP_FLAG_ECNEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_ECNESpecified {
            get {
                return this.tCP_FLAG_ECNEFieldSpecified;
            }
            set {
                this.tCP_FLAG_ECNEFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_CWR {
            get {
                return this.tCP_FLAG_CWRField;
            }
            set {
                this.tCP_FLAG_CWRField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_CWRSpecified {
            get {
                return this.tCP_FLAG_CWRFieldSpecified;
            }
            set {
                this.tCP_FLAG_CWRFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_NS {
            get {
                return this.tCP_FLAG_NSField;
            }
            set {
                this.tCP_FLAG_NSField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_NSSpecified {
            get {
                return this.tCP_FLAG_NSFieldSpecified;
            }
            set {
                this.tCP_FLAG_NSFieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_Reserved1 {
            get {
                return this.tCP_FLAG_Reserved1Field;
            }
            set {
                this.tCP_FLAG_Reserved1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_Reserved1Specified {
            get {
                return this.tCP_FLAG_Reserved1FieldSpecified;
            }
            set {
                this.tCP_FLAG_Reserved1FieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_Reserved2 {
            get {
                return this.tCP_FLAG_Reserved2Field;
            }
            set {
                this.tCP_FLAG_Reserved2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_Reserved2Specified {
            get {
                return this.tCP_FLAG_Reserved2FieldSpecified;
            }
            set {
                this.tCP_FLAG_Reserved2FieldSpecified = value;
            }
        }
        
        public bool TCP_FLAG_Reserved3 {
            get {
                return this.tCP_FLAG_Reserved3Field;
            }
            set {
                this.tCP_FLAG_Reserved3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCP_FLAG_Reserved3Specified {
            get {
                return this.tCP_FLAG_Reserved3FieldSpecified;
            }
            set {
                this.tCP_FLAG_Reserved3FieldSpecified = value;
            }
        }
    }
}
