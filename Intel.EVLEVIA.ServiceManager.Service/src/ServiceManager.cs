/*
 * Runs the service's core lifecycle and security state: enrolling and unenrolling the service with
 * its password, remediation question and firmware credentials, validating callers, moving the
 * firmware between integration modes, and exporting or importing the security data. Operations
 * that change credentials or modes write the shared _enrollmentData and then persist it through
 * _serviceData.Save(). Firmware work goes through the shared EvleviaFwManager, and a failed status
 * becomes an FwException or a logged warning. Start prepares the machine in a fixed order:
 * services, a hidden time-watcher window, a firmware check, configuration, scheduled tasks,
 * registry values and a shutdown timer. Stop and Shutdown undo or reset that state, and two timers
 * handle the 10-minute integration deadline and the 5-minute exit of an unconfigured service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using Intel.EVLEVIA.UsbBlocker;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using SynoLor;
using System.Threading;
using Intel.EVLEVIA.IsvSdk.Common;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using System.Globalization;
using System.ServiceProcess;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.Common.Contracts;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.ApplicationServices;
using TaskScheduler;
using Status = SynoLor.Status;
using EvleviaReturnedStatus = Intel.EVLEVIA.ServiceManager.Common.Status;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// Exported under six contracts, so parts importing IServiceCredentials, IServiceManager,
    /// ServicePiece, IExporterImporter, IOnTimeChange or IServiceAccess are given this class; the
    /// Start, Stop and Shutdown overrides reach the host through the ServicePiece contract.
    /// </summary>
    [Export(typeof(IServiceCredentials))]
    [Export(typeof(IServiceManager))]
    [Export(typeof(ServicePiece))]
    [Export(typeof(IExporterImporter))]
    [Export(typeof(IOnTimeChange))]
    [Export(typeof(IServiceAccess))]
    internal sealed class ServiceManager : ServicePiece,
        IServiceManager, IServiceCredentials, IOnTimeChange, IServiceAccess, IDisposable, IExporterImporter
    {
        /// <summary>
        /// Firmware manager taken once from its factory and shared by every firmware call below;
        /// each call returns a Status, and anything other than Success becomes an FwException or a
        /// logged warning, depending on the caller.
        /// </summary>
        private static readonly SynoLor.IEvleviaFwManager EvleviaFwManager = EvleviaFwManagerFactory.Instance;
        static IntPtr _sessionId = IntPtr.Zero;

        static readonly object SynchRoot = new object();

        static readonly object SynchRootForCheckForUpdate = new object();

        /// <summary>
        /// Length of each randomly generated firmware password in ConfigureFw, used for both the
        /// service account and the one-off admin account.
        /// </summary>
        private const int DefaultFwPasswordLength = 16;
        /// <summary>
        /// SyncFwTime passes this count and _fwRetryTimeout to FwOperationRetryer: 5 attempts with
        /// a 20-second timeout.
        /// </summary>
        private const int FwNumOfRetries = 5;

        private const int CheckForUpdateRetries = 3;
        private readonly TimeSpan _fwRetryTimeout = TimeSpan.FromSeconds(20.0);

        private readonly TimeSpan _checkForUpdateTimeout = TimeSpan.FromDays(15);
        private readonly TimeSpan _checkForUpdateTimeoutInCaseOfFailure = TimeSpan.FromDays(1);



        /// <summary>
        /// Guards integration-mode changes and the integration timer. SetIntegrationMode holds it
        /// while calling SetIntegrationTimer and RemoveIntegrationTimer, which lock it again; this
        /// works because a C# lock can be re-entered by the thread that already holds it.
        /// </summary>
        private readonly object _syncIntegrationTimer = new object();
        
        /// <summary>
        /// Holds the persisted credentials, the configured flag, the integration mode and the
        /// integration deadline. It is not readonly because UnconfigureService replaces it with a
        /// fresh instance, and changes reach disk only through _serviceData.Save().
        /// </summary>
        private EnrollmentData _enrollmentData;
        private readonly UpdateData _updateData;

        /// <summary>
        /// Length of time the Integrating mode may last before the timer reverts it to Normal.
        /// </summary>
        private readonly static TimeSpan IntegrationInterval = TimeSpan.FromMinutes(10);
        private System.Threading.Timer _timer;
        /// <summary>
        /// One-shot timer armed while Integrating. Its deadline is also stored as ticks in
        /// VproInteropData.IntegrationTimeout, so the constructor can rearm it with the remaining
        /// time after a restart.
        /// </summary>
        private System.Timers.Timer _integrationTimer;

        /// <summary>
        /// Guards _isConfiguredTimer, which the timer callback, enrollment, UpdateTimer and Stop
        /// can touch from different threads.
        /// </summary>
        private object _syncIsConfiguredTimer = new object();

        /// <summary>
        /// Count attempts at the service password and at the remediation answer. Each locker keeps
        /// its state in its own part of the enrollment data and saves through the callback given in
        /// the constructor.
        /// </summary>
        private SessionLocker _pwdSessionLocker;
        private SessionLocker _remedAnswerSessionLocker;
        private readonly IMessages _messages;
        private readonly IEnumerable<Lazy<IApplication>> _applications;
        private readonly IEnumerable<Lazy<IIsvApplication>> _isvApplications;
        private IEnumerable<Lazy<IUnconfigure>> _unconfigure;
        private readonly IServiceData _serviceData;
        private readonly IApplicationConfigurationManager _applicationConfigurationManager;
        private readonly IUiSettingsConfigurationManager _uiSettingsConfigurationManager;
        private readonly IResellerUiSettingsConfigurationManager _resellerUiSettingsConfigurationManager;
        private readonly IIsvManager _isvManager;
        private readonly ILogger _logger;
        private readonly System.Collections.Generic.IEnumerable<Lazy<IOnTimeChange>> _onTimeChangeComponents;
        private readonly System.Collections.Generic.IEnumerable<Lazy<ServicePiece>> _servicePieces;
        private bool _disposed;
        /// <summary>
        /// False until a caller passes true to SetServiceReady; Start sets it back to false, and
        /// ValidateServiceReady throws while it is false.
        /// </summary>
        private bool _isServiceReady = false;
        private IPowerManagement _powerManagment;
        private Thread _timeWatcherThread;
        private System.Timers.Timer _isConfiguredTimer;
        /// <summary>
        /// Five minutes in milliseconds (300000) that an unconfigured service keeps running before
        /// ConfigurationIntervalElapsed ends the process.
        /// </summary>
        private static readonly double RunUnconfiguredInterval = TimeSpan.FromMinutes(5).TotalMilliseconds;
        /// <summary>
        /// Set by StartCheckUpgrade from the registry on the first run after an upgrade, read by
        /// Start through PerformSettingUpgrade, and cleared by EndCheckUpgrade.
        /// </summary>
        public static Version UpgradedFromVersion = null;
        /// <summary>
        /// Two directory levels above the executing module: a module at &lt;root&gt;\Service\x.dll
        /// gives &lt;root&gt;, which the Run value and the notifier task then extend with Service\
        /// and UI\ subpaths.
        /// </summary>
        private static readonly string BaseExecutablePath = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName));
        private bool isUserIntegratedWithIec = false;
        /// <summary>
        /// Message posted after a successful enrollment or firmware reconfiguration; only the
        /// IsUserIntegratedWithIec setter assigns it.
        /// </summary>
        private MessagesId enrollmentSuccessMessage;
        private readonly ActionLocker _actionLocker;
        private readonly LockerData _lockerData;
        private object _timeWatcherThreadLock;
        private object _MonitorOnThreadLock;
        /// <summary>
        /// Times of the last accepted time-change event and monitor-on event. Both start at
        /// DateTime.MinValue, so the first event of each kind always passes the debounce check.
        /// </summary>
        private DateTime _lastOnTimeChanged;
        private DateTime _lastMonitorOnTime;
        /// <summary>
        /// Debounce window in milliseconds for CallAllOnTimeChange and MonitorOnChanged: an event
        /// arriving within 4000 ms of the last accepted one is dropped.
        /// </summary>
        private static readonly Double TimeBetweenFirings = 4000;
        private Thread _checkSbtMachineThread;

        /// <summary>
        /// Message posted at the end of SetIntegrationMode for the new mode. It covers the four
        /// modes that ValidateMode accepts, so the lookup cannot miss for a mode that got that far.
        /// </summary>
        private static readonly Dictionary<IntegrationMode, MessagesId> IntegrationMessages = new Dictionary<IntegrationMode, MessagesId>
        {
            {IntegrationMode.Normal, MessagesId.OperationCompletedSuccessfullyVProDisabled},
            {IntegrationMode.Integrating, MessagesId.OperationCompletedSuccessfullyVProChanged},
            {IntegrationMode.Integrated, MessagesId.OperationCompletedSuccessfullyVProIntegrated},
            {IntegrationMode.NotApproved, MessagesId.OperationCompletedSuccessfullyVProNotApproved}
        };

        /// <summary>
        /// Stores the imported parts, builds the action locker and the two session lockers, reports
        /// how the configuration file loaded, and resumes a pending integration deadline.
        /// </summary>
        [ImportingConstructor]
        public ServiceManager(EnrollmentData enrollmentData,
            UpdateData updateData,
            IMessages messages, 
            [ImportMany] IEnumerable<Lazy<IApplication>> applications, 
            [ImportMany] IEnumerable<Lazy<IIsvApplication>> isvApplications,
            [ImportMany] IEnumerable<Lazy<IUnconfigure>> unconfigure,
            [ImportMany(AllowRecomposition = true)] System.Collections.Generic.IEnumerable<Lazy<IOnTimeChange>> onTimeChangeComponents,
            [ImportMany(AllowRecomposition = true)] System.Collections.Generic.IEnumerable<Lazy<ServicePiece>> servicePieces,
            IServiceData serviceData,
            ILogger logger,
            IIsvManager isvManager,
            IApplicationConfigurationManager applicationConfigurationManager,
            IUiSettingsConfigurationManager uiSettingsConfigurationManager,
            IResellerUiSettingsConfigurationManager resellerUiSettingsConfigurationManager,
            LockerData lockerData,
            IPowerManagement powerManagment)
        {
            _enrollmentData = enrollmentData;
            _updateData = updateData;
            _applications = applications;
            _isvApplications = isvApplications;
            _unconfigure = unconfigure;
            _messages = messages;
            _serviceData = serviceData;
            _isvManager = isvManager;
            _logger = logger;
            _applicationConfigurationManager = applicationConfigurationManager;
            _uiSettingsConfigurationManager = uiSettingsConfigurationManager;
            _resellerUiSettingsConfigurationManager = resellerUiSettingsConfigurationManager;
            _onTimeChangeComponents = onTimeChangeComponents;
            _lockerData = lockerData;
            // The action locker shares lockerData, the service data and the logger; Shutdown
            // resets its counter.
            _actionLocker = new ActionLocker(lockerData, serviceData, logger);
            _powerManagment = powerManagment;


            _servicePieces = servicePieces;

            // Each locker gets a callback that persists the service data, so lock state survives a
            // restart. The password locker and the remediation locker differ only in their session
            // data and in the lock messages they post.
            _pwdSessionLocker = new SessionLocker(_enrollmentData.PasswordSessionData, () =>
                {
                    _serviceData.Save();
                }, MessagesId.MessagePasswordLock, MessagesId.MessagePasswordLockReboot, messages);

            _remedAnswerSessionLocker = new SessionLocker(_enrollmentData.RemediationAnswerSessionData,
                () =>
                {
                    _serviceData.Save();
                }, MessagesId.MessageSecurityAnswerLock, MessagesId.MessageSecurityAnswerReboot, messages);
            // A corrupted or failed configuration file posts a warning with a UI alert. Any other
            // load status posts the same message id at Success severity, with no UI alert.
            if(serviceData.FileLoadStatus == ConfigurationFileLoadStatus.Corrupted || serviceData.FileLoadStatus == ConfigurationFileLoadStatus.Failed)
            {
                messages.AddMessageWithProductNameAsTitle(MessagesId.ConfigurationFileNotRead,MessagesId.Nothing,SeverityLevel.Warning,SeverityLevel.Success);
            }
            else
            {
                messages.AddMessageWithNoUiAlert(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, GlobalApplicationInfo.ProductName, MessagesId.ConfigurationFileNotRead, SeverityLevel.Success);
            }

            // Resumes a pending integration: the remaining time is the stored deadline minus now,
            // so a deadline 3 minutes ahead arms a 3-minute timer. If the deadline has passed, or
            // is 0 while the mode is still Integrating, the interval is negative, and
            // SetIntegrationTimer reverts the mode to Normal during construction.
            if (_enrollmentData.VproInteropData.IntegrationTimeout > 0 || enrollmentData.VproInteropData.IntegrationMode == IntegrationMode.Integrating ) 
            {
                SetIntegrationTimer(new TimeSpan(_enrollmentData.VproInteropData.IntegrationTimeout - DateTime.Now.Ticks));
            }
        }

        public bool IsUserIntegratedWithIec
        {
            get { return isUserIntegratedWithIec; }
            set { 
                isUserIntegratedWithIec = value;
                // Choosing the success message here keeps enrollmentSuccessMessage in step with
                // the flag.
                enrollmentSuccessMessage = value ? MessagesId.OperationCompletedSuccessfullyAccountIntegrated : MessagesId.OperationCompletedSuccessfullyAccountNotIntegrated;
            }
        }
        public bool ServiceConfigured
        {
            get { return _enrollmentData.ServiceConfigured;  }
            private set { _enrollmentData.ServiceConfigured = value; }
        }

        public bool FwConfigured
        {
            // Queries the firmware on every read rather than caching. A failed query throws
            // FwException carrying the status code, which stops callers such as CheckMeStatus and
            // SetIntegrationMode.
            get
            {
                bool configured;
                var res = EvleviaFwManager.IsFwConfigured(out configured);
                if (res != Status.Success)
                {
                    throw new FwException((uint)res);
                }

                return configured;
            }
        }

        /// <summary>
        /// Rejects an Integrating or already configured state, stops the shutdown timer, checks the
        /// machine and firmware state, picks firmware credentials, then persists and announces the
        /// result. A non-null serviceFwUserPassword means the caller supplies its own firmware
        /// password for the fixed user name, and the firmware must then already be configured.
        /// </summary>
        public void EnrollService(SecureString serviceFwUserPassword, SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer, bool isManager, bool forceFwConfiguration, string computerName)
        {
            if (IntegrationMode == IntegrationMode.Integrating)
            {
                _logger.Error("Cannot complete the operation because the fw is in integration state");
                throw new EVLEVIAException(MessagesId.WrongMeState);
            }
            if (ServiceConfigured)
            {
                throw new InvalidOperationException(LocalizedMessages.GetMessage(MessagesId.AlreadyConfigured));
            }
            // Stopped before the firmware steps so that ConfigurationIntervalElapsed cannot end
            // the process in the middle of enrollment.
            StopIsConfiguredTimer();
            
            bool wantToTakeOwnerShipFwWithIntelAmtUser = (serviceFwUserPassword != null);
            // Depending on state, this may end the process when the machine check fails,
            // unconfigure the firmware when forceFwConfiguration is set, or throw when the
            // firmware's configured state does not match the chosen credentials.
            VerifyEvleviaMachineAndFwConfigurationState(wantToTakeOwnerShipFwWithIntelAmtUser, forceFwConfiguration);
            
            Credentials serviceFwCredentials = null;

            ServiceCredentials serviceCredentials;
            // Integrated and NotApproved reuse the stored firmware credentials. In Normal mode, a
            // missing password lets ConfigureFw generate a user and password, while a supplied
            // password is paired with the fixed user name without calling the firmware.
            if (IntegrationMode == IntegrationMode.Integrated || IntegrationMode == IntegrationMode.NotApproved)

            {
                serviceCredentials = new ServiceCredentials(
                    _enrollmentData.ServiceCredentials.FwCredentials,
                    servicePassword, remediationQuestion, remediationAnswer, isManager, computerName);
            }
            else
            if (!wantToTakeOwnerShipFwWithIntelAmtUser)
            {
                ConfigureFw(ref serviceFwCredentials);
                serviceCredentials = new ServiceCredentials(serviceFwCredentials, servicePassword, remediationQuestion, remediationAnswer, isManager, computerName);
            }
             else
            {
                serviceFwCredentials =
                    new Credentials("SBAAMTUser", serviceFwUserPassword);
                serviceCredentials = new ServiceCredentials(serviceFwCredentials, servicePassword, remediationQuestion, remediationAnswer, isManager, computerName);
            }

            _enrollmentData.ServiceCredentials = serviceCredentials;

            // Set before SetServiceToStartAutomatically, because SetConfiguredRegistryKey inside
            // it writes 1 or 0 from this flag, and before Save, so that the flag is persisted.
            ServiceConfigured = true;

            // Catches its own errors, so a failure in a registry or service-start change does not
            // undo enrollment.
            SetServiceToStartAutomatically();

            try
            {
                // Unlike the password-change methods, a failed save here is rethrown after
                // logging, so the caller learns that enrollment was not persisted even though the
                // in-memory state is already configured.
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
                throw;
            }

            _messages.AddMessageWithProductNameAsTitle(enrollmentSuccessMessage);

            // Each IUnconfigure part is told to configure only after the credentials are saved;
            // Lazy.Value creates the part on first use.
            foreach (Lazy<IUnconfigure> configure in _unconfigure)
            {
                configure.Value.Configure();
            }

            ConfigureCcf();
        }

        /// <summary>
        /// Enrollment from imported SecData. It runs the same checks as the public overload but
        /// always with force and no supplied firmware password. A configured firmware is therefore
        /// unconfigured and then provisioned with generated credentials, unless the mode is
        /// Integrated or NotApproved.
        /// </summary>
        private void EnrollService(SecData secData)
        {


            if (IntegrationMode == IntegrationMode.Integrating)
            {
                _logger.Error("Cannot complete the operation because the fw is in integration state");
                throw new EVLEVIAException(MessagesId.WrongMeState);
            }
            if (ServiceConfigured)
            {
                throw new InvalidOperationException(LocalizedMessages.GetMessage(MessagesId.AlreadyConfigured));
            }
            StopIsConfiguredTimer();

            // With desiredFwState false and force true, firmware that is already configured is
            // unconfigured here, and unconfigured firmware passes straight through.
            VerifyEvleviaMachineAndFwConfigurationState(false, true);


            ServiceCredentials serviceCredentials = new ServiceCredentials(secData);
            Credentials serviceFwCredentials = null;

            if (IntegrationMode == IntegrationMode.Integrated || IntegrationMode == IntegrationMode.NotApproved)
            {
                serviceCredentials.FwCredentials = this._enrollmentData.ServiceCredentials.FwCredentials;
            }
            else
            {
                ConfigureFw(ref serviceFwCredentials);
                serviceCredentials.FwCredentials = serviceFwCredentials;
            }

            _enrollmentData.ServiceCredentials = serviceCredentials;

            ServiceConfigured = true;


            try
            {
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
                throw;
            }

            _messages.AddMessageWithProductNameAsTitle(enrollmentSuccessMessage);

            foreach (Lazy<IUnconfigure> configure in _unconfigure)
            {
                configure.Value.Configure();
            }

            ConfigureCcf();

            // Called last here, after the flag is set and saved, so the registry value it writes
            // reads 1.
            SetServiceToStartAutomatically();


        }

        /// <summary>
        /// Registers with CCF and, when registration returns true, posts an informational message
        /// without a UI alert. Any failure is logged and swallowed so that enrollment and Start
        /// carry on.
        /// </summary>
        private void ConfigureCcf()
        {
            try
            {
                if (EvleviaCcf.EvleviaCcfCfg.RegisterEvleviaIntoCcf())
                {
                    var ccfRegisterMessage = "EvleviaCcfRegistered";
                    EvleviaMessage newEvleviaMessage = new EvleviaMessage();
                    newEvleviaMessage.Timestamp = DateTime.Now;
                    newEvleviaMessage.Message = ccfRegisterMessage;
                    newEvleviaMessage.ApplicationId = GlobalApplicationInfo.EvleviaUiGuid;
                    newEvleviaMessage.ApplicationName = GlobalApplicationInfo.ProductName;
                    newEvleviaMessage.EventId = (int)MessagesId.OperationCompletedSuccessfully;
                    newEvleviaMessage.ApplicationSeverityLevel = SeverityLevel.Info;

                    _messages.AddMessageWithNoUiAlert(newEvleviaMessage);
                }
            }
            catch (Exception exc)
            {
                EvleviaLogger.Instance.Error(exc, "Failed to register EVLEVIA Into CCF");
            }
        }

        /// <summary>
        /// SetConfiguredRegistryKey and StartUiAutomaticallyAferLogin catch their own errors. Only
        /// a failure in the delayed-start change or in SetNotifierIfNeeded therefore skips the
        /// later steps, and it is logged as critical without being rethrown.
        /// </summary>
        private void SetServiceToStartAutomatically()
        {
            try
            {
                EvleviaServiceController.SetServiceToStartAtDelayedStart();
                SetConfiguredRegistryKey();
                SetNotifierIfNeeded();
                StartUiAutomaticallyAferLogin();
            }
            catch (Exception exc)
            {
                _logger.Critical(exc);
                _logger.Critical("Failed to set service to start automatically");
            }
        }


        /// <summary>
        /// Writes a machine-wide Run value named SynoLor, so each login starts the launch-delay
        /// program with the UI path, -minimized and 60 as arguments. A failure such as a missing
        /// key is logged as critical.
        /// </summary>
        private void StartUiAutomaticallyAferLogin()
        {
            try
            {
                RegistryKey startupRegKey =
                    Registry.LocalMachine.OpenSubKey(
                        "Software\\\\Microsoft\\Windows\\CurrentVersion\\Run",
                        true);

                var delayedProgramPath = Path.Combine(BaseExecutablePath, "Service\\EVLEVIALaunchDelay.exe");
                var uiProgramPath = Path.Combine(BaseExecutablePath, "UI\\IntelSmallBusinessAdvantage.exe");
                // The value is the quoted delay program, then the UI path and -minimized inside
                // one pair of quotes, then 60; the delay program receives them as two arguments.
                startupRegKey.SetValue("SynoLor", "\"" + delayedProgramPath + "\" \"" + uiProgramPath + " -minimized\" 60");
                startupRegKey.Close();
            }
            catch (Exception exc)
            {
                _logger.Critical(exc);
                _logger.Critical("Failed to set ui to start automatically");
            }
        }

        /// <summary>
        /// Removes the SynoLor Run value written by StartUiAutomaticallyAferLogin. A missing value
        /// or key makes this throw, and the exception is logged and ignored.
        /// </summary>
        private void StopEvleviaFromStartingAutomaticallyAferLogin()
        {
            try
            {
                RegistryKey startupRegKey =
                    Registry.LocalMachine.OpenSubKey(
                        "Software\\\\Microsoft\\Windows\\CurrentVersion\\Run",
                        true);

                startupRegKey.DeleteValue("SynoLor");
                startupRegKey.Close();
            }
            catch (Exception exc)
            {
                _logger.Critical(exc);
                _logger.Critical("Failed to set ui to start automatically");
            }
        }

        /// <summary>
        /// Mirrors ServiceConfigured into a ServiceConfigured value (1 or 0, stored as DWORD
        /// because an int is passed) under the product's HKLM key. The key is created when
        /// OpenSubKey returns null, and errors are only logged.
        /// </summary>
        private void SetConfiguredRegistryKey()
        {
            try
            {
                RegistryKey configuredRegKey =
                    Registry.LocalMachine.OpenSubKey(
                        "Software\\Intel\\Intel(R) Small Business Advantage",
                        true);


                if (configuredRegKey == null)
                {
                    configuredRegKey = Registry.LocalMachine.CreateSubKey("Software\\Intel\\Intel(R) Small Business Advantage");
                }

                configuredRegKey.SetValue("ServiceConfigured", ServiceConfigured ? 1 : 0);
                configuredRegKey.Close();
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
            }
        }

        /// <summary>
        /// Provisions the firmware through Enroll with a fresh random admin account and the service
        /// account. Incomplete service credentials (null, empty user, or null password) are
        /// replaced by the fixed user name with a random 16-character password, and because the
        /// parameter is ref, the caller receives the credentials actually used. The admin
        /// credentials exist only for this call, and a non-Success status is logged and thrown as
        /// FwException.
        /// </summary>
        private void ConfigureFw(ref Credentials serviceFwCredentials)
        {
            if (serviceFwCredentials == null || StringUtils.IsNullOrEmpty(serviceFwCredentials.User) || serviceFwCredentials.Password == null)
            {
                serviceFwCredentials = new Credentials("SBAAMTUser",
                    SecurityUtilsUnsafe.GenerateRandomStrongPassword(DefaultFwPasswordLength));
            }

            Credentials amtAdmin = new Credentials("admin", SecurityUtilsUnsafe.GenerateRandomStrongPassword(DefaultFwPasswordLength));
            Status result = EvleviaFwManager.Enroll(amtAdmin, serviceFwCredentials);
            if (result != Status.Success)
            {
                _logger.SupportInfo(string.Format(SupportInfo.FWProvisionFails, result));
                throw new FwException((uint)result);
            }
        }

        /// <summary>
        /// Unconfigures the firmware and, on success, blocks the calling thread for 6 seconds, so a
        /// following ConfigureFw or VerifyAccount starts only after that pause. A failure throws
        /// FwException without pausing.
        /// </summary>
        private void UnconfigureFw()
        {
            Status result = EvleviaFwManager.UnConfigure();
            if (result != Status.Success)
            {
                throw new FwException((uint)result);
            }

            Thread.Sleep(6000);
        }

        /// <summary>
        /// Checks that the firmware can be enrolled as asked, and the machine check runs first and
        /// can end the process. Integrated and NotApproved return early because the firmware is not
        /// reprovisioned in those modes. Otherwise, admin-control provisioning is rejected and the
        /// firmware's configured state is compared with desiredFwState; matching states pass.
        /// </summary>
        private void VerifyEvleviaMachineAndFwConfigurationState(bool desiredFwState, bool forceFwConfiguration)
        {
            IsEvleviaMachineOrDie();

            if (IntegrationMode == IntegrationMode.Integrated || IntegrationMode == IntegrationMode.NotApproved)
            {
                return;
            }

            SynoLor.ProvisioningMode provisioningMode;
            Status result = EvleviaFwManager.GetProvisioningMode(out provisioningMode);
            if (result != Status.Success)
            {
                throw new FwException((uint)result);
            }

            if (provisioningMode == ProvisioningMode.ProvisionedInAdminControl)
            {
                throw new ProvisioningModeException(MessagesId.ProductProvisionedInCCMMode);
            }

            bool curFwState;
            result = EvleviaFwManager.IsFwConfigured(out curFwState);
            if (result != Status.Success)
            {
                throw new FwException((uint)result);
            }

            // Example: desiredFwState true (a firmware password was supplied) with curFwState
            // false throws here, while true with true passes unchanged.
            if (!curFwState && desiredFwState)
            {
                throw new InvalidOperationException(
                    LocalizedMessages.GetMessage(MessagesId.WantToEnrollUsingAMTUserButFwOwner));
            }

            // Configured firmware with new credentials wanted: force unconfigures it and returns,
            // and without force the caller is refused.
            if (curFwState && !desiredFwState)
            {
                if (forceFwConfiguration)
                {
                    UnconfigureFw();
                    return;
                }

                throw new InvalidOperationException(
                    LocalizedMessages.GetMessage(MessagesId.WantToEnrollUsingNewAMTUserBetButFwOwned));
            }
        }

        /// <summary>
        /// A failed query throws FwException instead of returning false; IsEvleviaMachineOrDie
        /// treats both outcomes the same way.
        /// </summary>
        public bool IsEvleviaMachine()
        {
            bool isEvlevia;
            Status result = EvleviaFwManager.IsEvleviaMachine(out isEvlevia);
            if (result != Status.Success)
            {
                throw new FwException((uint)result);
            }

            return isEvlevia;
        }

        public bool IsVProMachine()
        {
            bool isVPro = false;
            Status result = EvleviaFwManager.IsVProMachine(out isVPro);
            if (result != Status.Success)
            {
                throw new FwException((uint)result);
            }

            return isVPro;
        }

        /// <summary>
        /// Both read the user record inside the enrolled ServiceCredentials.
        /// </summary>
        public bool IsManager()
        {
            return _enrollmentData.ServiceCredentials.MyEvleviaUser.IsManager;
        }

        public string GetComputerName()
        {
            return _enrollmentData.ServiceCredentials.MyEvleviaUser.Name;
        }


        /// <summary>
        /// Checks a password under the password session locker. The session time stamp is reset
        /// first, even when the service is unconfigured and the call then throws. A match closes
        /// the session and a mismatch is counted through HandleInvalidFieldValue, where isEmpty
        /// tells the locker whether the attempt was blank (a null or zero-length SecureString).
        /// </summary>
        public bool IsServicePasswordOK(SecureString servicePassword)
        {
            // Locking on the locker serializes concurrent attempts, so each reset, check and count
            // happens as one step.
            lock (_pwdSessionLocker)
            {
                var isEmpty = servicePassword == null || servicePassword.Length == 0;

                _pwdSessionLocker.ResetSessionTimeStamp(isEmpty);

                if (!ServiceConfigured)
                {
                    throw new ServiceNotConfiguredException();
                }

                var result = _enrollmentData.ServiceCredentials.IsServicePasswordOK(ref servicePassword);
                if (result)
                {
                    _pwdSessionLocker.CloseSession();
                }
                else
                {
                    _pwdSessionLocker.HandleInvalidFieldValue(isEmpty);
                }

         
        

                return result;
            }

        }

        /// <summary>
        /// Needs the current password, administrator rights and a configured service. A failed save
        /// is only logged, and the re-enrollment message is posted only when the new password
        /// differs from the current one.
        /// </summary>
        public void ChangeServicePassword(SecureString newServicePassword, SecureString currentServicePassword, bool isManager, string computerName)
        {
            ValidateAccess(currentServicePassword, true, true, true);
            
            _enrollmentData.ServiceCredentials.ChangePassword(currentServicePassword, newServicePassword, isManager, computerName);

            try
            {
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
            }

            if (!SecurityUtilsUnsafe.SecureStringEqual(newServicePassword, currentServicePassword))
            {
                _messages.AddMessageWithProductNameAsTitle(MessagesId.EvleviaReEnrolmentMessage);
            }
        }

        /// <summary>
        /// Applies imported security data to an already configured service; ImportData has already
        /// chosen this path, and no access check is made here. The message is addressed to both the
        /// remote and the local user.
        /// </summary>
        private void ChangeSecurityData(SecData secData)
        {
            _enrollmentData.ServiceCredentials.ChangeSecurityData(secData);

            try
            {
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
            }
            _messages.AddMessageWithProductNameAsTitle(AlertDestination.RemoteAndLocalUser, MessagesId.EvleviaReEnrolmentMessage);
        }

        /// <summary>
        /// Resets the password through the remediation answer; it needs administrator rights and a
        /// configured service, but not the old password. The new password is stored before
        /// GenerateRSA runs with it, and a failed save is only logged.
        /// </summary>
        public void ResetServicePassword(SecureString newServicePassword, SecureString remediationAnswer)
        {
            // validate caller is administrator
            ValidateAccess(null, false, true, true);

            if (!_enrollmentData.ServiceCredentials.CheckRemediationAnswer(remediationAnswer))
            {
                throw new System.UnauthorizedAccessException();
            }

            _enrollmentData.ServiceCredentials.ServicePassword = newServicePassword;
            _enrollmentData.ServiceCredentials.GenerateRSA(newServicePassword);

            try
            {
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
            }

            _messages.AddMessageWithProductNameAsTitle(MessagesId.EvleviaReEnrolmentMessage);
        }

        /// <summary>
        /// Replaces the remediation question and answer after the full password, admin and
        /// configured checks; a failed save is only logged.
        /// </summary>
        public void ResetRemediationInfo(SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer)
        {
            // validate caller has the right password
            ValidateAccess(servicePassword, true, true, true);

            _enrollmentData.ServiceCredentials.RemediationAnswer = remediationAnswer;
            _enrollmentData.ServiceCredentials.RemediationQuestion = remediationQuestion;

            try
            {
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
            }

            _messages.AddMessageWithProductNameAsTitle(MessagesId.CredentialsChangedSuccessfully);
        }

        /// <summary>
        /// Follows the same pattern as IsServicePasswordOK, using the remediation locker. It adds
        /// an admin and configured check after the time stamp reset, and if that check throws, the
        /// attempt is not counted.
        /// </summary>
        public bool IsRemediationAnswerOk(SecureString remediationAnswer)
        {
            lock (_remedAnswerSessionLocker)
            {
                var isEmpty = remediationAnswer == null || remediationAnswer.Length == 0;

                _remedAnswerSessionLocker.ResetSessionTimeStamp(isEmpty);

                if (!ServiceConfigured)
                {
                    throw new ServiceNotConfiguredException();
                }

                ValidateAccess(null, false, true, true);


                var result = _enrollmentData.ServiceCredentials.CheckRemediationAnswer(remediationAnswer);
                if (result)
                {
                    _remedAnswerSessionLocker.CloseSession();
                }
                else
                {
                    _remedAnswerSessionLocker.HandleInvalidFieldValue(isEmpty);
                }

             
                return result;
            }
        }

        /// <summary>
        /// Tears down enrollment in a fixed order. It checks access with the password, tells each
        /// IUnconfigure part to unconfigure, and unconfigures the firmware only in Normal or
        /// Integrating. It then replaces the enrollment data and clears messages, scheduled tasks,
        /// the Run value and discovery-zone handlers. Finally it clears the configured flag and the
        /// stored data.
        /// </summary>
        public void UnconfigureService(SecureString servicePassword)
        {
            ValidateAccess(servicePassword, true, true, true);

            foreach (var configure in _unconfigure)
            {
                configure.Value.Unconfigure();
            }

            if (IntegrationMode == IntegrationMode.Normal || IntegrationMode == IntegrationMode.Integrating)
            {
                UnconfigureFw();
            }

            // From here on, ServiceConfigured and IntegrationMode read the new default
            // EnrollmentData, so the later ServiceConfigured = false writes into that instance.
            _enrollmentData = new EnrollmentData();

            _messages.Unconfigure();

            UnScheduleSelf();

            UnScheduleNotifier();

            StopEvleviaFromStartingAutomaticallyAferLogin();
            DiscoveryZoneHandler.RemoveDZHandlers();

            ServiceConfigured = false;

            _serviceData.Clear();
        }

        /// <summary>
        /// Saves the ignore flag, then routes the message by application id. The service manager's
        /// own messages are handled here, a built-in application gets its own IgnoreMessage call,
        /// and any other id goes to the ISV manager. The result is Success whenever no exception is
        /// thrown.
        /// </summary>
        public int IgnoreMessage(EvleviaMessage message, bool ignore)
        {
            this._messages.SaveMessage(message, ignore);

            if (message.ApplicationId == Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId)
            {
                var eventId = (MessagesId) message.EventId;
                // Un-ignoring PowerSchemeModified reruns the power package check with showMessage
                // false, and ignoring it posts the Nothing message at Success severity.
                if (eventId == MessagesId.PowerSchemeModified)
                {
                    if (!ignore)
                    {
                        GetPowerPackage(false);
                    }
                    else
                    {
                        _messages.AddMessageWithProductNameAsTitle(MessagesId.Nothing, MessagesId.Nothing, SeverityLevel.Info, SeverityLevel.Success);
                    }
                }
            }
            else
            {
                var app = _applications.FirstOrDefault(a => a.Value.ApplicationId == message.ApplicationId);
                if (app != null)
                {
                    app.Value.IgnoreMessage(message.ApplicationId.ToString(), message.ApplicationName,
                        (int) message.ApplicationSeverityLevel, message.EventId, (int) message.EventSeverityLevel,
                        message.EventTitle, message.Message, message.EventSubId, ignore);
                }
                else
                {
                    _isvManager.IgnoreMessage(message);
                }
            }

            if (ignore)
            {
                _logger.SupportInfo(SupportInfo.IgnoreMessageSuccess);
            }

            return (int) EvleviaReturnedStatus.Success;
        }

        /// <summary>
        /// Forwards the call to the built-in application with that id. An unknown id does nothing
        /// and still reports Success, and ISV applications are not consulted.
        /// </summary>
        public int Repair(Guid appId, MessagesId eventid, string eventSubId)
        {
            var app = _applications.FirstOrDefault(a => a.Value.ApplicationId == appId);
            if (app != null)
            {
                app.Value.Repair(eventid, eventSubId);
            }
            return (int) EvleviaReturnedStatus.Success;
        }

        /// <summary>
        /// Checks admin rights and configuration, then checks that the ISV application is
        /// registered and that the password matches that application's own password. The service
        /// password is not checked because passwordRequired is false, so WrongPassword cannot occur
        /// and has no case below.
        /// </summary>
        public void ValidateIsvAccess(string applicationId, SecureString password)
        {
            AccessViolationCause accessViolationCause;
            if (!TryValidateAccess(password, false, true, true, out accessViolationCause))
            {
                switch (accessViolationCause)
                {
                    case AccessViolationCause.NotAdmin:
                        throw new UnauthorizedAccessException(LocalizedMessages.GetMessage(MessagesId.PermissionDenied));
                    case AccessViolationCause.ServiceNotConfigured:
                        throw new ServiceNotConfiguredException();
                }
            }

            if (!IsIsvApplicationExist(applicationId))
            {
                throw new AppDoesntExistException();
            }

            if (!IsvPasswordOk(applicationId, password))
            {
                throw new UnauthorizedAccessException(LocalizedMessages.GetMessage(MessagesId.WrongPassword));
            }
        }

        public void ValidateServiceReady()
        {
            if (!_isServiceReady)
            {
                throw new ServiceNotReadyException();
            }
        }

        private bool IsvPasswordOk(string applicationId, SecureString secureString)
        {
            return (_enrollmentData.ServiceCredentials.IsIsvPasswordOK(applicationId, ref secureString));
        }

        private bool IsIsvApplicationExist(string applicationId) 
        {
            return _enrollmentData.ServiceCredentials.IsIsvAppExists(applicationId); 

        }

        /// <summary>
        /// Moves between integration modes under _syncIntegrationTimer. ValidateMode checks the
        /// transition, and the timer is armed for Integrating and removed otherwise. Firmware
        /// credentials are then adjusted for the new mode, and only after that is the mode stored,
        /// so an exception before that point leaves the stored mode as it was. The outcome message
        /// is posted after the lock is released.
        /// </summary>
        public void SetIntegrationMode(IntegrationMode integrationMode)
        {
            _logger.Verbose("Setting IntegrationMode to " + integrationMode);
            lock(_syncIntegrationTimer)
            {
              ValidateMode(integrationMode);

              if (integrationMode == IntegrationMode.Integrating)
              {
                  SetIntegrationTimer(IntegrationInterval);
              }
              else
              {
                  RemoveIntegrationTimer();
              }

              // NotApproved keeps a credentials object but blanks it to an empty user with a null
              // password.
              if (integrationMode == IntegrationMode.NotApproved &&
                  _enrollmentData.ServiceCredentials != null &&
                  _enrollmentData.ServiceCredentials.FwCredentials != null)
              {
                  _enrollmentData.ServiceCredentials.FwCredentials = new Credentials(string.Empty, null);
              }

              // Returning to Normal while configured takes the firmware back. The stored
              // credentials are dropped, configured firmware is unconfigured (with its 6-second
              // pause), and ConfigureFw, seeing null credentials, generates a new user and
              // password that are then stored.
              if (ServiceConfigured && integrationMode == IntegrationMode.Normal)
              {
                  _logger.Verbose("Taking back control on ME");
                  if (_enrollmentData.ServiceCredentials != null && _enrollmentData.ServiceCredentials.FwCredentials != null)
                  {
                      _enrollmentData.ServiceCredentials.FwCredentials = null;
                  }
                  if (this.FwConfigured)
                  {
                      _logger.Verbose("Unconfiguring ME to take control");
                      this.UnconfigureFw();
                  }
                  Credentials serviceFwCredentials = _enrollmentData.ServiceCredentials.FwCredentials;
                  _logger.Verbose("Configuring ME with " + (serviceFwCredentials != null && serviceFwCredentials.User != null ? serviceFwCredentials.User : "New user"));
                  ConfigureFw(ref serviceFwCredentials);
                  _enrollmentData.ServiceCredentials.FwCredentials = serviceFwCredentials;
                  _logger.Verbose("ME configured with " + (serviceFwCredentials != null && serviceFwCredentials.User != null ? serviceFwCredentials.User : "New user"));
              }

              // Integrated requires the firmware to accept the stored integration account. The
              // expected power package is AdminControl on platforms with PlatformAdminVcm and the
              // other control package elsewhere, and a rejection throws before the mode changes.
              if (integrationMode == IntegrationMode.Integrated)
              {
                  bool isPAV = PlatformFeatureManager.Instance.HasFeature(PlatformFeature.PlatformAdminVcm);
                  PowerPackage hintedPackage = isPAV ? PowerPackage.AdminControl : PowerPackage.IntelAmtControl;

                  Status result = EvleviaFwManager.VerifyAccount(_enrollmentData.ServiceCredentials.FwCredentials, hintedPackage);
                  if (result != Status.Success)
                  {
                      _logger.Error("Cannot set integration account: " + result);
                      throw new UnauthorizedAccessException();
                  }
              }


              IntegrationMode = integrationMode;

              // After entering Integrated or Normal on a configured service, firmware time is
              // synced and each built-in application is told to Recover.
              if (ServiceConfigured)
              {
                  if (integrationMode == IntegrationMode.Integrated ||
                      integrationMode == IntegrationMode.Normal)
                  {
                      _logger.Verbose("Synching time in SetIntegrationMode()");
                      this.SyncFwTime();
                      foreach (Lazy<IApplication> app in _applications)
                      {
                          _logger.Verbose("Recovering app " + app.Value);
                          app.Value.Recover();
                      }
                  }
              }

              

              try
              {
                  _serviceData.Save();
              }
              catch (Exception ex)
              {
                  _logger.Error(ex, SupportInfo.SavingServiceDataFails);
              }

            }

            _messages.AddMessageWithProductNameAsTitle(IntegrationMessages[integrationMode]);
        }

        public void GetIntegrationMode(out IntegrationMode integrationMode)
        {
            integrationMode = IntegrationMode;
        }

        /// <summary>
        /// Allowed only for administrators and only while Integrating; the realms come straight
        /// from the firmware manager, and a failed query throws FwException.
        /// </summary>
        public void GetRequiredRealms(out List<Realm> realms)
        {
            if (!ProcessUtils.IsUserAdmin)
            {
                throw new UnauthorizedAccessException();
            }

            if (IntegrationMode != IntegrationMode.Integrating)
            {
                throw new InvalidOperationException();
            }

            Status result = EvleviaFwManager.GetRequiredRealms(out realms);
            if (result != Status.Success)
            {
                throw new FwException((uint)result);
            }
        }


        /// <summary>
        /// Stores the account the firmware is to be controlled through during integration. The
        /// firmware must first accept it, with the same power package hint that SetIntegrationMode
        /// uses, and a failed save is only logged.
        /// </summary>
        public void SetIntegrationAccount(string userName, SecureString password)
        {
            if (IntegrationMode != IntegrationMode.Integrating)
            {
                _logger.Error("SetIntegrationAccount allowed only when integrating");
                throw new InvalidOperationException();
            }

            Credentials cred = new Credentials(userName, password);
            bool isPAV = PlatformFeatureManager.Instance.HasFeature(PlatformFeature.PlatformAdminVcm);
            PowerPackage hintedPackage = isPAV ? PowerPackage.AdminControl : PowerPackage.IntelAmtControl;

            Status result = EvleviaFwManager.VerifyAccount(cred, hintedPackage);
            if (result != Status.Success)
            {
                _logger.Error("Cannot set integration account: " + result);
                throw new UnauthorizedAccessException();
            }

            _enrollmentData.ServiceCredentials.FwCredentials = cred;
            try
            {
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
            }
        }

        /// <summary>
        /// Backed by the enrollment data, so the mode is persisted with it and falls back to the
        /// default of a new EnrollmentData after UnconfigureService.
        /// </summary>
        public IntegrationMode IntegrationMode
        {
            get { return _enrollmentData.VproInteropData.IntegrationMode; }
            private set { _enrollmentData.VproInteropData.IntegrationMode = value; }
        }

        /// <summary>
        /// Refuses work while the firmware is Integrating or NotApproved; Normal and Integrated
        /// pass.
        /// </summary>
        public void ValidateIntegrationMode()
        {
            if (IntegrationMode == IntegrationMode.Integrating)
            {
                _logger.Error("Cannot complete the operation because the fw is in integration state");
                throw new EVLEVIAException(MessagesId.WrongMeState);
            }
            if (IntegrationMode == IntegrationMode.NotApproved)
            {
                _logger.Error("Cannot complete the operation because the fw is in an incompatible state");
                throw new EVLEVIAException(MessagesId.IncompatibleMeState);
            }
        }

        /// <summary>
        /// Allowed transitions: any other mode may move to Normal. Any other mode may move to
        /// Integrating, but only on a machine that passes both machine checks. Integrated and
        /// NotApproved may be entered only from Integrating, and Integrated also needs complete
        /// firmware credentials. For example, Integrating to Integrated with a stored account
        /// passes, while Normal to Integrated and Normal to Normal both throw ArgumentException.
        /// </summary>
        private void ValidateMode(IntegrationMode newMode)
        {
            if (newMode == IntegrationMode.Integrated)
            {
                Credentials fwCredentials = _enrollmentData.ServiceCredentials.FwCredentials;
                if (fwCredentials == null || StringUtils.IsNullOrEmpty(fwCredentials.User) || fwCredentials.Password == null)
                {
                    _logger.Error("Fw credentials account cannot be null or empty on integrated mode");
                    throw new ArgumentException("IntegrationMode");
                }
            }

            switch (newMode)
            {
                case IntegrationMode.Normal:
                    if (IntegrationMode == IntegrationMode.Normal)
                    {
                        _logger.Error("Already not integrated");
                        throw new ArgumentException("IntegrationMode");
                    }
                    break;
                case IntegrationMode.Integrating:
                    if (IntegrationMode == IntegrationMode.Integrating)
                    {
                        _logger.Error("Already in integration");
                        throw new ArgumentException("IntegrationMode");
                    }
                    if (!IsEvleviaMachine() || !IsVProMachine())
                    {
                        _logger.Error("FW is either not EVLEVIA or not vPro");
                        throw new PlatformNotSupportedException(LocalizedMessages.GetMessage(MessagesId.MachineNotSupportIntegrationMode));
                    }
                    break;
                case IntegrationMode.Integrated:
                case IntegrationMode.NotApproved:
                    if (IntegrationMode != IntegrationMode.Integrating)
                    {
                        _logger.Error("Integration not started");
                        throw new ArgumentException("IntegrationMode");
                    }
                    break;
                default:
                    _logger.Error("Unknown integration mode");
                    throw new ArgumentException("IntegrationMode");

            }
            
        }

        /// <summary>
        /// Arms a one-shot timer and stores the deadline as now plus the interval, in ticks. For
        /// SetIntegrationMode(Integrating) the interval is 10 minutes, so the deadline is now plus
        /// 6,000,000,000 ticks.
        /// </summary>
        private void SetIntegrationTimer(TimeSpan interval )
        {
            _logger.Verbose("Setting Integration Timer to " + interval);
            // A negative interval means the deadline has passed, so the mode reverts to Normal
            // through SetIntegrationMode, which then removes any timer.
            if (interval.CompareTo(TimeSpan.Zero) < 0)
            {
                _logger.Error("Integration timer already expired - abandoning integration");
                if (this.IntegrationMode != IntegrationMode.Normal)
                {
                    this.SetIntegrationMode(IntegrationMode.Normal);
                }
                return;
            }
                       
            lock (this._syncIntegrationTimer)
            {
                _integrationTimer = new System.Timers.Timer(interval.TotalMilliseconds);
                _integrationTimer.Elapsed += new ElapsedEventHandler(OnIntegrationTimerElapsed);
                // AutoReset false makes the timer fire only once; the Elapsed handler runs on a
                // thread-pool thread.
                _integrationTimer.AutoReset = false;
                _integrationTimer.Start();
                this._enrollmentData.VproInteropData.IntegrationTimeout = (DateTime.Now + interval).Ticks;
                _logger.Verbose("Integration Timer was set to " + _enrollmentData.VproInteropData.IntegrationTimeout);
            }
        }

        /// <summary>
        /// Stops, unhooks and disposes the timer, if there is one, and zeroes the stored deadline
        /// so a restart does not rearm it unless the mode is still Integrating.
        /// </summary>
        private void RemoveIntegrationTimer()
        {
            lock (this._syncIntegrationTimer)
            {
                if (_integrationTimer != null)
                {
                    _integrationTimer.Stop();
                    _integrationTimer.Elapsed -= new ElapsedEventHandler(OnIntegrationTimerElapsed);
                    _integrationTimer.Dispose();
                    _integrationTimer = null;
                }
                this._enrollmentData.VproInteropData.IntegrationTimeout = 0;
            }          
        }


        /// <summary>
        /// Fires when the integration window runs out and reverts to Normal through the full
        /// SetIntegrationMode path, which retakes the firmware when the service is configured.
        /// </summary>
        private void OnIntegrationTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _logger.Error("Integration timer expired - abandoning integration");
            if (IntegrationMode != IntegrationMode.Normal)
            {
                SetIntegrationMode(IntegrationMode.Normal);
            }
        }
        
        
        
        /// <summary>
        /// Needs only a configured service; no password or admin check is made.
        /// </summary>
        public string GetRemediationQuestion()
        {
            if (!ServiceConfigured)
            {
                throw new ServiceNotConfiguredException();
            }

            return _enrollmentData.ServiceCredentials.RemediationQuestion;
        } 

        /// <summary>
        /// Returns the stored firmware password after the full access check, or null when no
        /// firmware credentials are stored.
        /// </summary>
        public SecureString GetFwUserPassword(SecureString servicePassword)
        {
            ValidateAccess(servicePassword, true, true, true);

            if (_enrollmentData.ServiceCredentials.FwCredentials == null)
            {
                return null;
            }

            return _enrollmentData.ServiceCredentials.FwCredentials.Password;
        }

        /// <summary>
        /// Throwing form of TryValidateAccess. Not-admin and wrong-password causes become
        /// UnauthorizedAccessException with a localized message, and an unconfigured service
        /// becomes ServiceNotConfiguredException.
        /// </summary>
        public void ValidateAccess(SecureString servicePassword, bool passwordRequired, bool adminRequired, bool serviceConfiguredRequired)
        {
            AccessViolationCause accessViolationCause;
            if (!TryValidateAccess(servicePassword, passwordRequired, adminRequired, serviceConfiguredRequired, out accessViolationCause))
            {
                switch (accessViolationCause)
                {
                    case AccessViolationCause.NotAdmin:
                        throw new UnauthorizedAccessException(LocalizedMessages.GetMessage(MessagesId.PermissionDenied));
                    case AccessViolationCause.WrongPassword:
                        throw new UnauthorizedAccessException(LocalizedMessages.GetMessage(MessagesId.WrongPassword));
                    case AccessViolationCause.ServiceNotConfigured:
                        throw new ServiceNotConfiguredException();
                }
            }
        }

        /// <summary>
        /// Clears the update flag and sets the last check time to DateTime.MinValue written in
        /// invariant culture, then saves. Any failure, including in the save, is logged and
        /// swallowed.
        /// </summary>
        public void ZeroLastUpdateDate()
        {
            try
            {
                _logger.Info("Zeroing the last update date, Last Check for update was at: " + _updateData.LastCheckForUpdate);
                _updateData.UpdateAvailable = false;
                _updateData.LastCheckForUpdate = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, SupportInfo.SavingServiceDataFails);
            }
        }


        /// <summary>
        /// No update source is part of this service: a check records its time and answers what is
        /// known.
        /// </summary>
        public bool CheckForUpdate()
        {
            // The static lock serializes concurrent checks, so the time stamp write and the save
            // of one call finish before the next call starts.
            lock (SynchRootForCheckForUpdate)
            {
                _updateData.LastCheckForUpdate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                try
                {
                    _serviceData.Save();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, SupportInfo.SavingServiceDataFails);
                }
                return _updateData.UpdateAvailable;
            }
        }

        public bool IsUpdateAvailable()
        {
            return _updateData.UpdateAvailable;
        }

        /// <summary>
        /// The culture is switched before anything is stored, so an unknown tag throws from the
        /// CultureInfo constructor and changes nothing. The tag goes into the enrollment data
        /// without a save here, and ResetData reloads application data in the new culture.
        /// </summary>
        public void SwitchServiceCulture(string languageTag)
        {
            _logger.Verbose("Switching service culture to " + languageTag);
            LocalizedMessages.Culture = new CultureInfo(languageTag);
            _enrollmentData.LastKnownCulture = languageTag;
            ResetData();

        }

        /// <summary>
        /// Reloads global and application data. The first argument to LoadApplicationData is true
        /// while Windows setup has not reached the complete image state.
        /// </summary>
        private void ResetData()
        {
            GlobalApplicationInfo.ResetData();
            this._applicationConfigurationManager.LoadApplicationData(!this.PassedOOBE(), this.ServiceConfigured);
        }

        /// <summary>
        /// Checks configuration, then the password, then administrator rights, and stops at the
        /// first failure. The password check goes through IsServicePasswordOK, so each failed
        /// password here is also counted by the password session locker. Example: an unconfigured
        /// service given a wrong password reports ServiceNotConfigured, and the password is never
        /// tried.
        /// </summary>
        public bool TryValidateAccess(SecureString servicePassword, bool passwordRequired, bool adminRequired, bool serviceConfiguredRequired, out AccessViolationCause accessViolationCause)
        {
            accessViolationCause = AccessViolationCause.None;

            if (serviceConfiguredRequired)
            {
                if (!ServiceConfigured)
                {
                    accessViolationCause = AccessViolationCause.ServiceNotConfigured;
                    return false;
                }

            }
            if (passwordRequired)
            {
                if (!IsServicePasswordOK(servicePassword))
                {
                    accessViolationCause = AccessViolationCause.WrongPassword;
                    return false;
                }
            }

            if (adminRequired)
            {
                if (!WindowsUtils.IsUserAdmin())
                {
                    accessViolationCause = AccessViolationCause.NotAdmin;
                    return false;
                }
            }


            return true;
        }

        public ServiceCredentials Credentials
        {
            get { return _enrollmentData.ServiceCredentials; }
        }


        /// <summary>
        /// Pairs each application id with its severity. ISV carousel entries that have a guid and
        /// are not Empty come first, parsed with new Guid, followed by every built-in application.
        /// </summary>
        public IEnumerable<KeyValuePair<Guid, SeverityLevel>> ApplicationState()
        {
            List<KeyValuePair<Guid, SeverityLevel>> rc = _isvManager
                .EnumerateIsvCarouselApplications()
                .Where(app => app.Guid != null && !app.Empty)
                .Select(app => new KeyValuePair<Guid, SeverityLevel>(new Guid(app.Guid), (SeverityLevel) app.SeverityLevel))
                .ToList();
        
            rc.AddRange(_applications.Select(app => 
                new KeyValuePair<Guid, SeverityLevel>(app.Value.ApplicationId, app.Value.SeverityLevel)));


            return rc;
        }

       

        /// <summary>
        /// Builds the same ISV-then-built-in list keyed by id string, with name and severity. It
        /// then serializes the list and wraps it in an XML document tagged with this assembly's
        /// product version.
        /// </summary>
        public string GetApplicationsStatus()
        {
            IsvSdkApplicationsStatus applicationsStatus = new IsvSdkApplicationsStatus();

            foreach (IsvUIApplication app in this._isvManager.EnumerateIsvCarouselApplications().Where(app => app.Guid != null && !app.Empty))
            {
                applicationsStatus.ApplicationsStatus.Add(
                    app.Guid, new IsvApplicationNameStatusPair(app.ApplicationName, (MessageSeverityLevel)app.SeverityLevel));
            }

            foreach (Lazy<IApplication> application in this._applications)
            {
                applicationsStatus.ApplicationsStatus.Add(
                    application.Value.ApplicationId.ToString(), new  IsvApplicationNameStatusPair(application.Value.Name, (MessageSeverityLevel)application.Value.SeverityLevel));
            }
            string serializedAppsStatuses = StringSerializer.SerializeObject(applicationsStatus);

            return StringSerializer.GetXmlDocumentWithVersionString(serializedAppsStatuses, FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion);
        }

        
        /// <summary>
        /// Disposes the timers only on an explicit Dispose. The finalizer path just marks the
        /// instance disposed, as other managed objects may already have been finalized, and later
        /// calls return at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
 
            if (disposing)
            {                
                 if (_isConfiguredTimer != null)
                {
                    _isConfiguredTimer.Dispose();
                    _isConfiguredTimer = null;
                }
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }

                if (this._integrationTimer != null)
                {
                    this._integrationTimer.Dispose();
                    this._integrationTimer = null;
                }
            }
            this._disposed = true;
        }

        public void Dispose()
        {        
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ServiceManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// As an IOnTimeChange part, a configured service pushes the new time to the firmware,
        /// while an unconfigured one ignores the event.
        /// </summary>
        public void OnTimeChange(object sender, EventArgs e)
        {
             if(!ServiceConfigured)
            {
                return;
            }

            _logger.Verbose("Synching time in OnTimeChange()");
            SyncFwTime();
        }

        /// <summary>
        /// Fills the four version parts through the firmware manager; a failure is logged as a
        /// warning and reported as false instead of thrown.
        /// </summary>
        bool GetHeciVersion(ref uint major, ref uint minor, ref uint hotfix, ref uint build)
        {
            var fwRes = EvleviaFwManager.GetHeciVersion(ref major, ref minor, ref hotfix, ref build);
            if (fwRes != Status.Success)
            {
                _logger.Log(LoggingLevel.Warning, string.Format(SupportInfo.CheckRequiredDriverUpdateFailed, fwRes));
                return false;
            }
            _logger.Log(LoggingLevel.Verbose, "Got Heci version successfully");
            return true;
        }

        /// <summary>
        /// Sets firmware time using the stored firmware credentials, retrying through
        /// FwOperationRetryer with 5 attempts and a 20-second timeout. A final failure is only
        /// logged, so callers carry on.
        /// </summary>
        void SyncFwTime()
        {
            var credentials = this.Credentials.FwCredentials;
            var fwRes = FwOperationRetryer.RetryIfFail("SynchNetworkTime", () => EvleviaFwManager.SynchNetworkTime(credentials), this._fwRetryTimeout, FwNumOfRetries, _logger);
            if (fwRes != Status.Success)
            {
                _logger.Log(LoggingLevel.Warning, string.Format(SupportInfo.SynchFwTimerFails, fwRes));
                return;
           }

            _logger.Log(LoggingLevel.Verbose, "Synch FW time successfully");
        }

        /// <summary>
        /// Clears readiness, starts the event log and task scheduler services, and starts a hidden
        /// window on its own thread. Then, in order: firmware checked and repaired, upgrade steps,
        /// power package check, time sync, discovery-zone setup, configuration, scheduled tasks,
        /// registry flags, shutdown timer, driver reminder, device id and CCF registration.
        /// </summary>
        public override void Start()
        {
            _isServiceReady = false;
            // The task scheduler service is started only when starting the event log service
            // returns true.
            if(WindowsServiceAPIs.StartService(WindowsServiceAPIs.EventLogServiceName, 1))
            {
                WindowsServiceAPIs.StartService(WindowsServiceAPIs.TaskSchedulerServiceName, 1);
            }

            if (WindowsPowerManagement.ConnectedStandByEnabled)
            {
                // Application.Run gives the hidden form its own message loop on this thread. The
                // monitor callback is passed only when connected standby is enabled.
                this._timeWatcherThread = new Thread(()=>System.Windows.Forms.Application.Run(new HiddenForm(CallAllOnTimeChange, MonitorOnChanged)));    
            }
            else
            {
                this._timeWatcherThread = new Thread(() => System.Windows.Forms.Application.Run(new HiddenForm(CallAllOnTimeChange, null)));                    
            }
            
            // Both lock objects are created before the thread starts, so callbacks from the form
            // never lock on null.
            this._timeWatcherThreadLock = new object();
            this._MonitorOnThreadLock = new object();


            this._timeWatcherThread.Start();

            // May reprovision the firmware or end the process; see CheckMeStatus.
            CheckMeStatus();

            PerformSettingUpgrade();

            // During Integrating the power package is still checked, but a mismatch posts the
            // Nothing message instead of the warning text.
            this.GetPowerPackage(IntegrationMode != IntegrationMode.Integrating);

            if (ServiceConfigured)
            {
                _logger.Verbose("Synching time in Start()");
                SyncFwTime();
            }

            DiscoveryZoneHandler.PrepareEvleviaToWorkWithDiscoveryZone();
            LoadConfiguration();
            SetNotifierIfNeeded();
            SetConfiguredRegistryKey();
            // Arms the five-minute shutdown timer only when the service is unconfigured.
            SetConfigurationTimer();
            SetSwKitUpdateIfNeeded();

            SaveDeviceIdIfNeed();

            if (ServiceConfigured && !EvleviaCcf.EvleviaCcfCfg.IsEvleviaRegistryToCcf())
            {
                ConfigureCcf();
            }
        }

        /// <summary>
        /// Keeps the ShouldUpdateSWkit DWORD in step with IsSwKitUpdateNeeded: an absent value or 0
        /// becomes 1 when an update is needed, and 1 is deleted once it is not. Other values are
        /// left alone. Nothing happens when driver reminders are turned off, and any exception is
        /// logged.
        /// </summary>
        private void SetSwKitUpdateIfNeeded()
        {
            if (GlobalApplicationInfo.DontRemindOnDriverUpdate)
            {
                return;
            }
            try
            {
                RegistryKey regKey = RegistryInterface.EvleviaRegistryKeyForWrite;
                if (regKey == null)
                {
                    EvleviaLogger.Instance.Warning(@"Can't open EVLEVIA registry Software\Intel\Intel(R) Small Business Advantage");
                    return;
                }

                object registryPathObj = regKey.GetValue("ShouldUpdateSWkit");

                // Equals(0) compares with a boxed int, which matches what a DWORD value reads back
                // as.
                if (registryPathObj == null || registryPathObj.Equals(0))
                {
                    if (IsSwKitUpdateNeeded())
                    {
                        regKey.SetValue("ShouldUpdateSWkit", 1, RegistryValueKind.DWord);
                    }
                }
                else if (registryPathObj.Equals(1) && !IsSwKitUpdateNeeded())
                {
                    EvleviaLogger.Instance.Verbose("Deleting \"ShouldUpdateSWkit\" registry value, because driver is ok.");
                    regKey.DeleteValue("ShouldUpdateSWkit");
                }

                regKey.Close();

            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }
        }

        private bool IsSwKitUpdateNeeded()
        {
            // If HECI is less than 9.0.20, SynoLor should launch its checker.             
            if (WindowsVersion.Version >= OperatingSystemVersion.Windows8 && !GlobalApplicationInfo.DontRemindOnDriverUpdate)
            {
                EvleviaLogger.Instance.Verbose("ServiceManager:IsSwKitUpdateNeeded - HECI check will be performed");
                uint heciMajor = 0;
                uint heciMinor = 0;
                uint heciHotfix = 0;
                uint heciBuild = 0;
                if (GetHeciVersion(ref heciMajor, ref heciMinor, ref heciHotfix, ref heciBuild))
                {
                    var heciVersion = StringUtils.HeciVersionFromUintsToString(heciMajor, heciMinor, heciHotfix, heciBuild);
                    EvleviaLogger.Instance.Verbose("ServiceManager:IsSwKitUpdateNeeded - Got HECI version. It is: " + heciVersion);

                    bool lessThanNinePointTwentyPointFive = false;

                    if (heciMajor < 9)
                        lessThanNinePointTwentyPointFive = true;

                    if (heciMajor == 9 && heciMinor == 0 && heciHotfix < 20)
                        lessThanNinePointTwentyPointFive = true;


                    // Of the versions reaching this branch, only major version 9 is written to
                    // HeciVersion, since anything below 9 skips the write; the write also needs
                    // the product key to open for writing.
                    if (lessThanNinePointTwentyPointFive)
                    {
                        if (heciMajor > 8)
                        {
                            RegistryKey regKey = RegistryInterface.EvleviaRegistryKeyForWrite;
                            if (regKey != null)
                            {
                                regKey.SetValue("HeciVersion", heciVersion, RegistryValueKind.String);
                                regKey.Close();
                            }
                        }
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public void SetServiceReady(bool status)
        {
            _isServiceReady = status;
        }

        /// <summary>
        /// Reads the UpgradedFromVersion string from the product key, keeps it as a Version and
        /// deletes the value, so only the first run after an upgrade sees it. A missing value gives
        /// null. A value that cannot be parsed, or any registry error, is logged and also gives
        /// null, and an unparsable value stays in the registry.
        /// </summary>
        public static void StartCheckUpgrade()
        {
            try
            {
                RegistryKey configurationRegKey =
                    Registry.LocalMachine.OpenSubKey(
                        "Software\\Intel\\Intel(R) Small Business Advantage",
                        true);

                if (configurationRegKey == null)
                {
                    EvleviaLogger.Instance.Warning("Can't open EVLEVIA registry Software\\Intel\\Intel(R) Small Business Advantage");
                }

                var prevVersion = configurationRegKey.GetValue("UpgradedFromVersion");
                if (prevVersion == null)
                {
                    UpgradedFromVersion = null;
                    return;
                }

                UpgradedFromVersion = new Version((string)prevVersion);
                EvleviaLogger.Instance.Info("start first time service is running after upgrade");
                configurationRegKey.DeleteValue("UpgradedFromVersion");
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                UpgradedFromVersion = null;
            }
        }

        /// <summary>
        /// Clears the upgrade marker, logging once when one was set.
        /// </summary>
        public static void EndCheckUpgrade()
        {
            if (UpgradedFromVersion != null)
            {
                EvleviaLogger.Instance.Info("End first time service is running after upgrade");
                UpgradedFromVersion = null;
            }

        }

        /// <summary>
        /// Runs upgrade-only steps when StartCheckUpgrade found a previous version; here that
        /// renames the firmware alarm clocks using the stored firmware credentials.
        /// </summary>
        private void PerformSettingUpgrade()
        {
            if (UpgradedFromVersion != null)
            {
                UpgradeClockAlaramNames(UpgradedFromVersion);
            }
        }

        void UpgradeClockAlaramNames(Version prevVersion)
        {
            SynoLor.Credentials serviceFwCredentials = this._enrollmentData.ServiceCredentials.FwCredentials;
            EvleviaFwManager.UpgradeEvleviaAlarmClockNames(serviceFwCredentials, prevVersion);
        }
        /// <summary>
        /// Ensures the product key holds an SBAdeviceId value, and a non-blank existing id is kept.
        /// A missing key or value makes the lookup throw, and the empty catch falls through to
        /// creating the key if needed and writing a new random Guid, stored as its string form.
        /// </summary>
        private void SaveDeviceIdIfNeed()
        {
            RegistryKey configurationRegKey;
            string deviceIdStr;
            try
            {
                configurationRegKey =
                    Registry.LocalMachine.OpenSubKey(
                        "Software\\Intel\\Intel(R) Small Business Advantage");
                deviceIdStr = configurationRegKey.GetValue("SBAdeviceId").ToString();
                if (!StringUtils.IsTrimmedStringNullOrEmpty(deviceIdStr))
                {
                    return;
                }
            }
            catch
            {
            }

            configurationRegKey =
                Registry.LocalMachine.CreateSubKey(
                    "Software\\Intel\\Intel(R) Small Business Advantage");

            if (configurationRegKey == null)
            {
                this._logger.Error("Couldn't save DeviceId to registry");
                return;
            }

            configurationRegKey.SetValue("SBAdeviceId", Guid.NewGuid());

                     
        }



        /// <summary>
        /// Loads application, UI and reseller UI settings, each told whether Windows setup is still
        /// incomplete and whether the service is configured, then saves. The first failure is
        /// logged and skips the remaining steps.
        /// </summary>
        private void LoadConfiguration()
        {
            try
            {
               
                this._applicationConfigurationManager.LoadApplicationData(!this.PassedOOBE(), this.ServiceConfigured);
                this._uiSettingsConfigurationManager.LoadUiSettingsData(!this.PassedOOBE(), this.ServiceConfigured);
                this._resellerUiSettingsConfigurationManager.LoadResellerUiSettingsData(!this.PassedOOBE(), this.ServiceConfigured);

                _serviceData.Save();

              
            }
            catch (Exception ex)
            {
                this._logger.Error("Ann error occur while trying to load the configuration data");
                this._logger.Error(ex);
            }
    
        }

        /// <summary>
        /// Only an unconfigured service gets the one-shot five-minute timer that ends the process.
        /// </summary>
        private void SetConfigurationTimer()
        {
            if (!ServiceConfigured)
            {
                lock (_syncIsConfiguredTimer)
                {
                    _isConfiguredTimer = new System.Timers.Timer(RunUnconfiguredInterval);  
                    _isConfiguredTimer.Elapsed += new ElapsedEventHandler(ConfigurationIntervalElapsed);
                    _isConfiguredTimer.AutoReset = false;
                    _isConfiguredTimer.Start();
                }
            }
        }

        /// <summary>
        /// Restarts the shutdown countdown: Stop then Start on a System.Timers.Timer begins a full
        /// new interval, so each call gives an unconfigured service another five minutes. Nothing
        /// happens when no timer is armed.
        /// </summary>
        public void UpdateTimer()
        {
            lock (_syncIsConfiguredTimer)
            {
                if (this._isConfiguredTimer != null)
                {
                    _logger.Verbose("resetting the timer");
                    this._isConfiguredTimer.Stop();
                    this._isConfiguredTimer.Start();
                }
            }
        }

        /// <summary>
        /// Disarms and disposes the shutdown timer. After the first call, later calls do nothing
        /// because of the null check under the lock.
        /// </summary>
        private void StopIsConfiguredTimer()
        {
            lock (_syncIsConfiguredTimer)
            {
                if (_isConfiguredTimer != null)
                {
                    _isConfiguredTimer.Stop();
                    _isConfiguredTimer.Elapsed -= new ElapsedEventHandler(ConfigurationIntervalElapsed);
                    _isConfiguredTimer.Dispose();
                    _isConfiguredTimer = null;
                }
            }
        }

        /// <summary>
        /// Runs once, five minutes after the timer was armed. The timer is released first, and if
        /// the service is still unconfigured, the process exits with code -1.
        /// </summary>
        private void ConfigurationIntervalElapsed(object sender, ElapsedEventArgs e)
        {
            StopIsConfiguredTimer();
            if (!ServiceConfigured)
            {
                _logger.SupportInfo("The service is not configured - shutting down");
                System.Environment.Exit(-1);
            }
        }

   

        /// <summary>
        /// Decides which scheduled task exists. A configured service needs neither task. An
        /// unconfigured one whose Windows setup is complete gets the notifier and loses the
        /// self-start task; before setup completes, it schedules the daily self-start task.
        /// </summary>
        private void SetNotifierIfNeeded()
        {
            if (this.ServiceConfigured)
            {
                this.UnScheduleNotifier();
                this.UnScheduleSelf();
                return;
            }

            if (this.PassedOOBE())
            {
                this.UnScheduleSelf();
                this.ScheduleNotifier();               
            }
            else
            {
                this.ScheduleSelf();                
            }
        }

        /// <summary>
        /// True when the setup ImageState value equals IMAGE_STATE_COMPLETE, ignoring case; a
        /// missing value compares as not equal.
        /// </summary>
        private bool PassedOOBE()
        {
            using (var configurationRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Setup\\State"))
            {
                return "IMAGE_STATE_COMPLETE".Equals(
                    ((string)configurationRegKey.GetValue("ImageState")), StringComparison.InvariantCultureIgnoreCase);
            }
        }

        private void ScheduleNotifier()
        {
            TaskSchedulerUtils.ScheduleTask(NotifierTask);
        }

        public void UnScheduleNotifier()
        {
            TaskSchedulerUtils.UnscheduleTask(NotifierTask);
        }

        private void ScheduleSelf()
        {
            TaskSchedulerUtils.ScheduleTask(ServiceTask);
        }

        public void UnScheduleSelf()
        {
            TaskSchedulerUtils.UnscheduleTask(ServiceTask);
        }

        /// <summary>
        /// Built fresh on each read, so ScheduleNotifier and UnScheduleNotifier describe the same
        /// task by name. It runs the notifier from the UI folder for a group logon at the limited
        /// run level. Its repeat and first-run delays come from the day counts in
        /// GlobalApplicationInfo, and it lets instances run in parallel.
        /// </summary>
        static TaskDataBase NotifierTask
        {
            get
            {
                return new TaskDataBase
                {
                    ActionPath = "\"" + Path.Combine(BaseExecutablePath, @"UI\EVLEVIA_Notifier.exe") + "\"",
                    Arguments = null,
                    LogonType = _TASK_LOGON_TYPE.TASK_LOGON_GROUP,
                    ProductName = GlobalApplicationInfo.ProductName,
                    TaskFrequencyInDays = GlobalApplicationInfo.IntervalBetweenNotificationsInDays,
                    TaskName = "Notifier",
                    TaskRunLevel = _TASK_RUNLEVEL.TASK_RUNLEVEL_LUA,
                    UserId = "S-1-5-32-545",
                    FirstRunDelayDays = GlobalApplicationInfo.DelayBeforeFirstNotificationInDays,
                    TaskInstancesPolicy = _TASK_INSTANCES_POLICY.TASK_INSTANCES_PARALLEL
                   
                };
            }
        }

        /// <summary>
        /// Daily task that runs net start with the service name as SYSTEM at the highest run level,
        /// so a service that ended itself while unconfigured is started again on the next run.
        /// </summary>
        static TaskDataBase ServiceTask
        {
            get
            {
                return new TaskDataBase
                
                {
                    ActionPath = "net",
                    Arguments = string.Format("start {0}", EvleviaServiceController.ServiceName),
                    LogonType = _TASK_LOGON_TYPE.TASK_LOGON_SERVICE_ACCOUNT,
                    ProductName = GlobalApplicationInfo.ProductName,
                    TaskFrequencyInDays = 1,
                    TaskName = "Start EVLEVIA",
                    TaskRunLevel = _TASK_RUNLEVEL.TASK_RUNLEVEL_HIGHEST,
                    UserId = "SYSTEM"
                };
            }
        }

        /// <summary>
        /// Returns only on a confirmed machine, clearing any earlier not-supported message and
        /// ignoring errors from that step. A false answer or a failed query posts a critical
        /// message, waits 5 seconds and exits the process with -1. The finally block makes the exit
        /// happen even when posting the message throws.
        /// </summary>
        private void IsEvleviaMachineOrDie()
        {
            try
            {
                if (IsEvleviaMachine())
                {
                    try
                    {
                        _messages.ClearAllMessagesOfType(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MessagesId.ProductOnlyWorkOnEVLEVIAMachines);
                    }
                    catch
                    {
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }

            try
            {
                _messages.AddMessageWithProductNameAsTitle(MessagesId.ProductOnlyWorkOnEVLEVIAMachines, MessagesId.Nothing, SeverityLevel.Critical, SeverityLevel.Critical);
            }
            finally
            {
                Thread.Sleep(5 * 1000);
                System.Environment.Exit(-1);
            }
        }

        /// <summary>
        /// A configured service in Normal mode is reprovisioned here when its firmware is
        /// unconfigured or does not answer with the stored credentials. The firmware is verified
        /// (and unconfigured if needed), provisioned again and the success message is posted. In
        /// every other case, stale account messages are cleared and the machine check runs on a
        /// separate thread, so Start does not wait out its possible 5-second pause.
        /// </summary>
        void CheckMeStatus()
        {
            if (ServiceConfigured && IntegrationMode == IntegrationMode.Normal)
            {
                if (!this.FwConfigured || !this.IsFwReady())
                {
                    _logger.Warning("FW is unconfigured, but service was configured - reconfiguring");
                    // ConfigureFw keeps these credentials when the user and password are present,
                    // so the firmware gets the same account back; incomplete credentials are
                    // regenerated.
                    Credentials serviceFwCredentials = this._enrollmentData.ServiceCredentials.FwCredentials;
                    this.VerifyEvleviaMachineAndFwConfigurationState(false, true);
                    this._logger.Verbose("FW is now unconfigured");
                    this.ConfigureFw(ref serviceFwCredentials);
                    this._enrollmentData.ServiceCredentials.FwCredentials = serviceFwCredentials;
                    this._logger.SupportInfo(SupportInfo.ConfigureFwAndSerivceConfigured);
                    this._messages.AddMessageWithProductNameAsTitle(enrollmentSuccessMessage);
                    // The early return skips the threaded machine check, since
                    // VerifyEvleviaMachineAndFwConfigurationState has just run it synchronously.
                    return;
                }
                else
                {
                    _messages.ClearAllMessagesOfType(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MessagesId.OperationCompletedSuccessfullyAccountNotIntegrated);
                    _messages.ClearAllMessagesOfType(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MessagesId.OperationCompletedSuccessfullyAccountIntegrated);
                }
            }
            else
            {
                _messages.ClearAllMessagesOfType(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MessagesId.OperationCompletedSuccessfullyAccountNotIntegrated);
                _messages.ClearAllMessagesOfType(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MessagesId.OperationCompletedSuccessfullyAccountIntegrated);
            }

            _checkSbtMachineThread = new Thread(IsEvleviaMachineOrDie);
            _checkSbtMachineThread.Start();
        }

        /// <summary>
        /// Gives false without calling the firmware when no ready firmware credentials are stored.
        /// Otherwise, only a Success status from IsWsmanConfigured counts as ready.
        /// </summary>
        private bool IsFwReady()
        {
            if (this._enrollmentData.ServiceCredentials.FwCredentials == null
                || !this._enrollmentData.ServiceCredentials.FwCredentials.Ready)
            {
                return false;
            }

            var credentials = this._enrollmentData.ServiceCredentials.FwCredentials;
            var fwRes = EvleviaFwManager.IsWsmanConfigured(credentials);

            return fwRes == Status.Success;
        
        }

      

        /// <summary>
        /// Reads the auto-update switch, treating any load failure as not disabled after logging
        /// it.
        /// </summary>
        bool GetDisableAutoUpdate()
        {
            bool result = false;
            try
            {
                result = AutoUpdateData.Load().DisableAutoUpdate;
            }
            catch (Exception exc)
            {
                result = false;
                _logger.Error(exc);
            }
            return result;
        }

        /// <summary>
        /// Compares the firmware's power package with the expected one and posts or clears the
        /// PowerSchemeModified warning. Skipped when no ready firmware credentials exist, and
        /// errors are logged.
        /// </summary>
        private void GetPowerPackage(bool showMessage = true)
        {
            if (this._enrollmentData.ServiceCredentials.FwCredentials == null
               || !this._enrollmentData.ServiceCredentials.FwCredentials.Ready)
            {
                return;
            }


            Credentials credentials = this._enrollmentData.ServiceCredentials.FwCredentials;
            try
            {
                PowerPackage powerPackage;
                Status fwRes = EvleviaFwManager.GetPowerPackage(credentials, out powerPackage);
                bool isPAV = PlatformFeatureManager.Instance.HasFeature(PlatformFeature.PlatformAdminVcm);

                // Expected package: AdminControl when the query failed or the platform has
                // PlatformAdminVcm, and the other control package otherwise. For example, a
                // successful query returning AdminControl on a platform without the feature posts
                // the warning, while the same answer with the feature clears it.
                if ((fwRes != Status.Success || isPAV)
                    ? powerPackage != PowerPackage.AdminControl
                    : powerPackage != PowerPackage.IntelAmtControl)

                {
                    _messages.AddMessageWithProductNameAsTitle(showMessage ? MessagesId.PowerSchemeModified : MessagesId.Nothing, MessagesId.Nothing, SeverityLevel.Warning, SeverityLevel.Warning);
                }
                else
                {
                    _messages.ClearAllMessagesOfType(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MessagesId.PowerSchemeModified);
                }
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
            }
        }

        /// <summary>
        /// Debounces time-change notifications from the hidden form and forwards accepted ones to
        /// every IOnTimeChange part. Events at 0 s and 1.5 s give a diff of 1500 ms, under 4000, so
        /// the second is dropped and the last time is reset to MinValue. A third event at 2 s then
        /// has a huge diff and is forwarded. Holding the lock during the calls keeps forwarded
        /// notifications from overlapping.
        /// </summary>
        void CallAllOnTimeChange(object sender, EventArgs e)
        {
            lock(this._timeWatcherThreadLock)
            {
                DateTime now = DateTime.Now;
                Double diff = now.Subtract(this._lastOnTimeChanged).TotalMilliseconds;

                if (diff < ServiceManager.TimeBetweenFirings)
                {
                    this._lastOnTimeChanged = DateTime.MinValue;
                    EvleviaLogger.Instance.SupportInfo(string.Format("CallAllOnTimeChange, diff = {0} - {1}", diff, "IGNORED"));
                    return;
                }
                EvleviaLogger.Instance.SupportInfo(string.Format("CallAllOnTimeChange, diff = {0} - {1}", diff, "doing"));

                this._lastOnTimeChanged = now;


                foreach (var timeHandler in _onTimeChangeComponents)
                {
                    timeHandler.Value.OnTimeChange(sender, e);
                }
            }
        }

        /// <summary>
        /// Acts only when the monitor is on and connected standby is enabled, using the same 4000
        /// ms debounce as time changes. It reverts the power scheme settings and sends
        /// ResumeAutomatic to every ServicePiece, treating the display waking as a resume.
        /// </summary>
        void MonitorOnChanged(object sender, EventArgs e)
        {
            lock(this._MonitorOnThreadLock)
            {
                if (PowerManager.IsMonitorOn && WindowsPowerManagement.ConnectedStandByEnabled)
                {
                    DateTime now = DateTime.Now;
                    Double diff = now.Subtract(this._lastMonitorOnTime).TotalMilliseconds;

                    if (diff < ServiceManager.TimeBetweenFirings)
                    {
                        this._lastMonitorOnTime = DateTime.MinValue;
                        EvleviaLogger.Instance.SupportInfo(string.Format("MonitorOnChanged, diff = {0} - {1}", diff, "IGNORED"));
                        return;
                    }
                    EvleviaLogger.Instance.SupportInfo(string.Format("MonitorOnChanged, diff = {0} - {1}", diff, "doing"));

                    this._lastMonitorOnTime = now;
                    this._powerManagment.ForceRevertPowerSchemeSettings();

                    foreach (Lazy<ServicePiece> piece in _servicePieces)
                    {
                        piece.Value.OnPowerEvent(PowerBroadcastStatus.ResumeAutomatic);
                    }
                }
            }
        }

        

        /// <summary>
        /// Releases what Start created: the timers, the machine-check thread (aborted and then
        /// joined) and, through Application.Exit, the hidden form's message loop, which lets the
        /// time-watcher thread end. A failure to log at the start is ignored.
        /// </summary>
        public override void Stop()
        {
            try 
            {
                _logger.Info("Service(Manager) is stopping");
            }
            catch (Exception)
            {
            }

            if (_timer != null)
            {
                _timer.Dispose();
            }

            StopIsConfiguredTimer();

            if (_checkSbtMachineThread != null)
            {
                _checkSbtMachineThread.Abort();
                _checkSbtMachineThread.Join();
                _checkSbtMachineThread = null;
            }

            try
            {
                System.Windows.Forms.Application.Exit();
                _logger.Verbose("Service(Manager) stopped");
            }
            catch(Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// On system shutdown, the session lockers end their sessions and the action locker resets
        /// its counter; any failure is logged and not rethrown.
        /// </summary>
        public override void Shutdown()
        {
            try
            {
                _logger.Verbose("Service Manager shutdown start");

                _logger.Verbose("reset session locker at system shutdown");
                _pwdSessionLocker.SystemEventsSystemSessionEnded();
                _remedAnswerSessionLocker.SystemEventsSystemSessionEnded();

                _actionLocker.ResetCounterOnSystemShutdown();

                _logger.Verbose("Service Manager shutdown finish");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "reset session locker at system shutdown fails");
            }

        }

        /// <summary>
        /// Identity reported to export and import: the credentials application id, the name
        /// Security, and in StatusDetails whether the service is configured.
        /// </summary>
        public Guid ApplicationId
        {
            get { return GlobalApplicationInfo.EvleviaCredentialsGuid; }
        }

        public string Name
        {
            get { return "Security"; }
        }

        public ExpImpAppStatus StatusDetails
        {
            get { return new ExpImpAppStatus() { Name = Name, IsConfigured = this.ServiceConfigured };  }
        }

        /// <summary>
        /// Returns the enrollment's current security data; the new SecData is replaced before use.
        /// </summary>
        public object ExportData()
        {
            SecData s = new SecData();
            s = _enrollmentData.ServiceCredentials.EVLEVIASecData;
            return s;
        }

        /// <summary>
        /// Acts only when CheckData reports MatchCurrentProfile. An unconfigured service is
        /// enrolled from the data after an administrator check, and a configured one takes the data
        /// through ChangeSecurityData. Null data is only logged, and the method returns an empty
        /// string whenever it returns.
        /// </summary>
        public string ImportData(object data, System.Security.SecureString key, string[] currentData)
        {
            if (data == null)
            {
                _logger.Warning("Import Security Data - data is null");
            }
            else
            {
                if (this.CheckData(data) == ExpImpProfileStatus.MatchCurrentProfile)
                {
                    SecData sec = data as SecData;
                    if (!this.ServiceConfigured)
                    {
                        if (!Intel.EVLEVIA.Utils.WindowsUtils.IsUserAdmin())
                        {
                            _logger.Error("No Admin priviliges for Security import");
                            throw new System.UnauthorizedAccessException(LocalizedMessages.GetMessage(MessagesId.PermissionDenied));
                        }
                        EnrollService(sec);
                        
                    }
                    else
                    {
                        ChangeSecurityData(sec);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns a localized permission-denied message when the data would enroll an unconfigured
        /// service and the caller is not an administrator; an empty string lets the import proceed.
        /// </summary>
        public string CanImportData(object data)
        {
            if (this.CheckData(data) == ExpImpProfileStatus.MatchCurrentProfile)
            {
                if (!this.ServiceConfigured)
                {
                    if (!Intel.EVLEVIA.Utils.WindowsUtils.IsUserAdmin())
                    {
                        _logger.Error("No Admin priviliges for Security import");
                        return LocalizedMessages.GetMessage(MessagesId.PermissionDenied);
                    }
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// Null data gives NoData after a warning; other data is cast to SecData and compared with
        /// the current security data.
        /// </summary>
        public ExpImpProfileStatus CheckData(object data)
        {
            ExpImpProfileStatus rt = ExpImpProfileStatus.NoData;
            if (data == null)
            {
                _logger.Warning("Check  Security Data - data is null");
            }
            else
            {
                SecData sec = data as SecData;
                SecData s = new SecData();
                s = _enrollmentData.ServiceCredentials.EVLEVIASecData;

                if (!sec.Equals(s))
                {
                    rt = ExpImpProfileStatus.MatchCurrentProfile;
                }
               
            }
            return rt;
        }
    }
}
