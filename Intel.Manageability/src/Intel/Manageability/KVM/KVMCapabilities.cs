using System;
using System.Runtime.InteropServices;

namespace Intel.Manageability.KVM
{
    /// <summary>
    /// KVM capabilities
    /// </summary>
    [ComVisible(true)]
    [Guid("948E40B0-5CF0-4f87-9EEE-E40D5104F080")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KVMCapabilities
    {
        #region public member properties

        /// <summary>
        /// This flag indicates if the default KVM port is enable
        /// </summary>
        public bool IsDefaultPortEnable { get; set; }

        /// <summary>
        /// This flag indicates if the redirection port is enable
        /// </summary>
        public bool IsRedirectionPortEnable { get; set; }

        /// <summary>
        /// This flag indicates if is necessary a opt-in
        /// </summary>
        public bool OptInPolicyEnable { get; set; }

        /// <summary>
        /// This flag indicates if the visible screen capability is enable
        /// </summary>
        public VisibleScreen VisibleScreen { get; set; }

        /// <summary>
        /// The TCP session timeout
        /// </summary>
        public uint TcpSessionTimeout { get; set; }

        /// <summary>
        /// The opt in policy timeout
        /// </summary>
        public uint OptInPolicyTimeout { get; set; }
        #endregion
    }
}
