using System.Xml.Serialization;

namespace HLAPI.WirelessConfigurationService {
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void UpdateWirelessProfileCompletedEventHandler(object sender, UpdateWirelessProfileCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void AddWirelessProfileCompletedEventHandler(object sender, AddWirelessProfileCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void GetWirelessProfileExCompletedEventHandler(object sender, GetWirelessProfileExCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void EnumerateWirelessProfilesCompletedEventHandler(object sender, EnumerateWirelessProfilesCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void RemoveWirelessProfileCompletedEventHandler(object sender, RemoveWirelessProfileCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void GetWirelessSettingsCompletedEventHandler(object sender, GetWirelessSettingsCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void GetWirelessProfileCompletedEventHandler(object sender, GetWirelessProfileCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void GetWirelessCapabilitiesCompletedEventHandler(object sender, GetWirelessCapabilitiesCompletedEventArgs e);
}
