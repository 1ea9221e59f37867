/*
 * Wraps a connection manager (`AMTInstanceManager`) in a COM-visible object. One of the `Create`
 * methods must run first, because the pass-through members read `instance`, which stays null until
 * then. `Power`, `KVMSetup`, `AlarmClock` and the redirection wrapper are built lazily on first
 * read, are handed this object, and are cached in fields. The SOL and IDER status changes of the
 * redirection wrapper are re-raised as this object's COM events. Replacing the connection or
 * disposing the object releases the manager and the cached power and redirection wrappers, and
 * replacing also clears every cached wrapper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Intel.Manageability.AccessMonitor;
using Intel.Manageability.AlarmClock;
using Intel.Manageability.BootControl;
using Intel.Manageability.Events;
using Intel.Manageability.HardwareAssets;
using Intel.Manageability.Impl;
using Intel.Manageability.KVM;
using Intel.Manageability.Power;
using Intel.Manageability.RemoteAccess;
using Intel.Manageability.Storage;
using Intel.Manageability.Storage.Admin;
using Intel.Manageability.StorageFileSystem;
using Intel.Manageability.SystemDefense;
using Intel.Manageability.TimeSynchronization;
using Intel.Manageability.PowerPackages;
using Intel.Manageability.Redirection;
using Intel.Manageability.UserConsent;
using Intel.Manageability.AgentPresence;
using Intel.Manageability.Net;
using Intel.Management.Wsman;
using Intel.Manageability.WSManagement;
using Intel.Manageability.CertificateManagement;

namespace Intel.Manageability.COM
{
    /// <summary>
    /// `AutoDual` exposes the public members to COM clients as a dual interface, and
    /// `ComSourceInterfaces` publishes `RedirectionEvents` as the outgoing interface through which
    /// COM clients receive the events declared below.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true), Guid("A4DB4A58-E1D4-4760-882C-A65792F69211")]
    [ComSourceInterfaces(typeof(RedirectionEvents))]
    public class AMTInstance : IAMTInstance, IDisposable
    {
        #region Events

        /// <summary>
        /// COM events need a named delegate type, so these delegates repeat the
        /// `EventHandler&lt;T&gt;` signature of the redirection wrapper's events that they forward.
        /// </summary>
        public delegate void SOLEventHandler(object sender, SOLEventArgs e);
        public event SOLEventHandler OnSOLStatusChange;
        public delegate void IDEREventHandler(object sender, IDEREventArgs e);
        public event IDEREventHandler OnIDERStatusChange;

        #endregion

        /// <summary>
        /// Set once the first `Dispose` call completes, so that later calls return at once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Null until a `Create` method runs, and replaced on every later `Create` call.
        /// </summary>
        internal AMTInstanceManager instance;

        /// <summary>
        /// Lazily built wrappers, null until their property is first read and reset to null when a
        /// `Create` call replaces the connection.
        /// </summary>
        private Power _power;
        private KVMSetup _kvm;
        private AlarmClock _alarmClock;
        private RedirectionA _redirection;


        #region Constructors
        public AMTInstance()
        {
        }
        #endregion

        #region IAMTInstance Members
        /// <summary>
        /// Managed system instance
        /// </summary>
        public ManagedSystem ManagedSystem
        {
            // Throws `NullReferenceException` if no `Create` method has run, as do the other
            // members that read `instance`.
            get { return instance.ManagedSystem; }
        }

        public Intel.Manageability.WSManagement.IWSManClient WsManClient
        {
            get { return instance.WsManClient; }
        }

        public Intel.Management.Wsman.IWsmanConnection WsManConnection
        {
            get { return instance.WsManConnection; }
        }

        public Feature[] Features
        {
            get { return instance.Features; }
        }

        public int MajorVersion
        {
            get { return instance.MajorVersion; }
        }

        public int MinorVersion
        {
            get { return instance.MinorVersion; }
        }

        public Object Tag
        {
            // The value is stored on the manager, not here, so after a `Create` call this returns
            // whatever the new manager holds.
            get { return instance.Tag; }
            set { instance.Tag = value; }
        }

        public Intel.Manageability.Power.IPower Power
        {
            get 
            {
                // Built on first read and reused afterwards, until a `Create` call clears the
                // cache.
                if (_power == null)
                {
                    _power = new Power(this);
                }
                return _power; 
            }
        }

        public HLAPI.GeneralInfo.IGeneralInfo GeneralInfo
        {
            // This property and the others that throw `NotSupportedException` fail on every read
            // instead of returning null, so a COM caller gets an error rather than an empty
            // object.
            get { throw new NotSupportedException("GeneralInfo is not supported in COM interface."); }
        }

        public Intel.Manageability.HardwareAssets.IHardwareAsset HardwareAsset
        {
            get { throw new NotSupportedException("HardwareAsset is not supported in COM interface."); }
        }

        public Intel.Manageability.Storage.Admin.IStorageAdmin StorageAdmin
        {
            get { throw new NotSupportedException("StorageAdmin is not supported in COM interface."); }
        }

        public Intel.Manageability.StorageFileSystem.IStorageFileSystem StorageFileSystem
        {
            get { throw new NotSupportedException("StorageFileSystem is not supported in COM interface."); }
        }

        public Intel.Manageability.AccessMonitor.IAccessMonitor AccessMonitor
        {
            get { throw new NotSupportedException("AccessMonitor is not supported in COM interface."); }
        }

        public Intel.Manageability.RemoteAccess.IRemoteAccess RemoteAccess
        {
            get { throw new NotSupportedException("RemoteAccess is not supported in COM interface."); }
        }

        public Intel.Manageability.Storage.IStorage Storage
        {
            get { throw new NotSupportedException("Storage is not supported in COM interface."); }
        }

        public Intel.Manageability.Redirection.IRedirectionSOL RedirectionSOL
        {
            get 
            {
                // The SOL and IDER properties share one `RedirectionA`. Whichever is read first
                // creates it and subscribes both handlers, so both events are forwarded no matter
                // which property a client touches first. The handlers are added only in this
                // creating branch, so they are never attached twice to the same wrapper.
                if (_redirection == null)
                {
                    _redirection = new RedirectionA(this);
                    _redirection.SOL.OnStatusChange += new EventHandler<SOLEventArgs>(SOL_OnStatusChange);
                    _redirection.IDER.OnStatusChange += new EventHandler<IDEREventArgs>(IDER_OnStatusChange);
                }
                return _redirection.SOL; 
            }
        }

        void SOL_OnStatusChange(object sender, SOLEventArgs e)
        {
            // Raising an event with no subscribers would call a null delegate, hence the check.
            // The sender is passed through unchanged, so subscribers see the SOL object rather
            // than this instance.
            if (OnSOLStatusChange != null)
            {
                OnSOLStatusChange(sender, e);
            }
        }

        public Intel.Manageability.Redirection.IRedirectionIDER RedirectionIDER
        {
            get 
            {
                // Mirrors the creation branch in `RedirectionSOL`, so reading either property
                // first leaves the same single wrapper with both handlers attached.
                if (_redirection == null)
                {
                    _redirection = new RedirectionA(this);
                    _redirection.SOL.OnStatusChange += new EventHandler<SOLEventArgs>(SOL_OnStatusChange);
                    _redirection.IDER.OnStatusChange += new EventHandler<IDEREventArgs>(IDER_OnStatusChange);
                }
                return _redirection.IDER; 
            }
        }

        /// <summary>
        /// Forwards the IDER status change with its original sender, skipping the call when no COM
        /// client has subscribed.
        /// </summary>
        void IDER_OnStatusChange(object sender, IDEREventArgs e)
        {
            if (OnIDERStatusChange != null)
            {
                OnIDERStatusChange(sender, e);
            }
        }
        public Intel.Manageability.BootControl.IBootControl BootControl
        {
            get { throw new NotSupportedException("BootControl is not supported in COM interface."); }
        }

        public Intel.Manageability.KVM.IKVMSetup KVMSetup
        {
            get 
            { 
                // Cached like `Power`, and cleared by `ReplaceInstance`.
                if (_kvm == null)
                {
                    _kvm = new KVMSetup(this);
                }
                return _kvm;
            }
        }

        public Intel.Manageability.AlarmClock.IAlarmClock AlarmClock
        {
            get 
            { 
                if (_alarmClock == null)
                {
                    _alarmClock = new AlarmClock(this);
                }
                return _alarmClock;
            }
        }

        public Intel.Manageability.SystemDefense.ISystemDefense SystemDefense
        {
            get { throw new NotSupportedException("SystemDefense is not supported in COM interface."); }
        }

        public Intel.Manageability.TimeSynchronization.ITimeSynchronization TimeSynchronization
        {
            get { throw new NotSupportedException("TimeSynchronization is not supported in COM interface."); }
        }

        public Intel.Manageability.Events.IEvents Events
        {
            get { throw new NotSupportedException("Events is not supported in COM interface."); }
        }

        public Intel.Manageability.UserConsent.IUserConsent UserConsent
        {
            get { throw new NotSupportedException("UserConsent is not supported in COM interface."); }
        }

        public bool SupportsFeatures(Feature featureSet)
        {
            // Delegates to the current manager, so the answer reflects the connection made by the
            // most recent `Create` call.
            return instance.SupportsFeatures(featureSet);
        }

        public List<AMTFeatures> SupportedFeatures
        {
            get { throw new NotSupportedException("SupportedFeatures is not supported in COM interface."); }
        }

        public Intel.Manageability.AgentPresence.IAgentPresence AgentPresence
        {
            get { throw new NotSupportedException("AgentPresence is not supported in COM interface."); }
        }

        public HLAPI.Interface.IConfig Config
        {
            get { throw new NotSupportedException("Config is not supported in COM interface."); }
        }

        public Intel.Manageability.PowerPackages.IPowerPackages PowerPackages
        {
            get { throw new NotSupportedException("PowerPackages is not supported in COM interface."); }
        }

        public Intel.Manageability.CertificateManagement.ICertificateManagement CertificateManagement
        {
            get { throw new NotSupportedException("CertificateManagement is not supported in COM interface."); }
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // Guards against releasing the connection twice when `Dispose` is called again.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The manager and the wrappers are released only when `disposing` is true, the
                // path taken by `Dispose()`.
                ReleaseConnection();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);

            // Nothing is left for a finalizer to do once the connection has been released here.
            GC.SuppressFinalize(this);
        }


        public void Create(Intel.Manageability.COM.ConnectionInfo info)
        {
            // Calling a Create method again disposes the previous connection once the new one is made;
            // the cast throws if the factory returns another IAMTInstance type.
            ReplaceInstance((AMTInstanceManager)AMTInstanceFactory.Create(info));
        }

        public void CreateWithTransport(Intel.Manageability.COM.ConnectionInfo info, String transport)
        {
            // If the factory throws, `ReplaceInstance` is never reached, so the previous
            // connection and cached wrappers stay in use.
            ReplaceInstance((AMTInstanceManager)AMTInstanceFactory.Create(info, transport));
        }

        public void CreateCertAndTransport(Intel.Manageability.COM.ConnectionInfo info, String certPassword, String transport)
        {
            // The factory receives the arguments in the order info, transport, certificate
            // password, which differs from this method's parameter order.
            ReplaceInstance((AMTInstanceManager)AMTInstanceFactory.Create(info, transport, certPassword));
        }

        // The feature wrappers were built on the old connection: they are released with it and
        // built again on the new one when next used.
        private void ReplaceInstance(AMTInstanceManager created)
        {
            // Must run before `instance` is reassigned, because `ReleaseConnection` disposes
            // whatever `instance` currently points to; reassigning first would dispose the new
            // manager.
            ReleaseConnection();
            _power = null;
            _kvm = null;
            _alarmClock = null;
            _redirection = null;
            // The wrappers were cleared above, so the next property read builds a fresh wrapper
            // around this object with the new manager in place.
            instance = created;
        }

        private void ReleaseConnection()
        {
            // Each dispose is skipped for an object that was never created, so this is safe to
            // call before any `Create` or before any wrapper was read.
            if (instance != null)
                instance.Dispose();
            if (_power != null)
                _power.Dispose();
            if (_redirection != null)
                _redirection.Dispose();
        }
    }
}
