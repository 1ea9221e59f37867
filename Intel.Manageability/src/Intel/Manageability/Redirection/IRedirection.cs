using System.Runtime.InteropServices;

namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Provides access to the SOL and IDER redirection sessions.
    /// </summary>
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    [Guid("EEA334B6-58CA-4e26-BC85-6B89679655E1")]
    [ComVisible( true )]
    public interface IRedirection
    {
        /// <summary>
        /// Gets the SOL redirection object.
        /// </summary>
        IRedirectionSOL SOL { get; }

        /// <summary>
        /// Gets the IDER redirection object.
        /// </summary>
        IRedirectionIDER IDER { get; }
    }
}
