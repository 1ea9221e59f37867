using System.Xml.Serialization;
using System;

namespace HLAPI.WirelessConfigurationService {
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/platform/client/XProfiles/2006/01")]
public enum CertNameOptionsType {
    
    /// <remarks/>
    CertNameMatch,
    
    /// <remarks/>
    DomainSuffixMatch,
}
}
