namespace Intel.Manageability.COM
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.KVM;

    /// <summary>
    /// Represents a KVM setup configuration.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("4A5A815C-1327-403a-BA82-AC0DCD033CBC")]
    [ComVisible(true)]
    public class KVMSetup : IKVMSetup, IKVMAdmin
    {
        Impl.KVMSetupManager _impl;

        /// <summary>
        /// A null context leaves _impl unset, so every later call on this object throws a
        /// NullReferenceException.
        /// </summary>
        public KVMSetup(AMTInstance context)
        {
            if (context != null)
            {
                this._impl = new Impl.KVMSetupManager(context.instance);
            }
        }

        /// <summary>
        /// Sets the state of the KVM redirection ports.
        /// </summary>
        public void SetPortsState(KVMPortsState state)
        {
            // Every other member passes straight through to KVMSetupManager, so its exceptions
            // reach COM callers unchanged.
            this._impl.SetPortsState(state);
        }

        /// <summary>
        /// Sets the KVM remote frame buffer password.
        /// </summary>
        public void SetRFBPassword(string password)
        {
            _impl.SetRFBPassword(password);
        }

        /// <summary>
        /// Sets the KVM opt-in timeout.
        /// </summary>
        public void SetOptInTimeout(UInt16 timeout)
        {
            _impl.SetOptInTimeout(timeout);
        }

        /// <summary>
        /// Sets the KVM session time.
        /// </summary>
        public void SetSessionTimeout(UInt16 timeout)
        {
            _impl.SetSessionTimeout(timeout);
        }

        /// <summary>
        /// Sets the default monitor.
        /// </summary>
        public void SetDefaultMonitor(VisibleScreen screen)
        {
            // Only this method rewraps errors: any exception becomes a ManageabilityException with
            // the original message. The caught exception itself is passed on as the inner exception.
            try
            {
                _impl.SetDefaultMonitor(screen);
            }
            catch (Exception e)
            {
                throw new ManageabilityException(e.Message, e);
            }
        }

        /// <summary>
        /// Sets the KVM opt-in policy status.
        /// </summary>
        public void SetOptInPolicy(bool enable)
        {
            _impl.SetOptInPolicy(enable);
        }

        /// <summary>
        /// Gets the KVM capabilities.
        /// </summary>
        public KVMCapabilities GetCapabilities()
        {
            return _impl.GetCapabilities();
        }

        /// <summary>
        /// Gets the list of monitor(s) that could be used to redirect KVM
        /// </summary>
        public List<VisibleScreen> GetAvailableMonitors()
        {
            return _impl.GetAvailableMonitors();
        }

        /// <summary>
        /// Gets the KVM interface state.
        /// </summary>
        public bool GetInterfaceState()
        {
            return _impl.GetInterfaceState();
        }

        /// <summary>
        /// Sets(Enables/Disables) the KVM interface.
        /// </summary>
        public void SetInterfaceState(bool enabled)
        {
            _impl.SetInterfaceState(enabled);
        }

        /// <summary>
        /// Gets the current state of the KVM sessiom.
        /// </summary>
        public KVMSessionState GetCurrentSessionState()
        {
           return _impl.GetCurrentSessionState();
        }
    }
}
