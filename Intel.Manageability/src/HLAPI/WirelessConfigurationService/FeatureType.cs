using System.Xml.Serialization;
using System;

namespace HLAPI.WirelessConfigurationService {
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/platform/client/WirelessConfiguration/2006/01")]
public enum FeatureType {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("802.11a")]
    Item80211a,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("802.11b")]
    Item80211b,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("802.11g")]
    Item80211g,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("802.11n")]
    Item80211n,
}
}
