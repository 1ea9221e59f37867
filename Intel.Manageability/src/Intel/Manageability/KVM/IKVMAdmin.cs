using System.Runtime.InteropServices;

namespace Intel.Manageability.KVM
{
    [Guid("C6207BB1-441B-4bfc-BF0E-264D6204FD7E")]
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    [ComVisible( true )]
    public interface IKVMAdmin
    {
        /// <summary>
        /// Returns the current KVM interface state
        /// </summary>
        /// <returns>True for enabled, false for disabled.</returns>
        bool GetInterfaceState();

        /// <summary>
        /// Set the state of the AMT KVM interface.
        /// </summary>
        /// <param name="enabled">
        /// True - Enable
        /// False - Disable        
        /// </param>        
        /// <remarks>
        /// Default value: Disabled
        /// </remarks>
        void SetInterfaceState(bool enabled);

        /// <summary>
        /// Returns the current KVM session state.
        /// </summary>
        /// <returns>The current KVM session state.</returns>       
        KVMSessionState GetCurrentSessionState();        
    }
}
