/*
 * Serves network administration for one AMT instance. It picks a backend once, in the constructor,
 * according to the firmware version, and then forwards calls to it. Overloads that take only one
 * of the two settings groups pass null for the other on the way in, or discard it on the way out.
 * Calls tied to one interface are routed by comparing the interface with Wired.
 * SetIPv4Mode(IPv4ConfigMode) also validates its input, and DisableNetwork checks its own result.
 */
namespace Intel.Manageability.Impl
{
    using Intel.Manageability.CimFrameworkSPIImpl;
    using Intel.Manageability.EOI;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.NetworkAdmin;

    /// <summary>
    /// Network settings of an AMT instance. Firmware 3.2 and later is reached over
    /// WS-Management, older over SOAP.
    /// </summary>
    internal class NetworkAdminManager : BaseImpl, INetworkAdmin
    {
        private const string AMT_VERSION_3_2 = "3.2";

        /// <summary>
        /// Assigned only in the constructor and readonly, so the backend never changes for the life
        /// of this object.
        /// </summary>
        private readonly INetworkAdminInternal networkAdmin;

        public NetworkAdminManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            // A comparison result of zero or more, which includes a Version of exactly 3.2,
            // selects the WS-Management backend. Anything lower selects NetworkAdmineEOI.
            if (Utils.Utils.CompareVersions(Version, AMT_VERSION_3_2) >= 0)
                networkAdmin = new NetworkAdminWSMAN(amtInstance);
            else
                networkAdmin = new NetworkAdmineEOI(amtInstance);
        }

        public void SetGeneralSetting(NetworkSettings networkSettings, DDNSSettings ddnsSettings) { networkAdmin.SetGeneralSetting(networkSettings, ddnsSettings); }
        /// <summary>
        /// Forwards null as the DDNS settings; what the backend does with null is decided there.
        /// </summary>
        public void SetGeneralSetting(NetworkSettings networkSettings) { networkAdmin.SetGeneralSetting(networkSettings, null); }
        public void SetGeneralSetting(DDNSSettings ddnsSettings) { networkAdmin.SetGeneralSetting(null, ddnsSettings); }
        public void GetGeneralSetting(out NetworkSettings networkSettings, out DDNSSettings ddnsSettings) { networkAdmin.GetGeneralSetting(out networkSettings, out ddnsSettings); }

        /// <summary>
        /// The backend still fetches both groups, and the DDNS part is dropped here.
        /// </summary>
        public void GetGeneralSetting(out NetworkSettings networkSettings)
        {
            DDNSSettings ddnsSettings;
            networkAdmin.GetGeneralSetting(out networkSettings, out ddnsSettings);
        }

        /// <summary>
        /// The network settings are fetched as well and then dropped.
        /// </summary>
        public void GetGeneralSetting(out DDNSSettings ddnsSettings)
        {
            NetworkSettings networkSettings;
            networkAdmin.GetGeneralSetting(out networkSettings, out ddnsSettings);
        }

        public void SetIPv4Mode(IPv4Settings staticIPSetting, bool sharedWithHost) { networkAdmin.SetIPv4StaticMode(staticIPSetting, sharedWithHost); }
        /// <summary>
        /// sharedWithHost defaults to false in this overload.
        /// </summary>
        public void SetIPv4Mode(IPv4Settings staticIPSetting) { networkAdmin.SetIPv4StaticMode(staticIPSetting, false); }

        /// <summary>
        /// DHCP and host-synchronized modes need no addresses; static modes take them through the
        /// other overloads.
        /// </summary>
        public void SetIPv4Mode(IPv4ConfigMode mode)
        {
            // Only SharedDHCP and the three Synced modes are accepted here. For example,
            // SyncedStatic goes to SetIPv4SyncMode, while any other value, including the static
            // modes, throws before the backend is called.
            if (mode == IPv4ConfigMode.SharedDHCP)
                networkAdmin.SetIPv4DHCPMode();
            else if (mode == IPv4ConfigMode.SyncedWithHost || mode == IPv4ConfigMode.SyncedDHCP || mode == IPv4ConfigMode.SyncedStatic)
                networkAdmin.SetIPv4SyncMode();
            else
                throw new ManageabilityIllegalInputException("A static IPv4 mode needs its addresses; use SetIPv4Mode(IPv4Settings).");
        }

        /// <summary>
        /// With no interface given, the wired interface is read.
        /// </summary>
        public IPv4Settings GetIPv4Settings() { return networkAdmin.GetIPv4Settings(NetworkInterface.Wired); }
        public IPv4Settings GetIPv4Settings(NetworkInterface networkInerface) { return networkAdmin.GetIPv4Settings(networkInerface); }

        public NetworkInterfaceSettings GetNetworkInterfaceSettings(NetworkInterface networkInerface)
        {
            // Any value other than Wired, not only a wireless one, reads the wireless settings.
            // The same routing is used by SetIPv6State and GetIPv6State.
            return networkInerface == NetworkInterface.Wired ? networkAdmin.GetWiredSettings() : networkAdmin.GetWirelessSettings();
        }

        public void SetIPv6State(NetworkInterface networkInterface, bool enable)
        {
            if (networkInterface == NetworkInterface.Wired)
                networkAdmin.SetWiredIPv6State(enable);
            else
                networkAdmin.SetWirelessIPv6State(enable);
        }

        public bool GetIPv6State(NetworkInterface networkInterface)
        {
            return networkInterface == NetworkInterface.Wired ? networkAdmin.GetWiredIPv6state() : networkAdmin.GetWirelessIPv6state();
        }

        public void SetWiredIPv6Setting(WiredIPv6Settings wiredIPv6Setting) { networkAdmin.SetWiredIPv6Setting(wiredIPv6Setting); }
        public WiredIPv6Settings GetWiredIPv6Setting() { return networkAdmin.GetWiredIPv6Setting(); }
        public void SetWirelessIPv6Setting(WirelessIPv6Settings wirelessIPv6Setting) { networkAdmin.SetWirelessIPv6Setting(wirelessIPv6Setting); }
        public WirelessIPv6Settings GetWirelessIPv6Setting() { return networkAdmin.GetWirelessIPv6Setting(); }

        /// <summary>
        /// Switches the device's network off and reads back that it is off.
        /// </summary>
        public void DisableNetwork()
        {
            // The state is written first and read back at once, with no wait or retry between the
            // two calls.
            networkAdmin.SetNetworkState(NetworkState.Disabled);
            NetworkSettings settings;
            DDNSSettings ddnsSettings;
            networkAdmin.GetGeneralSetting(out settings, out ddnsSettings);
            // If the read-back still shows the interface enabled, the call fails with
            // NetworkAdminManageabilityException, even though the set call itself returned
            // normally.
            if (settings.NetworkInterfaceEnabled)
                throw new NetworkAdminManageabilityException("The network of the device is still enabled.", "DisableNetwork", MachineAddress,
                    NetworkAdminFailures.WIRED_AND_WIRELESS_NETWORKS_ARE_NOT_DISABLED, string.Empty);
        }
    }
}
