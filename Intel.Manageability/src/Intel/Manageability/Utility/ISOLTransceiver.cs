using Intel.Manageability.Redirection;

namespace Intel.Manageability.Utility
{
    /// <summary>
    /// Provides access to the amt utilities functionality.
    /// </summary>
    public interface IAMTUtilties
    {
        /// <summary>
        /// Creates an SOL transceiver, using the values in the provided SOL object, and the provided
        /// SOL timeouts.
        /// </summary>
        /// <param name="solObject">The SOL object.</param>
        /// <param name="solTimeouts">The SOL timeouts used to communicate with the AMT device.</param>
        /// <returns>A new instance of the SOL transceiver object.</returns>
        ISOLTransceiver CreateSOLTransceiver(IRedirectionSOL solObject, SOLTimeouts solTimeouts);        
    }

    /// <summary>
    /// Represents an SOL transceiver, which provides access to all functionality for an SOL session.
    /// </summary>
    public interface ISOLTransceiver         
    {
        /// <summary>
        /// Gets the tcp port associated with this SOL session.
        /// </summary>
        int TcpPort { get; }           
    }
}
