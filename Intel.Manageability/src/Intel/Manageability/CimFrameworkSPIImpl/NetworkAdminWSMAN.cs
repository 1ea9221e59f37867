/*
 * Reads and writes the device's network settings over WS-Management through three kinds of
 * instances: the general settings, Ethernet port settings for each interface, and IPv6 settings
 * for each interface. The interface number is filled into each InstanceID by string.Format. Reads
 * go through Read, and changes go through Update, which gets the instance, lets a callback set
 * properties and puts the whole instance back. Failures are wrapped in a
 * NetworkAdminManageabilityException carrying the operation name, the host and a failure kind.
 * Booleans travel as the text "true" or "false", and nil values come back as null through Text.
 */
using System;
using System.Collections.Generic;
using Intel.Management.Wsman;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.NetworkAdmin;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    /// <summary>
    /// Network settings over WS-Management: the general settings (AMT_GeneralSettings), one
    /// Ethernet port settings instance per interface (0 wired, 1 wireless) and one IPv6 port
    /// settings instance per interface.
    /// </summary>
    internal class NetworkAdminWSMAN : CimFrameworkBase, INetworkAdminInternal
    {
        private const string GENERAL_SETTINGS_SQL = "SELECT * FROM AMT_GeneralSettings WHERE InstanceID='Intel(r) AMT: General Settings'";
        /// <summary>
        /// {0} is the interface number: wired calls hard-code 0 and wireless calls 1, and the other
        /// calls use the NetworkInterface value cast to int.
        /// </summary>
        private const string PORT_SQL = "SELECT * FROM AMT_EthernetPortSettings WHERE InstanceID='Intel(r) AMT Ethernet Port Settings {0}'";
        private const string IPV6_SQL = "SELECT * FROM IPS_IPv6PortSettings WHERE InstanceID='Intel(r) IPS IPv6 Settings {0}'";

        /// <summary>
        /// Host from the connection info, reported in every exception this class raises.
        /// </summary>
        private readonly string machineAddress;

        public NetworkAdminWSMAN(AMTInstanceManager amtInstance)
        {
            Client = amtInstance.WsManClient;
            Connection = amtInstance.WsManConnection;
            machineAddress = amtInstance.ConnectionInfoEX.Host;
        }

        /// <summary>
        /// Either argument may be null, which leaves its properties as they were read. With both
        /// null, the instance is still read and put back unchanged. NetworkInterfaceEnabled is not
        /// written here; SetNetworkState writes it.
        /// </summary>
        public void SetGeneralSetting(NetworkSettings? networksettings, DDNSSettings? ddnsSettings)
        {
            Update(GENERAL_SETTINGS_SQL, "SetGeneralSetting", NetworkAdminFailures.GeneralError, settings =>
            {
                if (networksettings.HasValue)
                {
                    settings.SetProperty("PingResponseEnabled", Bool(networksettings.Value.PingResponseEnabled));
                    settings.SetProperty("RmcpPingResponseEnabled", Bool(networksettings.Value.RmcpPingResponseEnabled));
                    settings.SetProperty("WsmanOnlyMode", Bool(networksettings.Value.WsmanOnlyMode));
                }
                if (ddnsSettings.HasValue)
                    settings.SetProperty("DDNSUpdateEnabled", Bool(ddnsSettings.Value.DDNSUpdateEnabled));
            });
        }

        public void GetGeneralSetting(out NetworkSettings networksettings, out DDNSSettings ddnsSettings)
        {
            // A single read of the general settings fills both outputs.
            IManagedInstance settings = Read(GENERAL_SETTINGS_SQL, "GetGeneralSetting", NetworkAdminFailures.GeneralError);
            networksettings = new NetworkSettings
            {
                NetworkInterfaceEnabled = IsTrue(settings, "NetworkInterfaceEnabled"),
                PingResponseEnabled = IsTrue(settings, "PingResponseEnabled"),
                RmcpPingResponseEnabled = IsTrue(settings, "RmcpPingResponseEnabled"),
                WsmanOnlyMode = IsTrue(settings, "WsmanOnlyMode")
            };
            ddnsSettings = new DDNSSettings { DDNSUpdateEnabled = IsTrue(settings, "DDNSUpdateEnabled") };
        }

        public NetworkInterfaceSettings GetWiredSettings()
        {
            return GetInterfaceSettings(NetworkInterface.Wired);
        }

        public NetworkInterfaceSettings GetWirelessSettings()
        {
            return GetInterfaceSettings(NetworkInterface.Wireless);
        }

        /// <summary>
        /// The IPv6 enable flag is per interface. Read failures are reported as IPv6NotSupported.
        /// </summary>
        public void SetWiredIPv6State(bool enable) { SetIPv6State(NetworkInterface.Wired, enable); }
        public void SetWirelessIPv6State(bool enable) { SetIPv6State(NetworkInterface.Wireless, enable); }
        public bool GetWiredIPv6state() { return IsTrue(ReadIPv6(NetworkInterface.Wired, "GetWiredIPv6state"), "IPv6Enabled"); }
        public bool GetWirelessIPv6state() { return IsTrue(ReadIPv6(NetworkInterface.Wireless, "GetWirelessIPv6state"), "IPv6Enabled"); }

        public void SetWiredIPv6Setting(WiredIPv6Settings wiredIPv6Setting)
        {
            // Writes the ID type and all address fields on every call, but writes InterfaceID only
            // when a manual ID is given, so otherwise the stored ID stays as it was read.
            Update(string.Format(IPV6_SQL, 0), "SetWiredIPv6Setting", NetworkAdminFailures.IPv6NotSupported, settings =>
            {
                settings.SetProperty("InterfaceIDType", ((int)wiredIPv6Setting.InterfaceIDType).ToString());
                if (wiredIPv6Setting.ManualInterfaceID != null)
                    settings.SetProperty("InterfaceID", wiredIPv6Setting.ManualInterfaceID);
                settings.SetProperty("IPv6Address", wiredIPv6Setting.IPAddress);
                settings.SetProperty("PrimaryDNS", wiredIPv6Setting.PrimaryDNS);
                settings.SetProperty("SecondaryDNS", wiredIPv6Setting.SecondaryDNS);
                settings.SetProperty("DefaultRouter", wiredIPv6Setting.DefaultRouter);
            });
        }

        public WiredIPv6Settings GetWiredIPv6Setting()
        {
            IManagedInstance settings = ReadIPv6(NetworkInterface.Wired, "GetWiredIPv6Setting");
            // The configured fields are read through Text, so a nil value becomes null instead of
            // an empty string.
            WiredIPv6Settings result = new WiredIPv6Settings((InterfaceIDType)int.Parse(settings.GetProperty("InterfaceIDType").ToString()),
                Text(settings, "InterfaceID"), Text(settings, "IPv6Address"), Text(settings, "PrimaryDNS"), Text(settings, "SecondaryDNS"), Text(settings, "DefaultRouter"));
            result.CurrentPrimaryDNS = Text(settings, "CurrentPrimaryDNS");
            result.CurrentSecondaryDNS = Text(settings, "CurrentSecondaryDNS");
            result.CurrentDefaultRouter = Text(settings, "CurrentDefaultRouter");
            result.CurrentAddressInfo = Addresses(settings);
            return result;
        }

        public void SetWirelessIPv6Setting(WirelessIPv6Settings WirelessIPv6Setting)
        {
            // For wireless, only the ID type and an optional manual ID are written; the address,
            // DNS and router fields stay as they were read.
            Update(string.Format(IPV6_SQL, 1), "SetWirelessIPv6Setting", NetworkAdminFailures.IPv6NotSupported, settings =>
            {
                settings.SetProperty("InterfaceIDType", ((int)WirelessIPv6Setting.InterfaceIDType).ToString());
                if (WirelessIPv6Setting.ManualInterfaceID != null)
                    settings.SetProperty("InterfaceID", WirelessIPv6Setting.ManualInterfaceID);
            });
        }

        public WirelessIPv6Settings GetWirelessIPv6Setting()
        {
            IManagedInstance settings = ReadIPv6(NetworkInterface.Wireless, "GetWirelessIPv6Setting");
            InterfaceIDType type = (InterfaceIDType)int.Parse(settings.GetProperty("InterfaceIDType").ToString());
            // InterfaceID is read only for the Manual type; for other types the device's stored ID
            // is ignored.
            WirelessIPv6Settings result = type == InterfaceIDType.Manual
                ? new WirelessIPv6Settings(type, Text(settings, "InterfaceID"))
                : new WirelessIPv6Settings(type);
            result.CurrentPrimaryDNS = Text(settings, "CurrentPrimaryDNS");
            result.CurrentSecondaryDNS = Text(settings, "CurrentSecondaryDNS");
            result.CurrentDefaultRouter = Text(settings, "CurrentDefaultRouter");
            result.CurrentAddressInfo = Addresses(settings);
            return result;
        }

        /// <summary>
        /// Static addresses on the wired interface, either shared with the host or separate.
        /// </summary>
        public void SetIPv4StaticMode(IPv4Settings staticIPSetting, bool sharedWithHost)
        {
            // Works only on interface 0. Switches DHCP and IP sync off, then writes the addresses.
            // A null gateway or DNS is sent as an empty string, while IPAddress and SubnetMask are
            // sent as given.
            Update(string.Format(PORT_SQL, 0), "SetIPv4StaticMode", NetworkAdminFailures.GeneralError, port =>
            {
                port.SetProperty("DHCPEnabled", "false");
                port.SetProperty("IpSyncEnabled", "false");
                port.SetProperty("SharedStaticIp", Bool(sharedWithHost));
                port.SetProperty("IPAddress", staticIPSetting.IPAddress);
                port.SetProperty("SubnetMask", staticIPSetting.SubnetMask);
                port.SetProperty("DefaultGateway", staticIPSetting.DefaultGateway ?? string.Empty);
                port.SetProperty("PrimaryDNS", staticIPSetting.PrimaryDNS ?? string.Empty);
                port.SetProperty("SecondaryDNS", staticIPSetting.SecondaryDNS ?? string.Empty);
            });
        }

        public void SetIPv4DHCPMode()
        {
            // Switches DHCP on and sync off; the static address fields stay as they were read.
            Update(string.Format(PORT_SQL, 0), "SetIPv4DHCPMode", NetworkAdminFailures.GeneralError, port =>
            {
                port.SetProperty("DHCPEnabled", "true");
                port.SetProperty("IpSyncEnabled", "false");
            });
        }

        public void SetIPv4SyncMode()
        {
            // Sets only the sync flag, so DHCP keeps its current value, and GetIPv4Settings then
            // reports SyncedDHCP or SyncedStatic accordingly.
            Update(string.Format(PORT_SQL, 0), "SetIPv4SyncMode", NetworkAdminFailures.GeneralError, port => port.SetProperty("IpSyncEnabled", "true"));
        }

        public IPv4Settings GetIPv4Settings(NetworkInterface networkInterface)
        {
            IManagedInstance port = ReadPort(networkInterface, "GetIPv4Settings");
            bool dhcp = IsTrue(port, "DHCPEnabled");
            bool sync = IsTrue(port, "IpSyncEnabled");
            // An empty or nil IPAddress gives default-constructed settings; otherwise all five
            // address fields are copied.
            IPv4Settings settings = string.IsNullOrEmpty(Text(port, "IPAddress"))
                ? new IPv4Settings()
                : new IPv4Settings(Text(port, "IPAddress"), Text(port, "SubnetMask"), Text(port, "DefaultGateway"), Text(port, "PrimaryDNS"), Text(port, "SecondaryDNS"));
            // With DHCP and sync the mode is SyncedDHCP, DHCP alone gives SharedDHCP, and sync
            // alone gives SyncedStatic. With neither, SharedStaticIp decides: DHCPEnabled false,
            // IpSyncEnabled false and SharedStaticIp true give SharedStatic.
            settings.IPv4ConfigMode = dhcp
                ? (sync ? IPv4ConfigMode.SyncedDHCP : IPv4ConfigMode.SharedDHCP)
                : (sync ? IPv4ConfigMode.SyncedStatic : IsTrue(port, "SharedStaticIp") ? IPv4ConfigMode.SharedStatic : IPv4ConfigMode.DedicatedStatic);
            return settings;
        }

        /// <summary>
        /// Enables or disables the device's network interfaces.
        /// </summary>
        public void SetNetworkState(NetworkState networkState)
        {
            // Reserved is rejected with failure kind Invalid before any request is sent.
            if (networkState == NetworkState.Reserved)
                throw new NetworkAdminManageabilityException("Reserved is no network state to set.", "SetNetworkState", machineAddress, NetworkAdminFailures.Invalid, string.Empty);
            // Enabled writes "true"; any other state that gets past the check above writes
            // "false".
            Update(GENERAL_SETTINGS_SQL, "SetNetworkState", NetworkAdminFailures.GeneralError,
                settings => settings.SetProperty("NetworkInterfaceEnabled", Bool(networkState == NetworkState.Enabled)));
        }

        private NetworkInterfaceSettings GetInterfaceSettings(NetworkInterface networkInterface)
        {
            IManagedInstance port = ReadPort(networkInterface, "GetInterfaceSettings");
            List<LinkPolicy> policies = new List<LinkPolicy>();
            // LinkPolicy is enumerated as an array, and each item is parsed as an int and cast; an
            // empty array gives an empty list.
            foreach (IWsmanItem policy in port.GetProperty("LinkPolicy"))
                policies.Add((LinkPolicy)int.Parse(policy.ToString()));
            return new NetworkInterfaceSettings { MACAddress = Text(port, "MACAddress"), LinkIsUp = IsTrue(port, "LinkIsUp"), LinkPolicy = policies };
        }

        private void SetIPv6State(NetworkInterface networkInterface, bool enable)
        {
            Update(string.Format(IPV6_SQL, (int)networkInterface), "SetIPv6State", NetworkAdminFailures.IPv6NotSupported,
                settings => settings.SetProperty("IPv6Enabled", Bool(enable)));
        }

        private IManagedInstance ReadPort(NetworkInterface networkInterface, string source)
        {
            // A failed wireless read is reported as WirelessNotSupported, and a failed wired read
            // as GeneralError.
            return Read(string.Format(PORT_SQL, (int)networkInterface), source,
                networkInterface == NetworkInterface.Wireless ? NetworkAdminFailures.WirelessNotSupported : NetworkAdminFailures.GeneralError);
        }

        private IManagedInstance ReadIPv6(NetworkInterface networkInterface, string source)
        {
            return Read(string.Format(IPV6_SQL, (int)networkInterface), source, NetworkAdminFailures.IPv6NotSupported);
        }

        /// <summary>
        /// Each current address becomes an AddressInfo with only Address set, taken from the item's
        /// text.
        /// </summary>
        private static List<AddressInfo> Addresses(IManagedInstance settings)
        {
            List<AddressInfo> addresses = new List<AddressInfo>();
            foreach (IWsmanItem address in settings.GetProperty("CurrentAddressInfo"))
                addresses.Add(new AddressInfo { Address = address.ToString() });
            return addresses;
        }

        /// <summary>
        /// Any exception from the get, including connection errors, is reported with the caller's
        /// failure kind.
        /// </summary>
        private IManagedInstance Read(string query, string source, NetworkAdminFailures failure)
        {
            try
            {
                return Connection.NewReference(query).Get();
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException("Failed to read the network settings: " + e.Message, source, machineAddress, failure, string.Empty, e);
            }
        }

        private void Update(string query, string source, NetworkAdminFailures failure, Action<IManagedInstance> change)
        {
            // Read failures carry the caller's failure kind but Put failures always carry
            // GeneralError. The change callback runs outside both try blocks, so its exceptions
            // pass through unwrapped.
            IManagedInstance instance = Read(query, source, failure);
            change(instance);
            try
            {
                // A fresh reference built from the same query receives the whole changed instance.
                Connection.NewReference(query).Put(instance);
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException("Failed to write the network settings: " + e.Message, source, machineAddress, NetworkAdminFailures.GeneralError, string.Empty, e);
            }
        }

        private static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        private static bool IsTrue(IManagedInstance instance, string property)
        {
            // The comparison is exact and case-sensitive, so any other text, "True" for example,
            // reads as false.
            return instance.GetProperty(property).ToString() == "true";
        }

        private static string Text(IManagedInstance instance, string property)
        {
            IWsmanItem item = instance.GetProperty(property);
            // A nil WS-Management value becomes null rather than its text form.
            return item.IsNull ? null : item.ToString();
        }
    }
}
