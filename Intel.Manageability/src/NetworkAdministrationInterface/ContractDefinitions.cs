using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using Intel.Manageability.WmiBridge.Helpers;

namespace NetworkAdministrationInterface
{
    /// <summary>
    /// NetworkAdministration
    /// </summary>
    [URL(NetworkAdministrationConstants.NETWORK_ADMINISTRATION_PATH)]
    public partial class NetworkAdministration
    {
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/XProfiles/2006/01")]
    public enum CertNameOptionsType
    {
        CertNameMatch = 0,
        DomainSuffixMatch = 1,
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public enum InterfaceModeType
    {
        SEPARATE_MAC_ADDRESS = 0,
        SHARED_MAC_ADDRESS = 1,
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void EnumerateInterfacesCompletedEventHandler(object sender, EnumerateInterfacesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Get8021XActiveS0CompletedEventHandler(object sender, Get8021XActiveS0CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Get8021XPxeTimeoutCompletedEventHandler(object sender, Get8021XPxeTimeoutCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Get8021XWiredProfileCompletedEventHandler(object sender, Get8021XWiredProfileCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Get8021XWiredProfileExCompletedEventHandler(object sender, Get8021XWiredProfileExCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetDomainNameCompletedEventHandler(object sender, GetDomainNameCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetHostNameCompletedEventHandler(object sender, GetHostNameCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetInterfaceSettingsCompletedEventHandler(object sender, GetInterfaceSettingsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetPingResponseCompletedEventHandler(object sender, GetPingResponseCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetTcpIpParametersCompletedEventHandler(object sender, GetTcpIpParametersCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetVlanParametersCompletedEventHandler(object sender, GetVlanParametersCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Set8021XActiveS0CompletedEventHandler(object sender, Set8021XActiveS0CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Set8021XPxeTimeoutCompletedEventHandler(object sender, Set8021XPxeTimeoutCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void Set8021XWiredProfileCompletedEventHandler(object sender, Set8021XWiredProfileCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetDomainNameCompletedEventHandler(object sender, SetDomainNameCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetHostNameCompletedEventHandler(object sender, SetHostNameCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetInterfaceSettingsCompletedEventHandler(object sender, SetInterfaceSettingsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetPingResponseCompletedEventHandler(object sender, SetPingResponseCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetTcpIpParametersCompletedEventHandler(object sender, SetTcpIpParametersCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetVlanParametersCompletedEventHandler(object sender, SetVlanParametersCompletedEventArgs e);
}
