using System;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.Impl
{
    /// <summary>
    /// Redirection of an AMT instance: serial over LAN and IDE redirection share one redirection
    /// library session, which the last of them to be disposed closes.
    /// </summary>
    internal class Redirection : IRedirection, IDisposable
    {
        internal RedirectionImpl redirectionImpl;

        /// <summary>
        /// How many SOL and IDER objects use redirectionImpl.
        /// </summary>
        internal int MembersCounter;

        private RedirectionSOLImpl sol;
        private RedirectionIDERImpl ider;

        public Redirection(AMTInstanceManager amtInstance)
        {
            redirectionImpl = new RedirectionImpl(amtInstance);
        }

        public IRedirectionSOL SOL
        {
            get { return sol ?? (sol = new RedirectionSOLImpl(this)); }
        }

        public IRedirectionIDER IDER
        {
            get { return ider ?? (ider = new RedirectionIDERImpl(this)); }
        }

        public void Dispose()
        {
            if (sol != null)
                sol.Dispose();
            if (ider != null)
                ider.Dispose();
        }
    }
}
