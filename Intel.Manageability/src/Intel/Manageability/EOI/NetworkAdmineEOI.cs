/*
 * Implements network administration for an AMT device reached over the EOI SOAP interface,
 * translating between the library's settings types and the device's SOAP descriptors. Two SOAP
 * service proxies are created lazily from the instance's connection info, shared by every
 * operation that talks to the device, and released by Dispose. Operations that call the device run
 * those calls inside a try block that wraps any thrown exception as a GeneralError
 * NetworkAdminManageabilityException, then turn a nonzero device status code into the same
 * exception type carrying that code. The IPv4 methods compare the device version with 2.5 to
 * choose between a legacy TCP/IP parameter API and the interface-descriptor API, and every change
 * is followed by a commit on the security service. Requests for IPv6 or sync mode are refused with
 * NotSupported.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Intel.Manageability.Exceptions;
using Intel.Manageability.NetworkAdmin;
using Utils = Intel.Manageability.Utils;

namespace Intel.Manageability.EOI
{
    internal partial class NetworkAdmineEOI : INetworkAdminInternal, IDisposable
    {        
        #region Consts

        // Interface type
        private const uint WIRED = 0;
        /// <summary>
        /// WIRED and WIRELESS are passed as the interface index to GetInterfaceSettings and
        /// SetInterfaceSettings; the set methods only ever write to the WIRED index.
        /// </summary>
        private const uint WIRELESS = 1;

        // Dhcp state
        private const uint DHCP_ENABLED = 2;
        /// <summary>
        /// These are the DHCP state values sent to SetTcpIpParameters and read back from
        /// GetTcpIpParameters on the pre-2.5 path; GetIPv4Settings treats any returned value other
        /// than DHCP_ENABLED as static.
        /// </summary>
        private const uint DHCP_DISABLED = 1;

        #endregion

        #region Members

        /// <summary>
        /// Supplies the version numbers and the connection info that initializes both SOAP proxies.
        /// </summary>
        private readonly Impl.AMTInstanceManager AMTInstance;
        /// <summary>
        /// Holds the major and minor version joined as text, which the IPv4 methods compare with
        /// 2.5 to pick the legacy or the descriptor API.
        /// </summary>
        private string version;
        /// <summary>
        /// Host name taken from the connection info; it is used only to label the exceptions this
        /// class throws.
        /// </summary>
        private string machineAddress;
        /// <summary>
        /// These backing fields stay null until the matching property is first read, which lets
        /// Dispose skip a proxy that was never created.
        /// </summary>
        private NetworkAdministrationInterface.NetworkAdministrationService networkAdministrationService;
        private SecurityAdministrationInterface.SecurityAdministrationService securityAdministrationService;
        #endregion

        #region AMT SOAP Services Query

        /// <summary>
        /// Creates the network proxy on first read and initializes it with the instance's
        /// connection info, so every later call reuses the same configured object.
        /// </summary>
        private NetworkAdministrationInterface.NetworkAdministrationService NetworkAdministrationService
        {
            get
            {
                if (networkAdministrationService == null)
                {
                    networkAdministrationService = new NetworkAdministrationInterface.NetworkAdministrationService();
                    HLAPI.General.SOAPConnection.SOAPServiceInit(networkAdministrationService, this.AMTInstance.ConnectionInfoEX);
                }

                return networkAdministrationService;
            }
        }
     
        /// <summary>
        /// Follows the same lazy pattern for the security proxy, which is used only for
        /// CommitChanges after an IPv4 change.
        /// </summary>
        private SecurityAdministrationInterface.SecurityAdministrationService SecurityAdministrationService
        {
            get
            {
                if (securityAdministrationService == null)
                {
                    securityAdministrationService = new SecurityAdministrationInterface.SecurityAdministrationService();
                    HLAPI.General.SOAPConnection.SOAPServiceInit(securityAdministrationService, this.AMTInstance.ConnectionInfoEX);
                }

                return securityAdministrationService;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Communication with AMT through EOI
        /// </summary>
        /// <param name="amtInstance">instance of AMTInstanceManager object </param>
        public NetworkAdmineEOI(Impl.AMTInstanceManager amtInstance)
        {
            // No SOAP connection is made here; the proxies are built by the first operation that
            // needs them.
            this.AMTInstance = amtInstance;
            // With MajorVersion 2 and MinorVersion 1 this yields "2.1", which the IPv4 methods
            // compare with "2.5".
            this.version = String.Concat(amtInstance.MajorVersion, ".", amtInstance.MinorVersion);
            this.machineAddress = amtInstance.ConnectionInfoEX.Host;
        }

        #endregion

        #region INetworkAdminInternal Members

        /// <summary>
        /// Only the ping response flag from generalSetting is sent to the device. Reading
        /// generalSetting.Value when the nullable holds no value throws InvalidOperationException,
        /// which the catch below wraps as a GeneralError with that exception as its inner one.
        /// </summary>
        public void SetGeneralSetting(NetworkSettings? generalSetting, DDNSSettings? ddnsSettings)
        {
            uint statusCode;

            try
            {
                statusCode = this.NetworkAdministrationService.SetPingResponse(generalSetting.Value.PingResponseEnabled);
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to set the general network settings",
                    "SetGeneralSetting",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty, e);
            }

            // The SOAP call can return normally with a nonzero device status. That case is
            // reported separately, carrying the status code instead of an inner exception; the
            // other device methods here follow the same two-step pattern.
            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                 "Failed to set the general network settings",
                                 "SetGeneralSetting",
                                 this.machineAddress,
                                 NetworkAdminFailures.GeneralError,
                                 String.Empty, statusCode);
            }
        }

        /// <summary>
        /// Only PingResponseEnabled comes from the device. WsmanOnlyMode and
        /// RmcpPingResponseEnabled are always reported false, NetworkInterfaceEnabled always true,
        /// and the DDNS settings come back as a freshly constructed instance.
        /// </summary>
        public void GetGeneralSetting(out NetworkSettings generalSetting, out DDNSSettings ddnsSettings)
        {
            uint statusCode;

            try
            {
                generalSetting = new NetworkSettings();
                generalSetting.WsmanOnlyMode = false;

                bool pingResponse;
                statusCode = this.NetworkAdministrationService.GetPingResponse(out pingResponse);

                generalSetting.PingResponseEnabled = pingResponse;
                generalSetting.RmcpPingResponseEnabled = false;
                generalSetting.NetworkInterfaceEnabled = true;

                // Both out parameters are assigned inside the try. If any step throws, the method
                // throws too, so callers never get partly filled values.
                ddnsSettings = new DDNSSettings();
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to get the general network settings",
                    "GetGeneralSetting",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty, e);
            }

            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                  "Failed to get the general network settings",
                                  "GetGeneralSetting",
                                  this.machineAddress,
                                  NetworkAdminFailures.GeneralError,
                                  String.Empty, statusCode);
            }
        }        

        /// <summary>
        /// Reads the descriptor at interface index WIRED and keeps only its MAC address and decoded
        /// link policy, through GetInterfaceSettings.
        /// </summary>
        public NetworkInterfaceSettings GetWiredSettings()
        {
            uint statusCode;
            NetworkInterfaceSettings networkInterfaceSettings;
            try
            {
                NetworkAdministrationInterface.InterfaceDescriptorGetType interfaceDescriptorGetType;
                statusCode = this.NetworkAdministrationService.GetInterfaceSettings(WIRED, out interfaceDescriptorGetType);
                networkInterfaceSettings = GetInterfaceSettings(interfaceDescriptorGetType);
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to get the settings for the wired interface",
                    "GetWiredSettings",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty, e);
            }

            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                  "Failed to get the settings for the wired interface",
                                  "GetWiredSettings",
                                  this.machineAddress,
                                  NetworkAdminFailures.GeneralError,
                                  String.Empty, statusCode);
            }

            return networkInterfaceSettings;
        }

        /// <summary>
        /// Follows the same steps as GetWiredSettings for index WIRELESS, but with a dedicated
        /// failure kind for devices without wireless support.
        /// </summary>
        public NetworkInterfaceSettings GetWirelessSettings()
        {
            uint statusCode;
            NetworkInterfaceSettings networkInterfaceSettings;
            try
            {
                NetworkAdministrationInterface.InterfaceDescriptorGetType interfaceDescriptorGetType;
                statusCode = this.NetworkAdministrationService.GetInterfaceSettings(WIRELESS, out interfaceDescriptorGetType);
                // The descriptor is converted only when the call succeeded, so a failed call
                // surfaces as the status-code error below.
                networkInterfaceSettings = statusCode == 0 ? GetInterfaceSettings(interfaceDescriptorGetType) : default(NetworkInterfaceSettings);
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to get the settings for the wireless interface",
                    "GetWirelessSettings",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty, e);
            }

            // This test runs before the general nonzero test so that status 0x1003 is reported as
            // WirelessNotSupported rather than GeneralError.
            if (statusCode == 0x1003)//EOI error for "wireless not supported".
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to get the settings for the wireless interface",
                    "GetWirelessSettings",
                    this.machineAddress,
                    Exceptions.NetworkAdminFailures.WirelessNotSupported,
                    String.Empty, statusCode);
            }
            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                  "Failed to get the settings for the wireless interface",
                                  "GetWirelessSettings",
                                  this.machineAddress,
                                  NetworkAdminFailures.GeneralError,
                                  String.Empty, statusCode);
            }

            // Reached only with status 0, so the descriptor has been converted.
            return networkInterfaceSettings;
        }

        /// <summary>
        /// Every IPv6 getter and setter in this class throws NotSupported without contacting the
        /// device, so the proxies are never created by these calls.
        /// </summary>
        public void SetWiredIPv6State(bool enable)
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "SetWiredIPv6State",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            String.Empty);
        }

        public void SetWirelessIPv6State(bool enable)
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "SetWirelessIPv6State",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            String.Empty);
        }

        /// <summary>
        /// The declared return value is never produced; callers receive the exception instead.
        /// </summary>
        public bool GetWiredIPv6state()
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "GetWiredIPv6state",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            "");
        }

        public bool GetWirelessIPv6state()
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "GetWirelessIPv6state",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            "");
        }

        public void SetWiredIPv6Setting(WiredIPv6Settings wiredIPv6Setting)
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "SetWiredIPv6Setting",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            "");
        }

        public WiredIPv6Settings GetWiredIPv6Setting()
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "GetWiredIPv6Setting",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            "");
        }

        public void SetWirelessIPv6Setting(WirelessIPv6Settings WirelessIPv6Setting)
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "SetWirelessIPv6Setting",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            "");
        }

        public WirelessIPv6Settings GetWirelessIPv6Setting()
        {
            throw new NetworkAdminManageabilityException(
                            "IPv6 is not supported in AMT earlier than 6.0",
                            "GetWirelessIPv6Setting",
                            this.machineAddress,
                            NetworkAdminFailures.NotSupported,
                            "");
        }

        /// <summary>
        /// Switches the wired interface to a static IPv4 address and commits the change.
        /// </summary>
        public void SetIPv4StaticMode(IPv4Settings staticIPSetting, bool shared)
        {
            uint statusCode;
            try
            {
                // Devices ranked below 2.5 take the legacy call, which turns DHCP off and sets the
                // static addresses in one request.
                if (Utils.Utils.CompareVersions(this.version, "2.5") < 0)
                {
                    var tcpIpParameters = new NetworkAdministrationInterface.StaticIPv4ParametersType();

                    // Gateway and DNS entries are optional, and a null string leaves the field at
                    // its default. IP address and subnet mask are converted unconditionally, so a
                    // null or unparsable value there makes ConvertIpAddrStringToInt throw; the
                    // catch below then wraps that exception as the inner one of a GeneralError.
                    if (staticIPSetting.DefaultGateway != null)
                    {
                        tcpIpParameters.DefaultGatewayAddress = ConvertIpAddrStringToInt(staticIPSetting.DefaultGateway);
                    }
                    tcpIpParameters.LocalAddress = ConvertIpAddrStringToInt(staticIPSetting.IPAddress);
                    if (staticIPSetting.PrimaryDNS != null)
                    {
                        tcpIpParameters.PrimaryDnsAddress = ConvertIpAddrStringToInt(staticIPSetting.PrimaryDNS);
                    }
                    if (staticIPSetting.SecondaryDNS != null)
                    {
                        tcpIpParameters.SecondaryDnsAddress = ConvertIpAddrStringToInt(staticIPSetting.SecondaryDNS);
                    }
                    tcpIpParameters.SubnetMask = ConvertIpAddrStringToInt(staticIPSetting.SubnetMask);

                    statusCode = this.NetworkAdministrationService.SetTcpIpParameters(DHCP_DISABLED, tcpIpParameters);
                }
                else
                {
                    NetworkAdministrationInterface.InterfaceDescriptorGetType currentInterfaceDescriptor;
                    // The current descriptor is read only to copy its LinkPolicy into the new one,
                    // so switching to static mode keeps the existing link policy.
                    this.NetworkAdministrationService.GetInterfaceSettings(WIRED, out currentInterfaceDescriptor);

                    var newInterfaceDescriptor = new NetworkAdministrationInterface.InterfaceDescriptorSetType();
                    // Static mode is expressed as SEPARATE_MAC_ADDRESS with explicit IPv4
                    // parameters, while SetIPv4DHCPMode sends SHARED_MAC_ADDRESS with no
                    // parameters.
                    newInterfaceDescriptor.InterfaceMode = NetworkAdministrationInterface.InterfaceModeType.SEPARATE_MAC_ADDRESS;
                    newInterfaceDescriptor.LinkPolicy = currentInterfaceDescriptor.LinkPolicy;

                    var staticIPv4Parameters = new NetworkAdministrationInterface.IPv4ParametersType();

                    if (staticIPSetting.DefaultGateway != null)
                    {
                        staticIPv4Parameters.DefaultGatewayAddress = ConvertIpAddrStringToInt(staticIPSetting.DefaultGateway);
                    }
                    staticIPv4Parameters.LocalAddress = ConvertIpAddrStringToInt(staticIPSetting.IPAddress);
                    if (staticIPSetting.PrimaryDNS != null)
                    {
                        staticIPv4Parameters.PrimaryDnsAddress = ConvertIpAddrStringToInt(staticIPSetting.PrimaryDNS);
                    }
                    if (staticIPSetting.SecondaryDNS != null)
                    {
                        staticIPv4Parameters.SecondaryDnsAddress = ConvertIpAddrStringToInt(staticIPSetting.SecondaryDNS);
                    }
                    staticIPv4Parameters.SubnetMask = ConvertIpAddrStringToInt(staticIPSetting.SubnetMask);
                    newInterfaceDescriptor.IPv4Parameters = staticIPv4Parameters;

                    // change to static ip..
                    statusCode = this.NetworkAdministrationService.SetInterfaceSettings(WIRED, newInterfaceDescriptor);
                }

                // send commit
                if (statusCode == 0) statusCode = this.SecurityAdministrationService.CommitChanges();
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to set the IPv4 to static mode",
                    "SetIPv4StaticMode",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty, e);
            }

            // statusCode holds the commit's status when the set call succeeded, and otherwise the
            // set call's own status, so a failure at either step ends up here.
            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                  "Failed to set the IPv4 to static mode",
                                  "SetIPv4StaticMode",
                                  this.machineAddress,
                                  NetworkAdminFailures.GeneralError,
                                  String.Empty, statusCode);
            }
        }

        /// <summary>
        /// Switches the wired interface back to DHCP and commits the change, following the same
        /// version split as SetIPv4StaticMode.
        /// </summary>
        public void SetIPv4DHCPMode()
        {
            uint statusCode;
            try
            {
                if (Utils.Utils.CompareVersions(this.version, "2.5") < 0)
                {
                    // The status of this call is kept, and the commit below runs only when it
                    // succeeded.
                    statusCode = this.NetworkAdministrationService.SetTcpIpParameters(DHCP_ENABLED, null);
                }
                else
                {
                    NetworkAdministrationInterface.InterfaceDescriptorGetType currentInterfaceDescriptor;
                    // As in SetIPv4StaticMode, this read only supplies the LinkPolicy to preserve.
                    this.NetworkAdministrationService.GetInterfaceSettings(WIRED, out currentInterfaceDescriptor);

                    var newInterfaceDescriptor = new NetworkAdministrationInterface.InterfaceDescriptorSetType();
                    newInterfaceDescriptor.InterfaceMode = NetworkAdministrationInterface.InterfaceModeType.SHARED_MAC_ADDRESS;
                    newInterfaceDescriptor.LinkPolicy = currentInterfaceDescriptor.LinkPolicy;
                    // No static addresses are sent; the descriptor carries only the mode and the
                    // link policy.
                    newInterfaceDescriptor.IPv4Parameters = null;
                    statusCode = this.NetworkAdministrationService.SetInterfaceSettings(WIRED, newInterfaceDescriptor);
                }

                // send commit
                if (statusCode == 0) statusCode = this.SecurityAdministrationService.CommitChanges();
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to set the IPv4 to DHCP mode",
                    "SetIPv4DHCPMode",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty, e);
            }

            // Like the static-mode method, this reports either a failed set call or a failed
            // commit.
            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                 "Failed to set the IPv4 to DHCP mode",
                                 "SetIPv4DHCPMode",
                                 this.machineAddress,
                                 NetworkAdminFailures.GeneralError,
                                 String.Empty, statusCode);
            }
        }

        /// <summary>
        /// Sync mode is not offered through this interface, so the call always fails with
        /// NotSupported.
        /// </summary>
        public void SetIPv4SyncMode()
        {
            throw new NetworkAdminManageabilityException(
                                        "Failed to set the IPv4 to sync mode",
                                        "SetIPv4SyncMode",
                                        this.machineAddress,
                                        NetworkAdminFailures.NotSupported,
                                        "");
        }

        /// <summary>
        /// Builds an IPv4Settings for the requested interface from whichever API the device version
        /// selects; addresses the device reports as zero are not filled in.
        /// </summary>
        public IPv4Settings GetIPv4Settings(NetworkInterface networkInterface)
        {
            // Wireless on a pre-2.5 device is refused before any SOAP call, because the legacy
            // GetTcpIpParameters call takes no interface argument.
            if (this.version.CompareTo("2.5") < 0 && networkInterface == NetworkInterface.Wireless)
            {
                throw new NetworkAdminManageabilityException(
                "Failed to get the IPv4 settings",
                "GetIPv4Settings",
                this.machineAddress,
                Exceptions.NetworkAdminFailures.WirelessNotSupported,
                String.Empty);
            }
            uint statusCode;
            IPv4Settings ipSettings = new IPv4Settings();
            try
            {
                if (Utils.Utils.CompareVersions(this.version, "2.5") < 0)
                {
                    uint dhcpEnabled;
                    NetworkAdministrationInterface.StaticIPv4ParametersType tcpIpParameters;

                    // The legacy call returns a single set of addresses, and
                    // ConvertIpAddrUintToString turns each zero address into null.
                    statusCode = this.NetworkAdministrationService.GetTcpIpParameters(out dhcpEnabled, out tcpIpParameters);

                    ipSettings.DefaultGateway = ConvertIpAddrUintToString(tcpIpParameters.DefaultGatewayAddress);
                    ipSettings.IPAddress = ConvertIpAddrUintToString(tcpIpParameters.LocalAddress);
                    ipSettings.PrimaryDNS = ConvertIpAddrUintToString(tcpIpParameters.PrimaryDnsAddress);
                    ipSettings.SecondaryDNS = ConvertIpAddrUintToString(tcpIpParameters.SecondaryDnsAddress);
                    ipSettings.SubnetMask = ConvertIpAddrUintToString(tcpIpParameters.SubnetMask);
                    // Any DHCP state other than DHCP_ENABLED, including an unexpected value, maps
                    // to DedicatedStatic.
                    ipSettings.IPv4ConfigMode = (IPv4ConfigMode)(dhcpEnabled == DHCP_ENABLED ? IPv4ConfigMode.SharedDHCP : IPv4ConfigMode.DedicatedStatic);
                }
                else
                {
                    NetworkAdministrationInterface.InterfaceDescriptorGetType result;

                    // The NetworkInterface value is converted to its number and used directly as
                    // the interface index.
                    statusCode = this.NetworkAdministrationService.GetInterfaceSettings(Convert.ToUInt32(networkInterface), out result);

                    // This is thrown inside the try, and the catch that rethrows
                    // NetworkAdminManageabilityException lets it through unchanged.
                    if (statusCode == 0x1003)//EOI error for "wireless not supported".
                    {
                        throw new NetworkAdminManageabilityException(
                            "Wireless is not supported on the specified machine",
                            "GetIPv4Settings",
                            this.machineAddress,
                            NetworkAdminFailures.WirelessNotSupported,
                            String.Empty, statusCode);
                    }
                    // DhcpEnabled alone picks the mode; the InterfaceMode of the descriptor is not
                    // consulted.
                    ipSettings.IPv4ConfigMode = (IPv4ConfigMode)(result.DhcpEnabled ? IPv4ConfigMode.SharedDHCP : IPv4ConfigMode.DedicatedStatic);
                    // Each address is copied only when IPv4Parameters is present and the value is
                    // nonzero; otherwise the field keeps what new IPv4Settings() gave it.
                    if (result.IPv4Parameters != null && result.IPv4Parameters.DefaultGatewayAddress != 0)
                    {
                        ipSettings.DefaultGateway = ConvertIpAddrUintToString(result.IPv4Parameters.DefaultGatewayAddress);
                    }
                    if (result.IPv4Parameters != null && result.IPv4Parameters.LocalAddress != 0)
                    {
                        ipSettings.IPAddress = ConvertIpAddrUintToString(result.IPv4Parameters.LocalAddress);
                    }
                    if (result.IPv4Parameters != null && result.IPv4Parameters.PrimaryDnsAddress != 0)
                    {
                        ipSettings.PrimaryDNS = ConvertIpAddrUintToString(result.IPv4Parameters.PrimaryDnsAddress);
                    }
                    if (result.IPv4Parameters != null && result.IPv4Parameters.SecondaryDnsAddress != 0)
                    {
                        ipSettings.SecondaryDNS = ConvertIpAddrUintToString(result.IPv4Parameters.SecondaryDnsAddress);
                    }
                    if (result.IPv4Parameters != null && result.IPv4Parameters.SubnetMask != 0)
                    {
                        ipSettings.SubnetMask = ConvertIpAddrUintToString(result.IPv4Parameters.SubnetMask);
                    }
                }
            }
            catch (NetworkAdminManageabilityException)
            {
                // Exceptions already of this type, such as the WirelessNotSupported one above,
                // pass through as they are instead of being wrapped as GeneralError.
                throw;
            }
            catch (Exception e)
            {
                throw new NetworkAdminManageabilityException(
                            "Failed to get the IPv4 settings",
                            "GetIPv4Settings",
                            this.machineAddress,
                            NetworkAdminFailures.GeneralError,
                            String.Empty, e);
            }

            if (statusCode != 0)
            {
                throw new NetworkAdminManageabilityException(
                                  "Failed to get the IPv4 settings",
                                  "GetIPv4Settings",
                                  this.machineAddress,
                                  NetworkAdminFailures.GeneralError,
                                  String.Empty, statusCode);
            }
            return ipSettings;
        }

        /// <summary>
        /// Copies the MAC address and decodes the link policy byte; no other descriptor field is
        /// carried over.
        /// </summary>
        private static NetworkInterfaceSettings GetInterfaceSettings(NetworkAdministrationInterface.InterfaceDescriptorGetType interfaceDescriptorGetType)
        {
            return new NetworkInterfaceSettings()
            {
                MACAddress = interfaceDescriptorGetType.MACAddress,
                LinkPolicy = ConverLinkPolicyToEnum(interfaceDescriptorGetType.LinkPolicy)
            };
        }

        /// <summary>
        /// Decodes the link policy byte bit by bit. Bit 0 gives S0_AC and bit 4 gives S0_DC, while
        /// Sx_AC needs all of bits 1 to 3 (mask 0x0E) and Sx_DC needs all of bits 5 to 7 (mask
        /// 0xE0). For p = 0x1F the list is S0_AC, Sx_AC, S0_DC; for p = 0x03 it is only S0_AC,
        /// because bits 2 and 3 are clear. A zero byte yields an empty list.
        /// </summary>
        private static List<LinkPolicy> ConverLinkPolicyToEnum(byte p)
        {
            List<LinkPolicy> linkPolicies = new List<LinkPolicy>();
            if ((p & 0x00000001) == 0x00000001)
            {
                linkPolicies.Add(LinkPolicy.S0_AC);
            }
            if ((p & 0x0000000E) == 0x0000000E)
            {
                linkPolicies.Add(LinkPolicy.Sx_AC);
            }
            if ((p & 0x00000010) == 0x00000010)
            {
                linkPolicies.Add(LinkPolicy.S0_DC);
            }
            if ((p & 0x000000E0) == 0x000000E0)
            {
                linkPolicies.Add(LinkPolicy.Sx_DC);
            }
            return linkPolicies;
        }

        private uint ConvertIpAddrStringToInt(string addr)
        {
            IPAddress ipAddress;
            IPAddress.TryParse(addr, out ipAddress);

            // TryParse leaves ipAddress null on failure, so a null or malformed string raises a
            // GeneralError here instead of reaching GetAddressBytes.
            if (ipAddress == null)
            {
                throw new NetworkAdminManageabilityException(
                    "Failed to convert the IP to int",
                    "ConvertIpAddrStringToInt",
                    this.machineAddress,
                    NetworkAdminFailures.GeneralError,
                    String.Empty);
            }

            Byte[] ipBytes = ipAddress.GetAddressBytes();

            // Shifts the octets to 24, 16, 8 and 0 bits, so the result does not depend on the
            // host's byte order.
            return ipBytes[3] + ((uint)ipBytes[2] << 8) + ((uint)ipBytes[1] << 16) + ((uint)ipBytes[0] << 24);
        }

        /// <summary>
        /// Reverses ConvertIpAddrStringToInt. Zero is treated as no address and returns null, which
        /// GetIPv4Settings relies on to leave fields empty.
        /// </summary>
        private static string ConvertIpAddrUintToString(uint addr)
        {
            if (addr == 0)
            {
                return null;
            }

            // Convert to IP address
            uint ip_n = (uint)IPAddress.NetworkToHostOrder(unchecked((int)addr));
            // On a little-endian host, NetworkToHostOrder turns 0xC0A8010A into 0x0A01A8C0, whose
            // bytes in memory read C0 A8 01 0A, so IPAddress prints 192.168.1.10. The unchecked
            // cast above is needed because values with the top bit set, like this one, exceed
            // int.MaxValue.
            return new IPAddress(ip_n).ToString();            
        }

        #endregion
        #region IDisposable Members
        /// <summary>
        /// Set by the first Dispose call so that later calls release nothing again.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// When disposing is true, releases only the proxies that were actually created; when it is
        /// false nothing is released, but the object is still marked as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    if (this.networkAdministrationService != null)
                    {
                        this.networkAdministrationService.Dispose();
                    }
                    if (this.securityAdministrationService != null)
                    {
                        this.securityAdministrationService.Dispose();
                    }
                }
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to finalize this object, since the proxies it owns have
            // already been released.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
