/*
 * Reads and changes KVM redirection on the device over WS-Management through two instances. The
 * access point's EnabledState tells whether the redirection interface is on, and the setting data
 * holds the port 5900 flag, password, timeouts, opt-in policy and screens. Every request goes
 * through Run, which turns any failure other than a KVM exception into a KVMManageabilityException
 * tagged with the operation name and the device address. A settings change is a read-modify-write
 * of the setting data, one property per request. The client and connection come from the instance
 * manager at construction.
 */
using System;
using System.Collections.Generic;
using Intel.Management.Wsman;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.KVM;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    /// <summary>
    /// KVM settings over WS-Management: the KVM redirection access point (CIM_KVMRedirectionSAP)
    /// and its setting data (IPS_KVMRedirectionSettingData).
    /// </summary>
    internal class KVMSetupWSMan : CimFrameworkBase, IKVMSetupInternal
    {
        /// <summary>
        /// Both queries select a single instance by its fixed name, so every call works on the same
        /// access point and the same setting data.
        /// </summary>
        private const string SAP_SQL = "SELECT * FROM CIM_KVMRedirectionSAP WHERE Name='KVM Redirection Service Access Point'";
        private const string SETTINGS_SQL = "SELECT * FROM IPS_KVMRedirectionSettingData WHERE InstanceID='Intel(r) KVM Redirection Settings'";
        /// <summary>
        /// EnabledState values: GetInterfaceState and GetSessionState compare against them, and
        /// SetInterfaceState sends ENABLED or DISABLED.
        /// </summary>
        private const ushort ENABLED = 2, DISABLED = 3, ENABLED_BUT_OFFLINE = 6;

        /// <summary>
        /// Device address put into every exception this class raises.
        /// </summary>
        private readonly string machineAddress;

        public KVMSetupWSMan(AMTInstanceManager amtInstance)
        {
            Client = amtInstance.WsManClient;
            Connection = amtInstance.WsManConnection;
            machineAddress = amtInstance.WsManConnection.Address;
        }

        /// <summary>
        /// Only port 5900 has its own setting; the redirection port follows the interface state.
        /// EnableAllPorts writes "true" and enables the interface, and EnableRedirectionPortOnly
        /// writes "false" and enables it. A state matching none of the three port states writes
        /// "false" and disables it. These are two separate requests, so if the second fails the
        /// port setting has already been written.
        /// </summary>
        public void SetKVMPorts(KVMPortsState state)
        {
            bool defaultPort = state == KVMPortsState.EnableDefaultPortOnly || state == KVMPortsState.EnableAllPorts;
            bool redirectionPort = state == KVMPortsState.EnableRedirectionPortOnly || state == KVMPortsState.EnableAllPorts;
            SetSettings("SetKVMPorts", "Is5900PortEnabled", defaultPort ? "true" : "false");
            SetInterfaceState(defaultPort || redirectionPort);
        }

        public void ChangeRFBPassword(string password)
        {
            // The password is written unchanged as the RFBPassword property of the setting data.
            SetSettings("ChangeRFBPassword", "RFBPassword", password);
        }

        public void ChangeOptInTimeout(ushort timeout)
        {
            // The timeout is sent as its decimal text, for example 300 becomes "300".
            SetSettings("ChangeOptInTimeout", "OptInPolicyTimeout", timeout.ToString());
        }

        public void ChangeSessionTimeout(ushort timeout)
        {
            SetSettings("ChangeSessionTimeout", "SessionTimeout", timeout.ToString());
        }

        public void ChangeDefaultMonitor(VisibleScreen screen)
        {
            // The screen is stored as its numeric enum value, the same number GetCapabilities and
            // GetAvailableMonitors cast back.
            SetSettings("ChangeDefaultMonitor", "DefaultScreen", ((int)screen).ToString());
        }

        public void ChangeOptInPolicy(bool enable)
        {
            SetSettings("ChangeOptInPolicy", "OptInPolicy", enable ? "true" : "false");
        }

        public void GetCapabilities(out KVMCapabilities capabilities)
        {
            // Reads the setting data once here and the access point once more through
            // GetInterfaceState. A boolean is true only when its text is exactly "true". The
            // numbers are parsed after Run has returned, so a parse exception reaches the caller
            // unwrapped.
            IManagedInstance settings = Run("GetCapabilities", () => Connection.NewReference(SETTINGS_SQL).Get());
            capabilities = new KVMCapabilities
            {
                IsDefaultPortEnable = settings.GetProperty("Is5900PortEnabled").ToString() == "true",
                IsRedirectionPortEnable = GetInterfaceState(),
                OptInPolicyEnable = settings.GetProperty("OptInPolicy").ToString() == "true",
                VisibleScreen = (VisibleScreen)int.Parse(settings.GetProperty("DefaultScreen").ToString()),
                TcpSessionTimeout = uint.Parse(settings.GetProperty("SessionTimeout").ToString()),
                OptInPolicyTimeout = uint.Parse(settings.GetProperty("OptInPolicyTimeout").ToString())
            };
        }

        /// <summary>
        /// The screens the device reports, one DefaultScreen value each.
        /// </summary>
        public List<VisibleScreen> GetAvailableMonitors()
        {
            // AvailableScreens is enumerated as an array; each item's text is parsed as an int and
            // cast to VisibleScreen. An empty array gives an empty list.
            IManagedInstance settings = Run("GetAvailableMonitors", () => Connection.NewReference(SETTINGS_SQL).Get());
            List<VisibleScreen> screens = new List<VisibleScreen>();
            foreach (IWsmanItem screen in settings.GetProperty("AvailableScreens"))
                screens.Add((VisibleScreen)int.Parse(screen.ToString()));
            return screens;
        }

        public bool GetInterfaceState()
        {
            ushort state = ushort.Parse(Run("GetInterfaceState", () => Connection.NewReference(SAP_SQL).Get()).GetProperty("EnabledState").ToString());
            // ENABLED_BUT_OFFLINE also counts as on, so the interface reads as enabled whether or
            // not a session is up.
            return state == ENABLED || state == ENABLED_BUT_OFFLINE;
        }

        public void SetInterfaceState(bool enabled)
        {
            Run("SetInterfaceState", () =>
            {
                IManagedReference sap = Connection.NewReference(SAP_SQL);
                // RequestStateChange is invoked on the access point with RequestedState set to
                // ENABLED or DISABLED.
                IManagedInstance input = sap.CreateMethodInput("RequestStateChange");
                input.SetProperty("RequestedState", (enabled ? ENABLED : DISABLED).ToString());
                // A non-zero ReturnValue becomes a KVM exception here, which Run then rethrows
                // unchanged.
                CheckReturn(sap.InvokeMethod(input), "SetInterfaceState");
                // The input is returned only to give Run's generic result a value; the caller
                // discards it.
                return input;
            });
        }

        /// <summary>
        /// A session is open while the access point is enabled and online.
        /// </summary>
        public KVMSessionState GetSessionState()
        {
            ushort state = ushort.Parse(Run("GetSessionState", () => Connection.NewReference(SAP_SQL).Get()).GetProperty("EnabledState").ToString());
            // Only ENABLED means Open. With EnabledState 6 (ENABLED_BUT_OFFLINE) this returns
            // Close while GetInterfaceState returns true.
            return state == ENABLED ? KVMSessionState.Open : KVMSessionState.Close;
        }

        /// <summary>
        /// Gets the whole setting data, changes one property and puts the instance back, so every
        /// other property is sent back as it was read.
        /// </summary>
        private void SetSettings(string source, string property, string value)
        {
            Run(source, () =>
            {
                IManagedReference reference = Connection.NewReference(SETTINGS_SQL);
                IManagedInstance settings = reference.Get();
                settings.SetProperty(property, value);
                reference.Put(settings);
                return settings;
            });
        }

        private void CheckReturn(IManagedInstance output, string source)
        {
            // A ReturnValue of 0 is success; any other value is kept as the exception's code, for
            // example "SetInterfaceState returned 1".
            uint returnValue = uint.Parse(output.GetProperty("ReturnValue").ToString());
            if (returnValue != 0)
                throw new KVMManageabilityException(source + " returned " + returnValue, source, machineAddress, KVMFailures.KVMError, string.Empty, returnValue);
        }

        /// <summary>
        /// Rethrows KVM exceptions untouched so the code set by CheckReturn is not wrapped again.
        /// Any other exception is wrapped with its message prefixed by the operation name.
        /// </summary>
        private T Run<T>(string source, Func<T> action)
        {
            try
            {
                return action();
            }
            catch (KVMManageabilityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new KVMManageabilityException(source + " failed: " + e.Message, source, machineAddress, KVMFailures.KVMError, string.Empty, e);
            }
        }
    }
}
