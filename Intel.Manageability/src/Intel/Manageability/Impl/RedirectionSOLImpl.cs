/*
 * Wraps one shared redirection session for serial over LAN. The constructor joins the session by
 * raising its member count and subscribing to its SOL status event. Each operation checks disposal
 * and forwards to the session's redirectionImpl, and Dispose leaves the session again. Status
 * changes reach OnStatusChange on a thread pool work item, not synchronously on the thread that
 * raised them.
 */
using System;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.Impl
{
    /// <summary>
    /// Serial over LAN on the redirection session; the counterpart of RedirectionIDERImpl.
    /// </summary>
    internal class RedirectionSOLImpl : IRedirectionSOL, IRedirectionAdmin, IDisposable
    {
        private readonly Redirection _redirection;
        private bool _disposed;

        internal RedirectionSOLImpl(Redirection redirection)
        {
            _redirection = redirection;
            // Counts this member so the shared session stays alive while the IDER side still holds
            // it; Dispose takes the count back once.
            _redirection.MembersCounter++;
            _redirection.redirectionImpl.StatusSOLChangedEvent += new RedirectionImpl.StatusSOLChanged_D(redirectionImpl_StatusSOLChangedEvent);
        }

        public event EventHandler<SOLEventArgs> OnStatusChange;

        private void redirectionImpl_StatusSOLChangedEvent(SOLState state, object data)
        {
            // Drops changes that arrive after Dispose; a change that was already queued is still
            // raised, since RaiseEvent does not check the flag.
            if (_disposed)
                return;
            System.Threading.ThreadPool.QueueUserWorkItem(RaiseEvent, new SOLEventArgs(state, data));
        }

        private void RaiseEvent(object eventArgs)
        {
            // Reads the handler once, so an unsubscribe between the null check and the call cannot
            // leave a null delegate to invoke.
            EventHandler<SOLEventArgs> handler = OnStatusChange;
            if (handler != null)
                handler(this, (SOLEventArgs)eventArgs);
        }

        public void StartSOL(SOLTimeouts timeouts)
        {
            CheckDisposed();
            // The session's init runs on every start, before the SOL session is opened.
            _redirection.redirectionImpl.init();
            _redirection.redirectionImpl.StartSOLSession(timeouts);
        }

        public void StartSOL()
        {
            // Uses a newly constructed SOLTimeouts as it stands.
            StartSOL(new SOLTimeouts());
        }

        public void StopSOL()
        {
            CheckDisposed();
            _redirection.redirectionImpl.StopSOL();
        }

        public void Write(string text)
        {
            CheckDisposed();
            _redirection.redirectionImpl.Write(text);
        }

        public void WriteBytes(byte[] text)
        {
            CheckDisposed();
            _redirection.redirectionImpl.WriteBytes(text);
        }

        public SOLState CurrentSessionState
        {
            get
            {
                CheckDisposed();
                return _redirection.redirectionImpl.CurrentSOLSessionState;
            }
        }

        public SOLTimeouts Timeouts
        {
            get
            {
                CheckDisposed();
                return _redirection.redirectionImpl.SOLTimeout;
            }
        }

        public bool GetInterfaceState()
        {
            CheckDisposed();
            return _redirection.redirectionImpl.GetInterfaceState(RedirectionImpl.RedirectionType.SOL);
        }

        public void SetInterfaceState(bool enabled)
        {
            CheckDisposed();
            _redirection.redirectionImpl.SetInterfaceState(enabled, RedirectionImpl.RedirectionType.SOL);
        }

        private void CheckDisposed()
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionSOL");
        }

        /// <summary>
        /// Only the last of SOL and IDER to be disposed disposes the shared session.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            // Unsubscribes before stopping, so a status change caused by the StopSOL below is not
            // forwarded. Removal with a new delegate works because delegates compare equal by
            // target and method.
            _redirection.redirectionImpl.StatusSOLChangedEvent -= new RedirectionImpl.StatusSOLChanged_D(redirectionImpl_StatusSOLChangedEvent);
            _redirection.redirectionImpl.StopSOL();
            _disposed = true;
            // Example: creating SOL and IDER gives a count of 2. Disposing SOL leaves 1 and keeps
            // the session open; disposing IDER then reaches 0, which disposes and clears
            // redirectionImpl.
            if ((--_redirection.MembersCounter) == 0 && _redirection.redirectionImpl != null)
            {
                _redirection.redirectionImpl.Dispose();
                _redirection.redirectionImpl = null;
            }
        }
    }
}
