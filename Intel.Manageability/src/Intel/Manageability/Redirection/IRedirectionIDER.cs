using System;

namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Provides methods for working with an IDER session.
    /// </summary>
    public interface IRedirectionIDER : IRedirectionAdmin, IDisposable
    {
        void StartIDER(string cd, string floppy, IDERTimeouts timeouts);
        void StartIDER(string cd, string floppy, IDERTimeouts timeouts, RedirectState redirectionState);
        void StartIDER(string cd, string floppy);
        void StartIDER(string cd, string floppy, RedirectState redirectionState);
        void StartIDERCD(string cd, IDERTimeouts timeouts);
        void StartIDERCD(string cd, IDERTimeouts timeouts, RedirectState redirectionState);
        void StartIDERCD(string cd);
        void StartIDERCD(string cd, RedirectState redirectionState);
        void StartIDERFloppy(string floppy, IDERTimeouts timeouts);
        void StartIDERFloppy(string floppy, IDERTimeouts timeouts, RedirectState redirectionState);
        void StartIDERFloppy(string floppy);
        void StartIDERFloppy(string floppy, RedirectState redirectionState);

        /// <summary>
        /// Stops the IDER session.
        /// </summary>
        void StopIDER();

        /// <summary>
        /// Gets the redirected CD.
        /// </summary>
        string CD { get; }

        /// <summary>
        /// Gets the redirected Floppy.
        /// </summary>
        string Floppy { get; }

        /// <summary>
        /// Gets the current IDER session state.
        /// </summary>
        IDERState CurrentSessionState { get; }

        event EventHandler<IDEREventArgs> OnStatusChange;
        event EventHandler OnUserConsentRequired;

        /// <summary>
        /// Gets the IDER session statistics.
        /// </summary>
        IDERStatistics GetStatistics();

        /// <summary>
        /// Gets the IDER session timeouts.
        /// </summary>
        IDERTimeouts Timeouts { get; }
    }
}
