namespace CircuitBreakerInterface {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/2004/12/management/PC/CircuitBreaker")]
    public class CircuitBreakerCapabilitiesType {
        
        private string HardwareDescriptionField;
        
        private uint HardwareIDField;
        
        private ushort IPv4_MaxTxFiltersField;
        
        private ushort IPv4_MaxTxCountersField;
        
        private ushort IPv4_MaxRxFiltersField;
        
        private ushort IPv4_MaxRxCountersField;
        
        private bool IPv4_AntiSpoofingCapableField;
        
        private ushort IPv6_MaxTxFiltersField;
        
        private ushort IPv6_MaxTxCountersField;
        
        private ushort IPv6_MaxRxFiltersField;
        
        private ushort IPv6_MaxRxCountersField;
        
        private bool IPv6_AntiSpoofingCapableField;
        
        private ushort IPv6_To_IPv4_RatioField;
        
        public string HardwareDescription {
            get {
                return this.HardwareDescriptionField;
            }
            set {
                this.HardwareDescriptionField = value;
            }
        }
        
        public uint HardwareID {
            get {
                return this.HardwareIDField;
            }
            set {
                this.HardwareIDField = value;
            }
        }
        
        public ushort IPv4_MaxTxFilters {
            get {
                return this.IPv4_MaxTxFiltersField;
            }
            set {
                this.IPv4_MaxTxFiltersField = value;
            }
        }
        
        public ushort IPv4_MaxTxCounters {
            get {
                return this.IPv4_MaxTxCountersField;
            }
            set {
                this.IPv4_MaxTxCountersField = value;
            }
        }
        
        public ushort IPv4_MaxRxFilters {
            get {
                return this.IPv4_MaxRxFiltersField;
            }
            set {
                this.IPv4_MaxRxFiltersField = value;
            }
        }
        
        public ushort IPv4_MaxRxCounters {
            get {
                return this.IPv4_MaxRxCountersField;
            }
            set {
                this.IPv4_MaxRxCountersField = value;
            }
        }
        
        public bool IPv4_AntiSpoofingCapable {
            get {
                return this.IPv4_AntiSpoofingCapableField;
            }
            set {
                this.IPv4_AntiSpoofingCapableField = value;
            }
        }
        
        public ushort IPv6_MaxTxFilters {
            get {
                return this.IPv6_MaxTxFiltersField;
            }
            set {
                this.IPv6_MaxTxFiltersField = value;
            }
        }
        
        public ushort IPv6_MaxTxCounters {
            get {
                return this.IPv6_MaxTxCountersField;
            }
            set {
                this.IPv6_MaxTxCountersField = value;
            }
        }
        
        public ushort IPv6_MaxRxFilters {
            get {
                return this.IPv6_MaxRxFiltersField;
            }
            set {
                this.IPv6_MaxRxFiltersField = value;
            }
        }
        
        public ushort IPv6_MaxRxCounters {
            get {
                return this.IPv6_MaxRxCountersField;
            }
            set {
                this.IPv6_MaxRxCountersField = value;
            }
        }
        
        public bool IPv6_AntiSpoofingCapable {
            get {
                return this.IPv6_AntiSpoofingCapableField;
            }
            set {
                this.IPv6_AntiSpoofingCapableField = value;
            }
        }
        
        public ushort IPv6_To_IPv4_Ratio {
            get {
                return this.IPv6_To_IPv4_RatioField;
            }
            set {
                this.IPv6_To_IPv4_RatioField = value;
            }
        }
    }
}
