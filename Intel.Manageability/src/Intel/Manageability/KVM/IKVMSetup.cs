using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Intel.Manageability.KVM
{
    public interface IKVMSetup : IKVMAdmin
    {
        /// <summary>
        /// Set the state of the KVM redirection and the default ports.
        /// </summary>
        /// <param name="state">KVMPortsState.</param>
        /// <remarks>
        /// Default value: EnableAllPorts
        /// </remarks>
        void SetPortsState(KVMPortsState state);

        /// <summary>
        /// Sets the Password of the connections to AMT KVM.
        /// </summary>
        /// <param name="password">The password for the KVM session.</param>
        /// <remarks>
        /// The Password should be between 8 to 32 characters 
        /// </remarks>
        /// <para>Remote frame buffer password should not be set to the name of a built in account because it exposes
        /// a security vulnerability in which a hacker with physical access to the machine can reroute traffic to the
        /// RFB interface, and fraudulently login into the machine via a KVM session, using the known name and password
        /// of the built in accounts. This issue can be mitigated by not setting the RFB password to the names of the
        /// built in AMT accounts.</para>
        void SetRFBPassword(string password);

        /// <summary>
        /// Sets in seconds the expiration timer for the undefined KVM session.
        /// </summary>
        /// <param name="timeout">The requested timeout value between 60 and 600 seconds.</param>
        /// <remarks>
        /// Default value: 60 seconds
        /// </remarks>
        void SetOptInTimeout(ushort timeout);
        
        /// <summary>
        /// Sets in seconds the Sessions time out.
        /// </summary>
        /// <param name="timeout">The requested timeout value, 0 for no timeout.</param>
        /// <remarks>
        /// Default value: No timeout
        /// </remarks>
        void SetSessionTimeout(ushort timeout);

        /// <summary>
        /// Sets the Screen that will present the KVM session by default.
        /// </summary>
        /// <param name="screen">Visible screen.</param>
        /// <remarks>
        /// Default value: Monitor 0
        /// </remarks>
        void SetDefaultMonitor(VisibleScreen screen);

        /// <summary>
        /// Set the KVM Opt in policy.
        /// </summary>
        /// <param name="enable">
        /// True - Opt in policy is needed: User notification
        /// False - No opt in.
        /// </param>        
        /// <remarks>
        /// Default value: Need opt In
        /// </remarks>
        void SetOptInPolicy(bool enable);

        KVMCapabilities GetCapabilities();
        List<VisibleScreen> GetAvailableMonitors();
    }
}
