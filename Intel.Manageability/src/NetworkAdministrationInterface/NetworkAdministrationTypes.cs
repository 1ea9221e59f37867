// Data types of the NetworkAdministration SOAP interface, in the shape wsdl.exe generates them, with the members the network classes use.
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetworkAdministrationInterface
{
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public partial class StaticIPv4ParametersType
    {
        private uint localAddressField;

        public uint LocalAddress {
            get {
                return this.localAddressField;
            }
            set {
                this.localAddressField = value;
            }
        }

        private uint subnetMaskField;

        public uint SubnetMask {
            get {
                return this.subnetMaskField;
            }
            set {
                this.subnetMaskField = value;
            }
        }

        private uint defaultGatewayAddressField;

        public uint DefaultGatewayAddress {
            get {
                return this.defaultGatewayAddressField;
            }
            set {
                this.defaultGatewayAddressField = value;
            }
        }

        private uint primaryDnsAddressField;

        public uint PrimaryDnsAddress {
            get {
                return this.primaryDnsAddressField;
            }
            set {
                this.primaryDnsAddressField = value;
            }
        }

        private uint secondaryDnsAddressField;

        public uint SecondaryDnsAddress {
            get {
                return this.secondaryDnsAddressField;
            }
            set {
                this.secondaryDnsAddressField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public partial class InterfaceDescriptorGetType
    {
        private string hardwareAddressDescriptionField;

        public string HardwareAddressDescription {
            get {
                return this.hardwareAddressDescriptionField;
            }
            set {
                this.hardwareAddressDescriptionField = value;
            }
        }

        private string mACAddressField;

        public string MACAddress {
            get {
                return this.mACAddressField;
            }
            set {
                this.mACAddressField = value;
            }
        }

        private InterfaceModeType interfaceModeField;

        public InterfaceModeType InterfaceMode {
            get {
                return this.interfaceModeField;
            }
            set {
                this.interfaceModeField = value;
            }
        }

        private byte linkPolicyField;

        public byte LinkPolicy {
            get {
                return this.linkPolicyField;
            }
            set {
                this.linkPolicyField = value;
            }
        }

        private bool dhcpEnabledField;

        public bool DhcpEnabled {
            get {
                return this.dhcpEnabledField;
            }
            set {
                this.dhcpEnabledField = value;
            }
        }

        private IPv4ParametersType iPv4ParametersField;

        public IPv4ParametersType IPv4Parameters {
            get {
                return this.iPv4ParametersField;
            }
            set {
                this.iPv4ParametersField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public partial class InterfaceDescriptorSetType
    {
        private InterfaceModeType interfaceModeField;

        public InterfaceModeType InterfaceMode {
            get {
                return this.interfaceModeField;
            }
            set {
                this.interfaceModeField = value;
            }
        }

        private byte linkPolicyField;

        public byte LinkPolicy {
            get {
                return this.linkPolicyField;
            }
            set {
                this.linkPolicyField = value;
            }
        }

        private IPv4ParametersType iPv4ParametersField;

        public IPv4ParametersType IPv4Parameters {
            get {
                return this.iPv4ParametersField;
            }
            set {
                this.iPv4ParametersField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public partial class IPv4ParametersType
    {
        private uint localAddressField;

        public uint LocalAddress {
            get {
                return this.localAddressField;
            }
            set {
                this.localAddressField = value;
            }
        }

        private uint subnetMaskField;

        public uint SubnetMask {
            get {
                return this.subnetMaskField;
            }
            set {
                this.subnetMaskField = value;
            }
        }

        private uint defaultGatewayAddressField;

        public uint DefaultGatewayAddress {
            get {
                return this.defaultGatewayAddressField;
            }
            set {
                this.defaultGatewayAddressField = value;
            }
        }

        private uint primaryDnsAddressField;

        public uint PrimaryDnsAddress {
            get {
                return this.primaryDnsAddressField;
            }
            set {
                this.primaryDnsAddressField = value;
            }
        }

        private uint secondaryDnsAddressField;

        public uint SecondaryDnsAddress {
            get {
                return this.secondaryDnsAddressField;
            }
            set {
                this.secondaryDnsAddressField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public partial class XProfileType
    {
    }
}
