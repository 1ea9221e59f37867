/*
 * Lists the KVM setup operations that one firmware interface implements, from port and password
 * settings to session state, so callers work through this contract and not through a concrete
 * interface.
 */
using System.Collections.Generic;

namespace Intel.Manageability.KVM
{
    /// <summary>
    /// KVM settings over one firmware interface.
    /// </summary>
    internal interface IKVMSetupInternal
    {
        void SetKVMPorts(KVMPortsState state);

        void ChangeRFBPassword(string password);

        void ChangeOptInTimeout(ushort timeout);

        void ChangeSessionTimeout(ushort timeout);

        void ChangeDefaultMonitor(VisibleScreen screen);

        void ChangeOptInPolicy(bool enable);

        /// <summary>
        /// Returns the capabilities through an out parameter.
        /// </summary>
        void GetCapabilities(out KVMCapabilities capabilities);

        List<VisibleScreen> GetAvailableMonitors();

        bool GetInterfaceState();

        void SetInterfaceState(bool enabled);

        KVMSessionState GetSessionState();
    }
}
