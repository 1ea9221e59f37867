/*
 * Connects to one managed device over WS-Management and hands out the feature managers that work
 * against it. Both constructors reduce their input to a ConnectionInfoEX plus a ConnectionInfo and
 * then call InitAMTInstanceMNG. That method installs the certificate callback, builds the endpoint
 * URL, can swap the password for an HMAC-derived hash, creates the client and, unless isHBP is
 * set, reads the firmware version and, below version 3.2, checks whether idle wake is configured.
 * Each feature property builds its manager lazily with this instance as owner. Most of them first
 * wake the machine once the idle timeout has passed, and reinstall the certificate callback before
 * returning. Dispose releases a fixed subset of the created managers.
 */
using System.Collections.Generic;
using System.Text;
using Intel.Manageability.AlarmClock;
using Intel.Manageability.Power;
using Intel.Manageability.Redirection;
using Intel.Manageability.Utils;
using Intel.Manageability.WSManagement;
using Intel.Manageability.HardwareAssets;
using Intel.Manageability.Storage;
using Intel.Manageability.StorageFileSystem;
using Intel.Manageability.Storage.Admin;
using Intel.Manageability.TimeSynchronization;
using Intel.Manageability.UserConsent;
using Intel.Manageability.AccessMonitor;
using Intel.Manageability.RemoteAccess;
using System;
using System.Security.Cryptography.X509Certificates;
using Intel.Manageability.SystemDefense;
using Intel.Manageability.BootControl;
using Exceptions = Intel.Manageability.Exceptions;
using Intel.Manageability.KVM;
using HLAPI.Implementation.InternalSPI;
using HLAPI.GeneralInfo;
using Intel.Manageability.Events;
using Intel.Manageability.PowerPackages;
using Intel.Manageability;
using HLAPI.Config;
using Intel.Manageability.Exceptions;
using GeneralInfoInterface;
using HLAPI.General;
using Intel.Manageability.AgentPresence;
using System.Management;
using System.Security.Cryptography;
using System.Net;
using System.Net.Security;
using Intel.Manageability.Impl;
using Intel.Management.Wsman;

namespace Intel.Manageability.Impl
{
    /// <summary>
    /// AMT control interface manager.
    /// </summary>
    internal class AMTInstanceManager : IAMTInstance, IDisposable
    {
        #region private members
        /// <summary>
        /// Format string whose {0} receives a feature name; the KVMSetup and UserConsent properties
        /// use it when the device's feature list lacks that feature.
        /// </summary>
        private const string NOT_SUPPORTED_EXCEPTION = "{0} is not supported by the Intel AMT device.";
        /// <summary>
        /// Flag mask read only by SupportsFeatures. It does not depend on the device, the Features
        /// property or the SupportedFeatures list.
        /// </summary>
        private const Feature _supported = Feature.Power | Feature.HardwareAsset | Feature.Storage;
        /// <summary>
        /// Assigned only by the ManagedSystem constructor, so Session and ManagedSystem return null
        /// for instances built from a ConnectionInfoEX.
        /// </summary>
        private ManagedSystem _ManagedSystem;
        /// <summary>
        /// Each manager field below stays null until its property creates it on first access;
        /// Dispose checks for null before disposing.
        /// </summary>
        private PowerManager powerManager;
        private HardwareAssetManager hwManager;
        private StorageAdminManager storageAdminManager;
        private StorageManager storageManager;
        private StorageFileSystemManager storageFileSystemManager;
        private ConfigManager configManager;
        private Redirection _redirection;
        private BootControlManager bootControlManager;
        private HLAPI.Implementation.InternalSPI.AlarmClockManager alarmClockManager;
        private SystemDefenseManager _systemDefense;
        private EventsManager eventManager;
        private HLAPI.Implementation.InternalSPI.AgentPresenceManager agentPresenceManager;
        /// <summary>
        /// Shares the generalInfoManager field with the public GeneralInfo property, so both return
        /// the same object. This path skips the wake step and the certificate callback, which is
        /// how SupportedFeatures reaches it.
        /// </summary>
        internal GeneralInfoManager GeneralInfoManager
        {
            get
            {
                if (generalInfoManager == null)
                {
                    generalInfoManager = new GeneralInfoManager(this);
                }
                return generalInfoManager;
            }
        }
        private GeneralInfoManager generalInfoManager;
        private PowerPackagesManager powerPackagesManager;
        /// <summary>
        /// Lazy creation with no feature check; the public KVMSetup property adds the feature gate
        /// and the wake step before returning this.
        /// </summary>
        internal KVMSetupManager KVMSetupManager
        {
            get
            {
                if (kvmSetupManager == null)
                {
                    kvmSetupManager = new KVMSetupManager(this);
                }
                return kvmSetupManager;
            }
        }
       
         
        private KVMSetupManager kvmSetupManager;
           /// <summary>
           /// Created on first use and disposed in Dispose; no public property on this class
           /// exposes it.
           /// </summary>
           internal CertificateManagementManager CertificateManagementManager
        {
            get
            {
                if (certificateManagementManager == null)
                {
                    certificateManagementManager = new CertificateManagementManager(this);
                }
                return certificateManagementManager;
            }
        }

        CertificateManagementManager certificateManagementManager;
        private TimeSynchronizationManager timeSynchronizationManager;
        /// <summary>
        /// Created only through UserConsent, after its feature check succeeds.
        /// </summary>
        private UserConsentManager userConnsentManager;
        private AccessMonitorManager accessMonitorManager;
        private RemoteAccessManager remoteAccessManager;
        /// <summary>
        /// Backing accessor used by the public RemoteAccess property after its wake step.
        /// </summary>
        internal RemoteAccessManager RemoteAccessManager
        {
            get
            {
                if (remoteAccessManager == null)
                {
                    remoteAccessManager = new RemoteAccessManager(this);
                }
                return remoteAccessManager;
            }
        }
        /// <summary>
        /// Backing accessor used by the public AccessMonitor property after its wake step.
        /// </summary>
        internal AccessMonitorManager AccessMonitorManager
        {
            get
            {
                if (accessMonitorManager == null)
                {
                    accessMonitorManager = new AccessMonitorManager(this);
                }
                return accessMonitorManager;
            }
        }

      

        /// <summary>
        /// Built from the ConnectionInfo at the end of InitAMTInstanceMNG. IsLocalHost reads its
        /// connection host.
        /// </summary>
        private IWSManClient _client;
        /// <summary>
        /// Holds address, credentials, authentication scheme and proxy options. GetDigestRealm
        /// probes its address, and GetVersionWSMan queries through it.
        /// </summary>
        private Intel.Management.Wsman.WsmanConnection _connection;
        /// <summary>
        /// The three version fields are filled only by SetVersionInfo. They stay 0 when isHBP is
        /// true, so a version compare then sees "0.0".
        /// </summary>
        private int _MajorVersion;
        private int _MinorVersion;
        private int _RevisionVersion;
        /// <summary>
        /// Caches the local-host test; null means not yet computed.
        /// </summary>
        private bool? isLocalHost;

        /// <summary>
        /// Set to true only by CheckWOLEnabled. While false, the feature properties skip
        /// WakeMachineIfNeeded.
        /// </summary>
        private bool WOLEnabled { get; set; }
        /// <summary>
        /// Start of the current idle window. It is reset when wake is detected and after every
        /// successful wake request.
        /// </summary>
        private DateTime lastWOLTimeStamp { get; set; }
        /// <summary>
        /// Compared directly with elapsed minutes in WakeMachineIfNeeded, so its unit is taken as
        /// minutes.
        /// </summary>
        private UInt32 IdleWakeTimeout { get; set; }

        /// <summary>
        /// For firmware from 2.5 up to 3.2, CheckWOLEnabled treats these five power package strings
        /// as wake-enabled packages. Each one is compared for exact equality with the string read
        /// from the device.
        /// </summary>
        private readonly string POWER_PAGKAGE_WOL1 = "ezLNTWu+Q4mmKk172NvQJg==";
        private readonly string POWER_PAGKAGE_WOL2 = "cyJzRiPcQy+pihPTeYLYVQ==";
        private readonly string POWER_PAGKAGE_WOL3 = "1gvj7QTFLEa3ctGAGO4vxA==";
        private readonly string POWER_PAGKAGE_WOL4 = "BV3Vtkykh02lqLR8FN7aXw==";
        private readonly string POWER_PAGKAGE_WOL5 = "MIAN7gnAeEOvKHhootu+Og==";
   

       

        /// <summary>
        /// generic tag.
        /// </summary>
        private Object _Tag;

        /// <summary>
        /// Supported features
        /// </summary>
        private List<AMTFeatures> _supportedFeatures;        

               


        #endregion

        #region constructors

        /// <summary>
        /// Constructor of AMTInstanceManager.
        /// </summary>
        /// <param name="info">Connection info of the managed host.</param>
        /// <param name="isHBP">Condition of hbp</param>
        public AMTInstanceManager(ConnectionInfoEX info, bool isHBP)
        {
			// Must be assigned before InitAMTInstanceMNG, because that method's certificate setup
			// and the SOAP version fallback both read this field.
			ConnectionInfoEX = info;
            // Both proxy objects are created unconditionally but reach the ConnectionInfo only
            // when the matching nullable input has a value.
            ConnectionInfo.SocksProxy redirectionProxy = new ConnectionInfo.SocksProxy();
            System.Net.WebProxy proxy = new System.Net.WebProxy();

            // The input proxies are nullable structs, so their fields are copied through .Value
            // into the library's own proxy types.
            if (info.RedirectionProxy != null)
            {
                redirectionProxy.Host = info.RedirectionProxy.Value.Host;
                redirectionProxy.Password = info.RedirectionProxy.Value.Password;
                redirectionProxy.Port = info.RedirectionProxy.Value.Port;
                redirectionProxy.UserName = info.RedirectionProxy.Value.UserName;
            }
            if (info.Proxy != null)
            {
                // The web proxy always gets an http URL of host and port, with the proxy user name
                // and password attached as network credentials.
                proxy.Address = new System.Uri("http://" + info.Proxy.Value.Host + ":" + info.Proxy.Value.Port);
                proxy.Credentials = new System.Net.NetworkCredential(info.Proxy.Value.UserName, info.Proxy.Value.Password);
            }
            // Any authentication method other than Digest is mapped to Kerberos for the underlying
            // client.
            ConnectionInfo ci = new ConnectionInfo(info.Host, info.UserName, info.Password, info.Secure, info.Certificate, info.Auth == ConnectionInfoEX.AuthMethod.Digest ? ConnectionInfo.AuthMethod.Digest : ConnectionInfo.AuthMethod.Kerberos, !info.Proxy.HasValue ? null : proxy, !info.RedirectionProxy.HasValue ? null : redirectionProxy);

            // With a TCP forwarder, the forwarder host and its MainPort are used, and
            // InitAMTInstanceMNG also builds the WS-Management URL from them. The redirect and RFB
            // ports are passed through for later redirection sessions.
            if (info.Forwarder != null)
            {
                ci.Forwarder = new ConnectionInfo.TcpForwarder();
                ci.Forwarder.Host = info.Forwarder.Value.Host;
                ci.Forwarder.Port = info.Forwarder.Value.MainPort;
                ci.Forwarder.RedirectPort = info.Forwarder.Value.RedirectPort;
                ci.Forwarder.RFBPort = info.Forwarder.Value.RFBPort;
            }
            // The ConnectionInfo built here goes to InitAMTInstanceMNG, which may overwrite its
            // Password with the computed digest hash.
            InitAMTInstanceMNG(info, isHBP, ci);
        }
        /// <summary>
        /// Constructor of AMTInstanceManager.
        /// </summary>
        /// <param name="ms">ManagedSystem instance associated to this instance of AMTInstanceManager.</param>
        /// <param name="certificatePassword">The certificate private key password</param>
        /// <param name="isHBP">Condition of hbp</param>
        public AMTInstanceManager(ManagedSystem ms, string certificatePassword, bool isHBP)
        {
            // Kept so Session and ManagedSystem can return the caller's object.
            _ManagedSystem = ms;
            this.ConnectionInfoEX = new ConnectionInfoEX();
            ConnectionInfoEX.Host = ms.ConnectionInfo.Host;
            // Reverse of the first constructor's mapping: anything not Digest becomes Kerberos.
            ConnectionInfoEX.Auth = ms.ConnectionInfo.Auth == ConnectionInfo.AuthMethod.Digest ? ConnectionInfoEX.AuthMethod.Digest : ConnectionInfoEX.AuthMethod.Kerberos;
            ConnectionInfoEX.Certificate = ms.ConnectionInfo.Certificate;
            ConnectionInfoEX.UserName = ms.ConnectionInfo.UserName;
            ConnectionInfoEX.Password = ms.ConnectionInfo.Password;
            ConnectionInfoEX.Secure = ms.ConnectionInfo.Secure;
            // The SOCKS proxy of the managed system becomes the redirection proxy, field by field.
            if(ms.ConnectionInfo.SoxProxy != null)
             this.ConnectionInfoEX.RedirectionProxy = new ConnectionInfoEX.SocksProxy( ms.ConnectionInfo.SoxProxy.Host, ms.ConnectionInfo.SoxProxy.Port,ms.ConnectionInfo.SoxProxy.UserName,ms.ConnectionInfo.SoxProxy.Password);
            if (ms.ConnectionInfo.Proxy != null)
            {
                try
                {
                     System.Net.WebProxy proxy = (System.Net.WebProxy)ms.ConnectionInfo.Proxy;
                     System.Net.NetworkCredential credentials =  (System.Net.NetworkCredential) proxy.Credentials;
                     ConnectionInfoEX.Proxy = new ConnectionInfoEX.SocksProxy(proxy.Address.Host, proxy.Address.Port, credentials.UserName, credentials.Password);
                }
                catch (System.Exception )
                {
                    // Any failure (wrong proxy type, missing credentials, null address) becomes
                    // this ManageabilityException, and the original exception is not attached.
                    throw new ManageabilityException("Failed set the proxy parameters");
                }
              
            }
            // Passes the caller's own ConnectionInfo, so a computed digest hash in
            // InitAMTInstanceMNG is written back into ms.ConnectionInfo.
            InitAMTInstanceMNG(this.ConnectionInfoEX, isHBP, ms.ConnectionInfo);
        }

        /// <summary>
        /// Runs only from InitAMTInstanceMNG for non-HBP devices below 3.2. A local host leaves
        /// wake disabled. From 2.5 up, wake is enabled only when the power package matches one of
        /// the five strings. Below 2.5, any non-zero idle timeout enables it: firmware 2.1 with
        /// timeout 60 gives WOLEnabled true and IdleWakeTimeout 60.
        /// </summary>
        private void CheckWOLEnabled()
        {
            if (IsLocalHost)
                return;
            else if (Utils.Utils.CompareVersions(_MajorVersion + "." + _MinorVersion, "2.5") >= 0)
            {
                string pp = PowerPackageManager.GetPowerPackageInString();
                if (pp == POWER_PAGKAGE_WOL1 ||
                    pp == POWER_PAGKAGE_WOL2 ||
                    pp == POWER_PAGKAGE_WOL3 ||
                    pp == POWER_PAGKAGE_WOL4 ||
                    pp == POWER_PAGKAGE_WOL5)
                {
                    WOLEnabled = true;
                    IdleWakeTimeout = PowerPackageManager.GetIdleTimeoutInInt();
                    // Starts the idle window at detection time, so the first wake attempt waits a
                    // full timeout.
                    lastWOLTimeStamp = DateTime.Now;
                }
            }
            else
            {
                UInt32 idleWakeTimeOut = PowerPackageManager.GetIdleTimeoutInInt();
                if (idleWakeTimeOut != 0)
                {
                    WOLEnabled = true;
                    IdleWakeTimeout = idleWakeTimeOut;
                    lastWOLTimeStamp = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Elapsed minutes since lastWOLTimeStamp, computed from the tick difference. For example,
        /// 90 seconds gives 1.5.
        /// </summary>
        private double DifferentDatesInMinuts()
        {
            long diff;
            DateTime now = DateTime.Now;

            diff = now.Ticks - lastWOLTimeStamp.Ticks;

            return TimeSpan.FromTicks(diff).TotalMinutes;
        }

        /// <summary>
        /// Acts only when elapsed minutes strictly exceed IdleWakeTimeout. With timeout 60, 60.0
        /// minutes does nothing and 60.5 triggers a request. It makes up to four attempts
        /// (retryCount 0 to 3). The first success resets the window and leaves the loop, and the
        /// fourth failure throws with the last error as inner exception.
        /// </summary>
        private void WakeMachineIfNeeded()
        {
            if (DifferentDatesInMinuts() > IdleWakeTimeout)
            {
                for (int retryCount = 0; retryCount <= 3; retryCount++)
                {
                    try
                    {
                        // The returned version is discarded; the request only serves to reach the
                        // device.
                        GetVersionEOI(ConnectionInfoEX);
                        this.lastWOLTimeStamp = DateTime.Now;
                    }
                    catch (Exception e)
                    {
                        if (retryCount == 3)
                            throw new Intel.Manageability.Exceptions.ManageabilityException("Can not connect to the remote server", e);

                        continue;
                    }
                    break;
                }
            }
        }

       
        #endregion

        #region public properties

        /// <summary>
        /// Get the internal WS Management client of this AMT interface manager.
        /// </summary>
        public IWSManClient WsManClient
        {
            get
            {
                return _client;
            }
        }

        /// <summary>
        /// Returns the same field as ManagedSystem, for internal callers.
        /// </summary>
        internal ManagedSystem Session
        {
            get
            {
                return _ManagedSystem;
            }
        }
        
        /// <summary>
        /// Get the connection of the AMT interface manager.
        /// </summary> 
        public Intel.Management.Wsman.IWsmanConnection WsManConnection
        {
            get
            {
                return _connection;
            }
        }
        
        /// <summary>
        /// Get the major version of Intel AMT running in device.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return _MajorVersion;
            }
        }
    
        /// <summary>
        /// Get the minor version of Intel AMT running in device.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                return _MinorVersion;
            }
        }

        /// <summary>
        /// Third dotted part of the version string parsed by SetVersionInfo.
        /// </summary>
        internal int RevisionVersion
        {
            get
            {
                return _RevisionVersion;
            }
        }

        /// <summary>
        /// Gets or sets additional information
        /// </summary>
        public Object Tag 
        { 
            get
            {
                return _Tag;
            }
            
            set
            {
                _Tag = value;
            }
        }
		/// <summary>
        /// Gets the managed system that wraps the host, user, password used to create the manager.
        /// </summary>
        /// <value>The managed system.</value>
        public ManagedSystem ManagedSystem
        {
            get
            { 
            	return _ManagedSystem; 
            }
        }

        #endregion

        #region IAMTInstance Members

        /// <summary>
        /// Get the interface of configuration operations.
        /// </summary>
        public HLAPI.Interface.IConfig Config
        {
            get
            {
                // Same order in each feature property: wake if needed, reinstall the global
                // certificate callback, then return the lazily created manager.
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                // ServicePointManager's callback is process-wide, so reinstalling it on each
                // access makes this instance's callback the one active when the returned manager
                // connects.
                SetCertificateValidationCallback();
                return ConfigManager; 
            }
        }

        /// <summary>
        /// Get the interface of power management features.
        /// </summary>
        public Intel.Manageability.Power.IPower Power
        {
            get 
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (powerManager == null)
                    powerManager = new PowerManager(this);
                return powerManager;
            }
        }

        /// <summary>
        /// Get the list of features supported by this manager.
        /// </summary>
        public Feature[] Features
        {
            get 
            {
                // Always returns these two flags; nothing here derives them from the device or
                // from the _supported mask used by SupportsFeatures.
                return new Feature[] { Feature.HardwareAsset, Feature.Redirection };
            }
        }

        /// <summary>
        /// Get the interface of Hardware Asset resources.
        /// </summary>
        public Intel.Manageability.HardwareAssets.IHardwareAsset HardwareAsset
        {
            get { 
                if (this.WOLEnabled)
                {
                    this.WakeMachineIfNeeded();
                }

                this.SetCertificateValidationCallback();
                if (hwManager == null)
                    hwManager = new HardwareAssetManager(this);
                return hwManager;
            }
        }

        /// <summary>
        /// Get the interface of Time Synchronization
        /// </summary>
        public Intel.Manageability.TimeSynchronization.ITimeSynchronization TimeSynchronization
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (timeSynchronizationManager == null)
                    timeSynchronizationManager = new TimeSynchronizationManager(this);
                return timeSynchronizationManager;
            }
        }
        



        /// <summary>
        /// Get the interface of storage management features.
        /// </summary>
        public Intel.Manageability.Storage.IStorage Storage
        {
            get 
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (storageManager == null)
                    storageManager = new StorageManager(this);
                return storageManager;
            }
        }
        /// <summary>
        /// Get the interface of StorageAdmin management features.
        /// </summary>
        public Intel.Manageability.Storage.Admin.IStorageAdmin StorageAdmin
        {
            get 
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (storageAdminManager == null)
                    storageAdminManager = new StorageAdminManager(this);
                return storageAdminManager;
            }
        }
        /// <summary>
        /// Get the interface of storage file system management features.
        /// </summary>
        public Intel.Manageability.StorageFileSystem.IStorageFileSystem StorageFileSystem
        {
            get 
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (storageFileSystemManager == null)
                    storageFileSystemManager = new StorageFileSystemManager(this);
                return storageFileSystemManager;
            }
        }
        /// <summary>
        /// Get the interface of GeneralInfo management features.
        /// </summary>
        public HLAPI.GeneralInfo.IGeneralInfo GeneralInfo
        {
            get 
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (generalInfoManager == null)
                    generalInfoManager = new GeneralInfoManager(this);

                return generalInfoManager;
            }
        }
        /// <summary>
        /// Get the interface handling serial over lan (SOL) operations.
        /// </summary>
        public Intel.Manageability.Redirection.IRedirectionSOL RedirectionSOL
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (this._redirection == null)
                    this._redirection = new Redirection(this);
                // SOL and IDER are two views of one Redirection object, created by whichever of
                // the two properties is read first.
                return this._redirection.SOL;
            }
        }

        /// <summary>
        /// Get the interface handling IDE redirection (IDER) operations.
        /// </summary>
        public Intel.Manageability.Redirection.IRedirectionIDER RedirectionIDER
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (this._redirection == null)
                    this._redirection = new Redirection(this);
                return this._redirection.IDER;
            }
        }

        /// <summary>
        /// Get the interface handling some system defense features.
        /// </summary>
        public Intel.Manageability.SystemDefense.ISystemDefense SystemDefense
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (this._systemDefense == null)
                    this._systemDefense = new SystemDefenseManager(this);
                return this._systemDefense;
            }
        }

        /// <summary>
        /// Get the interface handling some boot control features.
        /// </summary>
        public Intel.Manageability.BootControl.IBootControl BootControl
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (bootControlManager == null)
                    bootControlManager = new BootControlManager(this);
                return bootControlManager;
            }
        }

        /// <summary>
        /// Get the interface handling some alarm clock features.
        /// </summary>
        public Intel.Manageability.AlarmClock.IAlarmClock AlarmClock
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                if (alarmClockManager == null)
                    alarmClockManager = new HLAPI.Implementation.InternalSPI.AlarmClockManager(this);
                return alarmClockManager;
            }
        }

        /// <summary>
        /// Get the interface handling KVMSetup features.
        /// </summary>
        public Intel.Manageability.KVM.IKVMSetup KVMSetup
        {
            get
            {
                // The feature list is read before any wake step. On first use this queries the
                // device through GeneralInfoManager and caches the result.
                if (!SupportedFeatures.Contains(AMTFeatures.KVM))
                    throw new Exceptions.ManageabilityFeatureNotSupportedException(string.Format(NOT_SUPPORTED_EXCEPTION, "KVM"));

                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                return this.KVMSetupManager;
            }
        }

        /// <summary>
        /// Get the interface handling Event features.
        /// </summary>
        public Intel.Manageability.Events.IEvents Events
        {
            get
            {
                if (WOLEnabled)
                {
                    WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                // EventManager already stores the new manager in eventManager, so this assignment
                // writes back the same reference.
                return eventManager = EventManager;
            }
        }

        /// <summary>
        /// Gets the interface managing Agent Presence options.
        /// </summary>
        public Intel.Manageability.AgentPresence.IAgentPresence AgentPresence
        {
            get
            {
                // Unlike most properties, AgentPresence does no wake step.
                SetCertificateValidationCallback();
                if (agentPresenceManager == null)
                    agentPresenceManager = new HLAPI.Implementation.InternalSPI.AgentPresenceManager(this);
                return agentPresenceManager;
            }
        }

        /// <summary>
        /// Gets the interface managing Power Packages.
        /// </summary>
        public Intel.Manageability.PowerPackages.IPowerPackages PowerPackages
        {
            get
            {
                if (this.WOLEnabled)
                {
                    this.WakeMachineIfNeeded();
                }

                this.SetCertificateValidationCallback();
                return this.PowerPackageManager;
            }
        }

        public Intel.Manageability.UserConsent.IUserConsent UserConsent
        {
            get
            {
                // Throws before creating the manager when the device's feature list lacks user
                // consent. No wake step is done here either.
                if (!SupportedFeatures.Contains(AMTFeatures.UserConsent))
                    throw new Exceptions.ManageabilityFeatureNotSupportedException(string.Format(NOT_SUPPORTED_EXCEPTION, "User Consent"));

                SetCertificateValidationCallback();
                if (userConnsentManager == null)
                    userConnsentManager = new UserConsentManager(this);
               
                return userConnsentManager;
            }
        }

        public Intel.Manageability.AccessMonitor.IAccessMonitor AccessMonitor
        {
            get
            {
                if (this.WOLEnabled)
                {
                    this.WakeMachineIfNeeded();
                }
                SetCertificateValidationCallback();
                return this.AccessMonitorManager;
            }
        }

        public Intel.Manageability.RemoteAccess.IRemoteAccess RemoteAccess
        {
            get
            {
                if (this.WOLEnabled)
                {
                    this.WakeMachineIfNeeded();
                }

                this.SetCertificateValidationCallback();
                return this.RemoteAccessManager;
            }
        }
        #endregion

        /// <summary>
        /// Computed once from the client's connection host and then cached. CheckWOLEnabled reads
        /// it only after InitAMTInstanceMNG has created _client.
        /// </summary>
        internal bool IsLocalHost
        {
            get
            {
                if (isLocalHost == null)
                {
                    isLocalHost = Utils.Utils.IsLocalHost(this.WsManClient.Connection.Host);
                }

                return (bool)isLocalHost;
            }
        }

        /// <summary>
        /// Shared by CheckWOLEnabled and the public PowerPackages property, so both use one
        /// manager.
        /// </summary>
        internal PowerPackagesManager PowerPackageManager
        {
            get
            {
                if (powerPackagesManager == null)
                {
                    powerPackagesManager = new PowerPackagesManager(this);
                }
                return powerPackagesManager;
            }
        }

        
        
        
        /// <summary>
        /// Lazy accessor that Events goes through; Dispose disposes the same object through
        /// eventManager.
        /// </summary>
        internal EventsManager EventManager
        {
            get
            {
                if (eventManager == null)
                    eventManager = new EventsManager(this);
                return eventManager;
            }
        }



      
       
     
        

        /// <summary>
        /// Lazy accessor behind the public Config property.
        /// </summary>
        internal HLAPI.Config.ConfigManager ConfigManager
        {
            get
            {
                if (configManager == null)
                    configManager = new ConfigManager(this);
                return configManager;
            }
        }

        /// <summary>
        /// This function get the digest realm that is required to compute the admin password mentioned in the DMP.
        /// This requires a fake tcp connection to AMT in order to get the error message back and then parse it to get the
        /// realm value
        /// </summary>
        /// <returns>real value string</returns>
        private string GetDigestRealm()
        {
            // Sends an unauthenticated GET to the WS-Management address and reads the realm from
            // the WWW-Authenticate header of the resulting WebException. If the request succeeds,
            // no challenge is parsed and the realm stays empty.
            string realm = string.Empty;
            try
            {

                HttpWebRequest rq = (HttpWebRequest)WebRequest.Create(_connection.Address);
                rq.Method = "GET";
                rq.ContentLength = 0;
                HttpWebResponse rsp = (HttpWebResponse)rq.GetResponse();
                rsp.Close();
            }
            catch (WebException webexception)
            {
                HttpWebResponse httpResponse = webexception.Response as HttpWebResponse;

                WebHeaderCollection headers = httpResponse.Headers;
                // check to make sure that we retrieve the right error corresponding to authentication realm
                for (var i = 0; i < httpResponse.Headers.Count; i++)
                {
                    // If several header keys match, the last match overwrites realm.
                    if (headers.GetKey(i) == "WWW-Authenticate")
                    {
                        string realmstring = "realm=\"";
                        string responseString = headers.Get(i);
                        int indexOf = responseString.IndexOf(realmstring);
                        // Takes the text between realm=" and the next quote. For Digest
                        // realm="R1234", nonce="n": indexOf is 7, the value starts at 14, the
                        // closing quote is at 19, and the length 19-7-7=5 yields R1234.
                        int endIndex = responseString.IndexOf('"', indexOf + realmstring.Length + 1);
                        
                        realm = responseString.Substring(indexOf + realmstring.Length, endIndex - indexOf - (realmstring.Length));
                    }
                }
                // Closes the error response once its headers have been read.
                httpResponse.Close();
            }
            return realm;
        }

        /// <summary>
        /// this function computes the digest administrative password hash that requires the DMP.
        /// </summary>
        /// <param name="dmp">digest master password </param>
        /// <returns>the computed admin password hash</returns>
        private string ComputeAdminPassword(string dmp)
        {
            // The incoming dmp must be base64; its bytes become the HMAC-SHA256 key. The message
            // is the realm followed by the user name as ASCII, for example "R1234admin". Any
            // failure in the probe, decoding or hashing is wrapped in one ManageabilityException.
            try
            {
                string realm = GetDigestRealm();
                byte[] base64key = Convert.FromBase64String(dmp);

                string pdata = realm + _connection.Username;

                HMACSHA256 hmac = new HMACSHA256();
                hmac.Key = base64key;
                byte[] hash = hmac.ComputeHash(Encoding.ASCII.GetBytes(pdata));
                string base64 = Convert.ToBase64String(hash);

                // The base64 of the hash is upper-cased before the caller uses it as the password.
                return base64.ToUpper();
            }
            catch (Exception e)
            {
                throw new Exceptions.ManageabilityException("Failed to compute the Digest Master Password.", e);
            } 
        }

        /// <summary>
        /// Verdict cached from the user's validation callback; null until the first TLS validation.
        /// </summary>
        internal bool? AllowCertificatesErrors;
		/// <summary>
		/// Becomes true once a name-mismatch-only error has been accepted, and nothing in this
		/// class resets it.
		/// </summary>
		internal bool AllowHostnameMismatch = false;
		internal ConnectionInfoEX ConnectionInfoEX;
        /// <summary>
        /// The certificate hash and policy errors form the cache key for AllowCertificatesErrors.
        /// </summary>
        private string validatedCertificateHash;
        private SslPolicyErrors validatedPolicyErrors;
        /// <summary>
        /// callback for certificates callback validation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        
        {
            // Calls the user callback only when there is no cached verdict, or when the
            // certificate hash (compared case-insensitively) or the policy errors differ from the
            // last ones checked. The same certificate with the same errors reuses the earlier
            // answer. A null certificate gives a null hash, which equals a null cached hash.
            string certificateHash = certificate != null ? certificate.GetCertHashString() : null;
            if (!AllowCertificatesErrors.HasValue ||
                !string.Equals(certificateHash, validatedCertificateHash, StringComparison.OrdinalIgnoreCase) ||
                sslPolicyErrors != validatedPolicyErrors)
            {
                AllowCertificatesErrors = ConnectionInfoEX.CertificateValidationCallback(certificate, chain, sslPolicyErrors);
                validatedCertificateHash = certificateHash;
                validatedPolicyErrors = sslPolicyErrors;
            }
			
			// Equality, not a flag test: only an error set of exactly
			// RemoteCertificateNameMismatch counts, so name mismatch combined with chain errors
			// does not set AllowHostnameMismatch.
			if(sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && AllowCertificatesErrors.Value)
			{
			    AllowHostnameMismatch = true;
			}
			
            return AllowCertificatesErrors.Value;
        }

        /// <summary>
        /// Set certificate validation callback
        /// </summary>
        private void SetCertificateValidationCallback()
        {
            // Without a user callback, whatever global callback is already installed is left as it
            // is.
            if (ConnectionInfoEX.CertificateValidationCallback != null)
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CertificateValidationCallback);
            }
        }

        /// <summary>
        /// Init AMT Instance identify
        /// </summary>
        /// <param name="infoEx">connection values</param>
        /// <param name="isHBP">platform support</param>
        /// <param name="info">connection condition</param>
        internal void InitAMTInstanceMNG(ConnectionInfoEX infoEx, bool isHBP,ConnectionInfo info)
        {

            // Installed first, so the TLS handshakes of the realm probe and the version query
            // below go through this instance's callback.
            SetCertificateValidationCallback();
            string host = infoEx.Forwarder != null ? infoEx.Forwarder.Value.Host : infoEx.Host;
            // A forwarder's MainPort takes precedence; otherwise port 16993 is used for secure and
            // 16992 for plain connections.
            string port = infoEx.Forwarder != null ? infoEx.Forwarder.Value.MainPort.ToString() : (infoEx.Secure ? "16993" : "16992");
            _connection = new Management.Wsman.WsmanConnection();
            _connection.Username = infoEx.UserName;
            _connection.Password = infoEx.Password;
            if (Utils.Utils.ValidateIPv6(host))
            {
                _connection.Address = infoEx.Secure ? "https://[" + host + "]:" + port + "/wsman" : "http://[" + host + "]:" + port + "/wsman";
            }
            else
            {
                _connection.Address = infoEx.Secure ? "https://" + host + ":" + port + "/wsman" : "http://" + host + ":" + port + "/wsman";
            }

            if (!string.IsNullOrEmpty(infoEx.Certificate))
            {
                // Takes the first certificate that getCertFromStore returns for the given
                // certificate value.
                _connection.Options.ClientCertificate = HLAPI.General.CertificateOperations.getCertFromStore(infoEx.Certificate)[0];
            }

            // Any method other than Digest is sent as the Negotiate scheme.
            _connection.AuthenticationScheme = infoEx.Auth == ConnectionInfoEX.AuthMethod.Digest ? "Digest" : "Negotiate";

            // The proxy is always addressed over http, with IPv6 hosts bracketed as for the device
            // address.
            if (infoEx.Proxy != null)
            {
                if (Utils.Utils.ValidateIPv6(infoEx.Proxy.Value.Host))
                {
                    _connection.Options.ProxyAddress = "http://[" + infoEx.Proxy.Value.Host + "]:" + infoEx.Proxy.Value.Port;
                }
                else
                {
                    _connection.Options.ProxyAddress = "http://" + infoEx.Proxy.Value.Host + ":" + infoEx.Proxy.Value.Port;
                }
                _connection.Options.ProxyUser = infoEx.Proxy.Value.UserName;
                _connection.Options.ProxyPassword = infoEx.Proxy.Value.Password;
            }
            // Here the Password field carries the master password. It must be replaced after the
            // address is set, because GetDigestRealm probes that address, and before the client is
            // built, so all three holders get the hash.
            if (infoEx.UseDigestMasterPassword)
            {
                _connection.Options.UseDigestMasterPassword = true;
                string hashPassword = ComputeAdminPassword(_connection.Password);
                _connection.Password = hashPassword;
                // update the connection info passed on to the function so that the connection info we get back has the computed hash.
                info.Password = hashPassword;
                this.ConnectionInfoEX.Password = hashPassword;
            }
            // The client is built from info, which at this point already carries any computed
            // hash.
            _client = new DotNetWSManClient(info);
            // HBP instances skip the version query, so the version fields stay 0 and wake stays
            // disabled.
            if (!isHBP)
            {
                SetVersionInfo();
                // The wake check runs only for firmware older than 3.2.
                if (Utils.Utils.CompareVersions(_MajorVersion + "." + _MinorVersion, "3.2") < 0)
                    CheckWOLEnabled();
            }
        }

        /// <summary>
        /// Tries WS-Management first. An error whose message contains "Not Found" triggers the SOAP
        /// fallback, and any other error is rethrown. The fallback makes two attempts: the first
        /// failure continues with retryCount 1, and the second, with retryCount 2, rethrows.
        /// </summary>
        private void SetVersionInfo()
        {
            string versionString = string.Empty;

            bool wsManVersionGetSuccess = false;
            int retryCount = 0;

            try
            {
                versionString = GetVersionWSMan();
                wsManVersionGetSuccess = true;
            }
            catch (Exception e)
            {
                //if the error is resource not found we want to change to EOI. Otherwise we want to continue the error message
                if (!e.Message.Contains("Not Found"))
                {
                    throw;
                }
            }

            if (!wsManVersionGetSuccess)
                while (retryCount++ < 2)
                {
                    try
                    {
                        versionString = GetVersionEOI(ConnectionInfoEX);
                    }
                    catch (Exception)
                    {
                        if (retryCount > 1)
                        {
                            throw;
                        }
                        continue;
                    }
                    break;
                }

            // Expects at least three dotted numeric parts: "7.1.20" gives major 7, minor 1,
            // revision 20. Fewer parts throw IndexOutOfRangeException, and non-numeric parts throw
            // FormatException.
            string[] verArray = versionString.Split('.');
            _MajorVersion = int.Parse(verArray[0]);
            _MinorVersion = int.Parse(verArray[1]);
            _RevisionVersion = int.Parse(verArray[2]);
        }

        /// <summary>
        /// Static, so it depends only on the passed connection info. The SOAP service is disposed
        /// in finally even when init or the call fails.
        /// </summary>
        private static string GetVersionEOI(ConnectionInfoEX connection)
        {
            GeneralInfoService ws = new GeneralInfoService();
            string version = null;

            try
            {
                SOAPConnection.SOAPServiceInit(ws, connection);
                ws.GetCoreVersion(out version);
            }
            finally
            {
                ws.Dispose();
            }
            return version;
        }

        private string GetVersionWSMan()
        {
            // Reads the firmware core version from the CIM_SoftwareIdentity instance selected by
            // its InstanceID and returns its VersionString property as text.
            Management.Wsman.IManagedReference r2 = _connection.NewReference("SELECT * FROM CIM_SoftwareIdentity WHERE InstanceID='AMT FW Core Version'");
            Management.Wsman.IManagedInstance instance2 = r2.Get();
            return instance2.GetProperty("VersionString").ToString();
        }
        
        /// <summary>
        /// Checks if the specified features are supported by Intel AMT
        /// </summary>
        /// <param name="featureSet">A feature set</param>
        /// <returns>True if all the features in the set are supported, false otherwise.</returns>
        public bool SupportsFeatures(Feature featureSet)
        {
            // Clears every supported bit and checks whether anything is left. Power|Storage leaves
            // nothing and returns true; Power|Redirection leaves Redirection and returns false.
            Feature unsupported = featureSet & ~_supported;
            return unsupported == Feature.None;
        }

        /// <summary>
        /// Returns AMT Supported features.
        /// </summary>
        public List<AMTFeatures> SupportedFeatures
        {
			get
			{
				// Queried from the device once per instance and cached, without a wake step.
				if (_supportedFeatures == null)
				    _supportedFeatures = GeneralInfoManager.GetSupportedFeatures();
				return _supportedFeatures;
			}
        }


    #region IDisposable Members

        bool _disposed = false;
        

        /// <summary>
        /// Safe to call repeatedly because of _disposed. Only the managers listed here are
        /// disposed, and their fields keep their references afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (powerPackagesManager != null)
                    powerPackagesManager.Dispose();
                if (eventManager != null)
                    eventManager.Dispose();
                if(certificateManagementManager != null)
                    certificateManagementManager.Dispose();
                if (hwManager != null)
                    hwManager.Dispose();
                if (timeSynchronizationManager != null)
                    timeSynchronizationManager.Dispose();
                if (generalInfoManager != null)
                    generalInfoManager.Dispose();
                if (_systemDefense != null)
                    _systemDefense.Dispose();
                if (bootControlManager != null)
                    bootControlManager.Dispose();
                if (powerManager != null)
                    powerManager.Dispose();
                if (configManager != null)
                    configManager.Dispose();
                if (_redirection != null)
                    _redirection.Dispose();
                if (agentPresenceManager != null)
                    agentPresenceManager.Dispose();
            }
            
            _disposed = true;
        }


        /// <summary>
        /// Closes all handles associated with this instance of the AMTInterface. 
        /// The instance must not be used after calling Dispose(). 
        /// Within a using(...) block, you should not use the AMTInterface outside the parentheses.
        /// 
        /// For actual examples explicitly disposing or closing this instance, 
        /// you may violate any standard patterns or practices and still be O.K., 
        /// because instances of this class don't actually hold non-managed resources 
        /// that need to be disposed or closed, 
        /// therefore it is not crucial but recommended to dispose instances of this class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer needs to run after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

	
	#endregion /* IDisposable Members */
    }
}
