using System;

namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Provides methods for working with a SOL session.
    /// </summary>
    public interface IRedirectionSOL : IRedirectionAdmin, IDisposable
    {
        void StartSOL(SOLTimeouts timeouts);
        void StartSOL();

        /// <summary>
        /// Stops the SOL session.
        /// </summary>
        void StopSOL();

        /// <summary>
        /// Writes text over the SOL session.
        /// </summary>
        void Write(string text);

        /// <summary>
        /// Writes bytes over the SOL session.
        /// </summary>
        void WriteBytes(byte[] text);

        /// <summary>
        /// Gets the current SOL session state.
        /// </summary>
        SOLState CurrentSessionState { get; }

        /// <summary>
        /// Gets the SOL session timeouts.
        /// </summary>
        SOLTimeouts Timeouts { get; }

        event EventHandler<SOLEventArgs> OnStatusChange;
    }
}
