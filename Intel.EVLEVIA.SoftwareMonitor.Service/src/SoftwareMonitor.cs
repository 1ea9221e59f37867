using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Timers;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading;
using System.Security;
using System.Runtime.InteropServices;

using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.SoftwareMonitor.Service.WMI;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Security.Authenticode;
using Authenticode = Intel.EVLEVIA.Security.Authenticode;

namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    /// <summary>
    /// Each Export attribute offers this class to MEF composition under one contract, so callers
    /// that reach it as an application, an ISV application handler, an importer/exporter, an
    /// unconfigure target or an ISoftwareMonitor all use this implementation, built through the
    /// ImportingConstructor below.
    /// </summary>
    [Export(typeof(IUnconfigure))]
    [Export(typeof(IApplication))]
    [Export(typeof(IExporterImporter))]
    [Export(typeof(IIsvApplication))]
    [Export(typeof(ISoftwareMonitor))]
    internal sealed class SoftwareMonitor : ISoftwareMonitor, IApplication, IApplicationBase, IUnconfigure, IDisposable, IIsvApplication, IExporterImporter
    {
        /// <summary>
        /// Static lock shared by every instance; it guards _softwaresToMonitor,
        /// _softwareTimeSinceStartup, _runningSwIndex and _swMonitoringStatus between the timer's
        /// Elapsed thread and outside calls. Monitor locks are reentrant, so nested paths such as
        /// ImportData to AddSoftwaresTotheMonitoredSoftwares to SetObjectsToMonitor can take it
        /// again on the same thread without blocking.
        /// </summary>
        private static readonly object SynchRoot = new object();

        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE that holds the LastShutDown and SwMonitoring values
        /// written and read below.
        /// </summary>
        private const string EvleviaRegistryKey = @"Software\Intel\Intel(R) Small Business Advantage";

        /// <summary>
        /// Grace window in seconds during which an entry that was Idle and is now in a transition
        /// or error state is still counted as healthy. It starts at 180 and is set to 0 after a
        /// user or ISV reconfiguration. Per-entry counters start at 0 and only grow, so a value of
        /// 0 turns the grace off entirely.
        /// </summary>
        private int _startupTimeout;
        /// <summary>
        /// Set when any entry enters Running from another state, so the all-healthy message is
        /// posted again once every entry has been counted on a tick, even if the status was already
        /// Success.
        /// </summary>
        private bool _clearUpdateRequired;
        private readonly SoftwareMonitorData _softwareMonitorData;
        private readonly System.Timers.Timer _timer;
        /// <summary>
        /// In-memory view of the persisted SoftwareData, rebuilt only by LoadMonitoredSoftwares and
        /// extended by UpdateMonitoringState with a File History placeholder.
        /// </summary>
        private readonly List<EVLEVIA_MonitoredSoftware> _softwaresToMonitor;
        /// <summary>
        /// Seconds each entry has spent inside the startup grace; each grace tick adds Timeout, and
        /// the counter is compared with _startupTimeout.
        /// </summary>
        private readonly Dictionary<EVLEVIA_MonitoredSoftware, int> _softwareTimeSinceStartup;
        private readonly IServiceData _serviceData;
        private readonly IMessages _messages;
        private readonly IServiceCredentials _credentials;
        private readonly ILogger _logger;
        private readonly IsvSwMonitorData _isvSwMonitorData;
        private AgentPresenceUtils _agentPresenceUtils;
        /// <summary>
        /// Aggregate status reported through the SeverityLevel property and passed along with every
        /// message; handlers set it to Critical and UpdateMonitoredSwRunningState returns it to
        /// Success.
        /// </summary>
        private SeverityLevel _swMonitoringStatus;
        /// <summary>
        /// Count, reset on every tick, of entries judged healthy, ignored or still in grace. When
        /// it reaches _softwaresToMonitor.Count, the handler that made it do so may post the
        /// all-healthy message.
        /// </summary>
        private int _runningSwIndex;
        /// <summary>
        /// Destination for the configuration result message; ImportData sets it to Import for the
        /// length of one import and then back to UI.
        /// </summary>
        private AlertDestination _configurationAlertDestination;

        /// <summary>
        /// Seconds between status checks, stored in the persisted monitor data.
        /// </summary>
        public ushort Timeout
        {
            get
            {
                return _softwareMonitorData.Timeout;
            }

            set
            {
                // The value is stored before saving, so a failed save is only logged and the new
                // interval still takes effect in memory.
                _softwareMonitorData.Timeout = value;

                try
                {
                    _serviceData.Save();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, SupportInfo.SavingServiceDataFails);
                }

                // Converts seconds to the timer's milliseconds, e.g. 30 becomes 30000; a ushort
                // times 1000 is at most 65535000 and fits in the int product. A value of 0 makes
                // Timer.Interval throw ArgumentException after the data has already been saved.
                _timer.Interval = value * 1000;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareMonitor"/> class.
        /// </summary>
        ///<param name="messages"> Service messages</param>
        ///<param name="softwareMonitorData"> Service data</param>
        [ImportingConstructor]
        public SoftwareMonitor(IMessages messages, SoftwareMonitorData softwareMonitorData, IServiceData serviceData, IServiceCredentials serviceCredentials, ILogger logger, IsvSwMonitorData isvSwMonitorData)
        {
            _messages = messages;
            _softwareMonitorData = softwareMonitorData;
            _serviceData = serviceData;

            // Both collections are refilled by LoadMonitoredSoftwares; the dictionary must hold a
            // key for every entry that can reach the grace checks in UpdateTransitionState and
            // UpdateErrorState.
            _softwaresToMonitor = new List<EVLEVIA_MonitoredSoftware>();
            _softwareTimeSinceStartup = new Dictionary<EVLEVIA_MonitoredSoftware, int>();
            _swMonitoringStatus = SeverityLevel.Success;
            // The timer is created disabled; only UpdateMonitoringState enables it. Elapsed fires
            // on a thread-pool thread, which is why CheckSoftwaresStatus takes SynchRoot.
            _timer = new System.Timers.Timer(Timeout * 1000);
            _timer.Elapsed += CheckSoftwaresStatus;

            _credentials = serviceCredentials;
            _logger = logger;
            _isvSwMonitorData = isvSwMonitorData;
            // Three minutes is 180 seconds of startup grace for entries that start out Idle.
            _startupTimeout = (int)TimeSpan.FromMinutes(3).TotalSeconds;
            _agentPresenceUtils = new AgentPresenceUtils(serviceCredentials, Timeout);
        }

        ///<summary>
        /// This function is called when the application starts.
        /// The application starts only if the configuration is done
        ///</summary>
        public void StartMonitorService()
        {
            // Nothing starts until the service credentials are configured; the Configure path
            // later calls StartMonitoring directly.
            lock (SynchRoot)
            {
                if (!_credentials.ServiceConfigured)
                {
                    return;
                }

                StartMonitoring();
            }
        }

        ///<summary>
        /// This function is called when the service credentials are configured
        ///</summary>
        private void StartMonitoring()
        {
            // The agent check has its own catch, so a failure there is logged and the software
            // list is still loaded and checked.
            try
            {
                try
                {
                    CheckEvleviaAgentAndStartMonitoring();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }

                // The lock is taken only after the agent check, which saves service data.
                // LoadMonitoredSoftwares(true) forces every entry to Idle so the startup grace
                // applies.
                lock (SynchRoot)
                {
                    if (LoadMonitoredSoftwares(true))
                    {
                        UpdateMonitoringState();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Runs the stopped-agent check, starts self monitoring and then saves, which persists the
        /// CurrentVersion and LastTimeLogWasRead stamped by the check. If StartSelfMonitoring
        /// throws, the save is skipped and the error is logged.
        /// </summary>
        private void CheckEvleviaAgentAndStartMonitoring()
        {
            try
            {
                CheckIfEvleviaAgentWasStopped();
                _agentPresenceUtils.StartSelfMonitoring();
                _serviceData.Save();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Reads LastShutDown as text and parses it with Convert.ToDateTime in the current culture,
        /// matching the DateTime.ToString form written by SetShutDownTimeinRegistry. A missing key
        /// or value, or text that cannot be parsed, falls into the empty catch, and an empty value
        /// falls through, so both yield DateTime.MinValue.
        /// </summary>
        public static DateTime GetLastShutdown()
        {
            try
            {
                var regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(EvleviaRegistryKey);
                string lastShutDownValue = regkey.GetValue("LastShutDown").ToString();
                if (!lastShutDownValue.IsTrimmedStringNullOrEmpty())
                {
                    return Convert.ToDateTime(lastShutDownValue);
                }
            }
            catch
            {
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Check if EVLEVIA Agent Was Stopped
        /// </summary>
        /// <returns>True if must raise an event</returns>
        public bool CheckIfEvleviaAgentWasStopped()
        {
            // The method compares the latest error date from MonitoredEvents with the last time
            // the log was read. A newer error is classified as a shutdown, an update or a forced
            // stop, and only a forced stop posts a warning and returns true.
            var raiseEventAgentWasStopped = false;
            try
            {
                _logger.Info("Checking agent in the FW");

                _credentials.ValidateIntegrationMode();

                // The result is a nullable date; null means no error was recorded, and only the
                // stamping at the end runs.
                var lastErrorDateInFw = MonitoredEvents.GetLastErrorDate(_credentials.Credentials.FwCredentials);

                _logger.Info("last error date found is " + lastErrorDateInFw);
                _logger.Info("current last time log was read is " + _softwareMonitorData.LastTimeLogWasRead);

                if (lastErrorDateInFw != null)
                {
                    // Only errors newer than the last read are considered, so each error is judged
                    // once across restarts.
                    if (_softwareMonitorData.LastTimeLogWasRead < lastErrorDateInFw)
                    {
                        var lastShutdown = GetLastShutdown();
                        _logger.Verbose("last shutdown found is " + lastShutdown);

                        // The difference is measured in seconds either way between the error and
                        // the stored shutdown time. If no shutdown was stored, GetLastShutdown
                        // returns DateTime.MinValue, the gap is huge, and the code goes on to the
                        // version check.
                        var diffSecondsFromServiceStartup = (lastErrorDateInFw - lastShutdown).Value.TotalSeconds;

                        // An error within 20 seconds of the recorded shutdown, for example an
                        // error at 10:00:15 after a shutdown stored at 10:00:00, is treated as
                        // part of that shutdown. The check then stamps the version and read time
                        // and returns false.
                        if (Math.Abs(diffSecondsFromServiceStartup) <= 20)
                        {
                            _softwareMonitorData.CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                            _softwareMonitorData.LastTimeLogWasRead = DateTime.Now;
                            return false;
                        }

                        var newVersion = Assembly.GetExecutingAssembly().GetName().Version;
                        // A running version newer than the stored CurrentVersion means the stop
                        // came from an update. A null, empty or malformed CurrentVersion makes the
                        // Version constructor throw, and the outer catch then logs it, returns
                        // false and skips the stamping below.
                        int result = newVersion.CompareTo(new System.Version(_softwareMonitorData.CurrentVersion));
                        if (result > 0)
                        {
                            _logger.Info("the service was stopped due to an update");
                        }
                        else
                        {
                            _logger.Error("The service was forced to stop");
                            raiseEventAgentWasStopped = true;
                            // The message carries the error's date and time as short strings and
                            // leaves _swMonitoringStatus unchanged.
                            _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorAgentWasStopped, SeverityLevel.Warning, _swMonitoringStatus, lastErrorDateInFw.Value.ToShortDateString(), lastErrorDateInFw.Value.ToShortTimeString());
                        }
                    }
                }

                // Stamping the running version and the current time makes the next start ignore
                // every error date up to now.
                _softwareMonitorData.CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                _softwareMonitorData.LastTimeLogWasRead = DateTime.Now;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }

            return raiseEventAgentWasStopped;
        }

        public void StopMonitorService()
        {
            // Only records how many entries are being monitored.
            SetSwMonitoringRegistryKey();
        }

        public void OnSystemShutdown()
        {
            // The count is written first so it is stored even if the agent shutdown stalls.
            SetSwMonitoringRegistryKey();
            ShutdownEvleviaAgent();
        }

        private void ShutdownEvleviaAgent()
        {
            // Upper bound, in milliseconds, on waiting for the agent shutdown so system shutdown
            // is not held up.
            const int taskWaitTimeout = 5000;
            bool taskResult = false;
            _logger.Verbose("Start shutdowns EVLEVIA service agent");

            // taskResult is written by the worker thread and read here only after Join, which
            // orders the write before the read when the join succeeds.
            var thread = new System.Threading.Thread(() => { taskResult = _agentPresenceUtils.ShutdownSelfMonitoringService(); });
            thread.Start();
            var waitForTask = thread.Join(taskWaitTimeout);
            // A timeout or a false result aborts the worker and records the shutdown time. The
            // next start then treats an error dated within 20 seconds of it as a shutdown rather
            // than a forced stop. A successful shutdown writes no time.
            if (!waitForTask || !taskResult)
            {
                _logger.Error("Failed to shutdown EVLEVIA service agent");
                thread.Abort();
                SetShutDownTimeinRegistry();
                return;
            }

            _logger.Verbose("Shutdown EVLEVIA service agent successfully");
        }

        private void SetShutDownTimeinRegistry()
        {
            try
            {
                // Opens the key writable and creates it if it is missing.
                var regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(EvleviaRegistryKey, true)
                             ?? Microsoft.Win32.Registry.LocalMachine.CreateSubKey(EvleviaRegistryKey);

                if (regkey == null)
                {
                    return;
                }

                // A DateTime is stored as text through its ToString form, which GetLastShutdown
                // parses back.
                regkey.SetValue("LastShutDown", DateTime.Now);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        private void SetSwMonitoringRegistryKey()
        {
            try
            {
                var regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(EvleviaRegistryKey, true)
                             ?? Microsoft.Win32.Registry.LocalMachine.CreateSubKey(EvleviaRegistryKey);

                if (regkey == null)
                {
                    return; 
                }

                // The entry count is stored as an integer value, written on service stop and on
                // system shutdown.
                regkey.SetValue("SwMonitoring", _softwaresToMonitor != null ? _softwaresToMonitor.Count : -1);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Enumerates the softwares saved in the service
        /// </summary>
        public IEnumerable<EVLEVIA_ServiceSoftware> EnumerateSoftwaresSavedInTheService()
        {
            try
            {
                // Each saved SoftwareData is projected to an EVLEVIA_ServiceSoftware keyed by the
                // Guid's string form, with the type as an int and the executable names copied into
                // an array.
                return _softwareMonitorData.SoftwaresSavedInTheService.Select(software => new EVLEVIA_ServiceSoftware(software.Guid.ToString())
                {
                    Type = (int)software.ExecutableType,
                    ExecutableName = software.ExecutableName.ToArray(),
                    ApplicationName = software.ApplicationName,
                });
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get the service's softwares");
                _logger.Error(ex);
                return new List<EVLEVIA_ServiceSoftware>();
            }
        }

        /// <summary>
        /// Sets the WMI Instances objects
        /// </summary>
        private void SaveSoftwaresToMonitor(IEnumerable<EVLEVIA_MonitoredSoftware> softwaresToMonitor)
        {
            // The method replaces the persisted configuration with the given entries, keeps the
            // certificate info and process id of entries that survive, clears repair messages for
            // entries that were dropped, and saves.
            var SoftwareToMonitor = ConvertEvleviaSwMonitoredToSoftwareData(softwaresToMonitor);

            SoftwareToMonitor.ForEach(sw =>
            {
                // The match needs the same executable names in the same order; an old ["a","b"]
                // does not match a new ["b","a"]. An unmatched entry gets a fresh FileCertInfo and
                // Pid -1, which makes the next state check capture its signature again.
                var oldSoftware = _softwareMonitorData.SoftwareData.Find(oldSw => oldSw.ExecutableName.SequenceEqual(sw.ExecutableName));
                if (oldSoftware == null)
                {
                    sw.FileCertInfoObject = new FileCertInfo();
                    sw.Pid = -1;
                }
                else
                {
                    sw.FileCertInfoObject = oldSoftware.FileCertInfoObject;
                    sw.Pid = oldSoftware.Pid;
                }
            });

            // Any explicit configuration counts as configuring File History. After that,
            // UpdateMonitoringState stops adding the fhsvc placeholder and CheckSoftwaresStatus
            // stops auto-detecting it.
            _softwareMonitorData.FileHistoryConfigured = true;

            // Entries in the old list that are missing from the new one lose their "has not run"
            // and "in transition" messages before the old list is discarded.
            _softwareMonitorData.SoftwareData.ForEach(sw =>
            {
                if (SoftwareToMonitor.Find(oldSw => oldSw.ExecutableName.SequenceEqual(sw.ExecutableName)) == null)
                {
                    ClearSoftwareRepairOption(sw.ApplicationName);
                }
            });

            // The persisted list is refilled in place rather than replaced, so any other holder of
            // that list instance sees the new contents.
            _softwareMonitorData.SoftwareData.Clear();
            _softwareMonitorData.SoftwareData.AddRange(SoftwareToMonitor);

            // Exceptions from Save are not caught here and reach the caller.
            _serviceData.Save();
        }

        /// <summary>
        /// A null input yields an empty list. An entry whose Type is not defined in SoftwareType is
        /// dropped, and a Guid string that does not parse throws FormatException and stops the
        /// whole conversion.
        /// </summary>
        private static List<SoftwareData> ConvertEvleviaSwMonitoredToSoftwareData(IEnumerable<EVLEVIA_MonitoredSoftware> softwaresToMonitor)
        {
            var softwareDataList = new List<SoftwareData>();

            if (softwaresToMonitor != null)
            {
                softwareDataList.AddRange(softwaresToMonitor
                    .Where(softwareToMonitor => Enum.IsDefined(typeof(SoftwareType), softwareToMonitor.Type))
                    .Select(
                        softwareToMonitor =>
                        new SoftwareData
                        {
                            ExecutableName = new List<string>(softwareToMonitor.ExecutableName),
                            ApplicationName = softwareToMonitor.ApplicationName,
                            ExecutableType = (SoftwareType)softwareToMonitor.Type,
                            Guid = new Guid(softwareToMonitor.Guid)
                        }));
            }

            return softwareDataList;
        }

        /// <summary>
        /// Sets the WMI Instances objects
        /// </summary>
        public void SetObjectsToMonitor(List<EVLEVIA_MonitoredSoftware> softwaresToMonitor)
        {
            // Holding the lock across save, message and reload keeps the timer from ticking on a
            // half-rebuilt list.
            lock (SynchRoot)
            {
                SaveSoftwaresToMonitor(softwaresToMonitor);

                // Success is set before the reload, so any failure found by LoadMonitoredSoftwares
                // can raise it to Critical again.
                _swMonitoringStatus = SeverityLevel.Success;
                // This is the only message sent to _configurationAlertDestination, so during
                // ImportData it goes to the import destination.
                _messages.AddMessage(_configurationAlertDestination, SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorEventGood, SeverityLevel.Success, _swMonitoringStatus);

                // A grace of 0 disables the startup grace, so the next transition or error is
                // handled at once on the following ticks.
                _startupTimeout = 0;
                _softwareMonitorData.UserConfiguredSoftwareMonitor = true;

                // With false, the rebuilt entries keep the State that LoadMonitoredSoftwares gives
                // them instead of being forced to Idle.
                if (LoadMonitoredSoftwares(false))
                {
                    UpdateMonitoringState();
                }
            }
        }

        private void UpdateMonitoringState()
        {
            // File History is added as a placeholder only on systems newer than Windows 7 and only
            // until some configuration sets FileHistoryConfigured.
            if (!_softwareMonitorData.FileHistoryConfigured && WindowsVersion.Version > Intel.EVLEVIA.Utils.OperatingSystemVersion.Windows7)
            {
                // string[].Contains here is LINQ's exact element match, so only an entry listing
                // exactly "fhsvc" prevents a second placeholder.
                if (_softwaresToMonitor.Find(sw => sw.ExecutableName.Contains("fhsvc")) == null)
                {
                    var fileHistoryGuid = GlobalApplicationInfo.SwMonitorFileHistoryGuid;
                    // The placeholder exists only in memory and has no entry in
                    // _softwareTimeSinceStartup. While FileHistoryConfigured is false,
                    // CheckSoftwaresStatus handles it through CheckAndSetFileHistory and skips the
                    // handlers that read that dictionary.
                    _softwaresToMonitor.Add(new EVLEVIA_MonitoredSoftware(fileHistoryGuid.ToString())
                    {
                        ExecutableName = new[] { "fhsvc" },
                        Type = (int)SoftwareType.Service,
                        ApplicationName = LocalizedMessages.GetMessage(MessagesId.FileHistoryApplicationName),
                        Ignore = false,
                        FileCertInfoObject = new FileCertInfo(),
                        Pid = -1,
                        State = (int)SoftwareState.Idle
                    });
                }
            }

            if (_softwaresToMonitor.Count > 0)
            {
                // Runs one check at once on the calling thread, with null event arguments, so
                // states are current before the first timer interval passes.
                CheckSoftwaresStatus(null, null);
                _timer.Enabled = true;
            }
            else
            {
                // With nothing to watch, a neutral Unknown message is posted and the timer stays
                // off.
                _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
                _timer.Enabled = false;
            }
        }

        /// <summary>
        /// Gets the WMI instances which have to be monitored
        /// </summary>        
        public List<EVLEVIA_MonitoredSoftware> EnumerateSoftwaresToMonitor()
        {
            // Returns the internal list itself, so callers see later rebuilds and must not change
            // it.
            return _softwaresToMonitor ?? null;
        }

        /// <summary>
        /// Load the instances from WMI and create the list of WMI instance objects
        /// </summary>
        /// <param name="applicationLoading">true on configuration load</param>
        /// <returns>True, if started</returns>
        private bool LoadMonitoredSoftwares(bool applicationLoading)
        {
            // The timer is turned off first and is turned on again only by UpdateMonitoringState,
            // and only if this method returns true.
            _timer.Enabled = false;
            _softwaresToMonitor.Clear();
            _softwareTimeSinceStartup.Clear();

            if (_softwareMonitorData.SoftwareData != null)
            {
                // Each persisted SoftwareData becomes a monitored entry carrying its Ignore flag,
                // certificate info and last known Pid; its grace counter starts at 0.
                foreach (var evleviaMonitoredSoftware in _softwareMonitorData.SoftwareData.Select(software => new EVLEVIA_MonitoredSoftware(software.Guid.ToString())
                                                {
                                                    Type = (int)software.ExecutableType,
                                                    ExecutableName = software.ExecutableName.ToArray(),
                                                    ApplicationName = software.ApplicationName,
                                                    Ignore = software.Ignore,
                                                    FileCertInfoObject = software.FileCertInfoObject,
                                                    Pid = software.Pid
                                                }))
                {
                    if (applicationLoading)
                    {
                        // Only the startup path forces Idle, which makes the first transition or
                        // error fall into the startup grace.
                        evleviaMonitoredSoftware.State = (int)SoftwareState.Idle;
                    }

                    _softwaresToMonitor.Add(evleviaMonitoredSoftware);
                    _softwareTimeSinceStartup.Add(evleviaMonitoredSoftware, 0);
                }
            }

            // At startup with nothing configured, the method returns true without touching agents,
            // so UpdateMonitoringState posts the neutral message and keeps the timer off.
            if (applicationLoading && _softwaresToMonitor.Count == 0)
            {
                return true;
            }

            // Agents for monitored applications are deleted before new ones are registered. If
            // that fails, the message is chosen by integration mode: ISV and Csr get their own
            // "could not access" text and any other mode gets the generic "not working". The
            // method then returns false, so the timer stays off.
            if (_agentPresenceUtils.DeleteAgentsForMonitoredApplications() == false)
            {
                var eventAlertMessageId = (_credentials.IntegrationMode == IntegrationMode.ISV
                                ? MessagesId.SwMonitorCouldnotAccessAgentPresenceByIsv
                                : (_credentials.IntegrationMode == IntegrationMode.Csr
                                    ? MessagesId.SwMonitorCouldnotAccessAgentPresenceByCsr
                                    : MessagesId.SoftwareMonitorNotWorking));

                _swMonitoringStatus = SeverityLevel.Critical;
                _messages.AddMessage(_configurationAlertDestination, SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, eventAlertMessageId, SeverityLevel.Critical, _swMonitoringStatus);
                return false;
            }

            // One presence is registered per entry under its first executable name. Any stops at
            // the first failure, so later entries are not registered and the result is false; an
            // entry with an empty ExecutableName array throws IndexOutOfRangeException.
            return !_softwaresToMonitor.Any(evleviaMonitoredSoftware => !CreateAndRegisterAndHeratbeatAgentPresence((evleviaMonitoredSoftware.ExecutableName[0])));
        }

        private bool CreateAndRegisterAndHeratbeatAgentPresence(string name, bool selfmonitoring)
        {
            // A failed registration marks the whole monitor Critical and posts "not working".
            if (_agentPresenceUtils.CreateAndRegisterAndHeratbeatAgentPresence(name, selfmonitoring) == false)
            {
                _swMonitoringStatus = SeverityLevel.Critical;
                _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorNotWorking, SeverityLevel.Critical, _swMonitoringStatus);
                return false;
            }

            return true;
        }

        private bool CreateAndRegisterAndHeratbeatAgentPresence(string name)
        {
            return CreateAndRegisterAndHeratbeatAgentPresence(name, false);
        }

        /// <summary>
        /// Runs on each timer tick and once from UpdateMonitoringState. Every entry is classified,
        /// and the matching handler is picked with corrupted first, then transition, then error,
        /// then running; a state in none of these groups, such as Idle, changes nothing that tick.
        /// </summary>
        private void CheckSoftwaresStatus(object source, ElapsedEventArgs e)
        {
            lock (SynchRoot)
            {
                try
                {
                    var changed = false;

                    // Resetting the counter each tick means the all-healthy decision uses only
                    // this tick's results.
                    _runningSwIndex = 0;

                    foreach (var softwareToMonitor in _softwaresToMonitor)
                    {
                        // The previous state is captured before it is overwritten; every handler
                        // needs it to tell a first detection from a repeat.
                        var oldState = (SoftwareState)softwareToMonitor.State;
                        if (!_softwareMonitorData.FileHistoryConfigured && softwareToMonitor.ExecutableName.Contains("fhsvc"))
                        {
                            CheckAndSetFileHistory();
                            softwareToMonitor.State = (int)SoftwareState.Idle;
                            // The File History placeholder counts as healthy while it is not yet
                            // configured.
                            ++_runningSwIndex;
                            continue;
                        }

                        switch ( softwareToMonitor.Type )
                        {
                        case (int)SoftwareType.Process:
                            softwareToMonitor.State = (int)GetProcessState(softwareToMonitor);
                            break;
                        case (int)SoftwareType.Service:
                            softwareToMonitor.State = (int)GetServiceState(softwareToMonitor);
                            break;
                        default:
                            // A type that is neither Process nor Service keeps its state and does
                            // not advance _runningSwIndex.
                            continue;
                        }

                        if ( (int)SoftwareState.Corrupted == softwareToMonitor.State )
                        {
                            // Only the corrupted and running handlers can clear a persisted Ignore
                            // flag, so only their results decide whether the tick saves.
                            changed |= UpdateCorruptedState(softwareToMonitor, oldState);
                        }
                        else if (InTransitionState((SoftwareState)softwareToMonitor.State))
                        {
                            UpdateTransitionState(oldState, softwareToMonitor);
                        }
                        else if (InErrorState((SoftwareState)softwareToMonitor.State))
                        {
                            UpdateErrorState(oldState, softwareToMonitor);
                        }
                        else if (softwareToMonitor.State == (int)SoftwareState.Running)
                        {
                            changed |= UpdateRunningState(oldState, softwareToMonitor);
                        }
                    }

                    // Saving happens once per tick and only when a persisted Ignore flag changed;
                    // Pid and signature updates save on their own inside the state readers.
                    if (changed)
                    {
                        _serviceData.Save();
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the rest of this tick after logging. The timer keeps its
                    // setting, so the next tick starts over.
                    _logger.Error(ex);
                }
            }
        }

        private void UpdateTransitionState(SoftwareState oldState, EVLEVIA_MonitoredSoftware softwareToMonitor)
        {
            // An entry that was Idle and is still within grace counts as healthy and goes back to
            // Idle. For example, with Timeout 60 and a grace of 180, the counter reads 60, 120 and
            // 180 after three ticks. On the fourth tick 180 is not below 180, so the grace ends.
            if (oldState == SoftwareState.Idle && _softwareTimeSinceStartup[softwareToMonitor] < _startupTimeout)
            {
                _runningSwIndex++;
                UpdateMonitoredSwRunningState(_runningSwIndex == _softwaresToMonitor.Count, oldState, softwareToMonitor);
                softwareToMonitor.State = (int)SoftwareState.Idle;
                _softwareTimeSinceStartup[softwareToMonitor] = _softwareTimeSinceStartup[softwareToMonitor] + Timeout;
            }
            else
            {
                // A transition is reported only when it is seen on two ticks in a row. The first
                // sighting after Idle or Running falls to the else branch and counts as healthy,
                // and the state keeps its transitional value for the next comparison.
                if (InTransitionState(oldState))
                {
                    _swMonitoringStatus = SeverityLevel.Critical;
                    // The repair option is offered only for services; the application name is used
                    // both as the message argument and as the key that ClearSoftwareRepairOption
                    // and IgnoreMessage later match on.
                    _messages.AddMessageWithRepairOption(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorSwIsInTransition, MessagesId.None, SeverityLevel.Critical, _swMonitoringStatus, softwareToMonitor.ApplicationName,
                        softwareToMonitor.Type == (int)SoftwareType.Service ? MessagesId.SoftwareMonitorRestartServiceMessage : MessagesId.None, softwareToMonitor.ApplicationName);
                    
                    // InActionNeeded is an error state, which keeps this alert from being posted
                    // again on the following tick.
                    softwareToMonitor.State = (int)SoftwareState.InActionNeeded;

                    // Stops the presence registered under the first executable name; a non-Success
                    // status adds the "not working" message at the current Critical status.
                    var result = _agentPresenceUtils.ShutdownPresence(softwareToMonitor.ExecutableName[0]);

                    if (result != SynoLor.Status.Success)
                    {
                        _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorNotWorking, SeverityLevel.Critical, _swMonitoringStatus);
                    }
                }
                else
                {
                    _runningSwIndex++;
                    UpdateMonitoredSwRunningState(_runningSwIndex == _softwaresToMonitor.Count, oldState, softwareToMonitor);
                }
            }
        }

        /// <summary>
        /// CheckStatus based according to the monitored stoftware corrupted
        /// </summary>
        private bool UpdateCorruptedState(EVLEVIA_MonitoredSoftware softwareToMonitor, SoftwareState oldState)
        {
            // Corruption is reported once, when the entry first becomes Corrupted. Because both
            // state readers return Corrupted immediately once State holds it, the state stays
            // until LoadMonitoredSoftwares rebuilds the entry.
            var processChanged = false;
            if (SoftwareState.Corrupted != oldState)
            {
                // Ignore is cleared in memory and in every persisted entry with the same
                // executable names, so a signature failure cannot stay muted. The return value
                // tells CheckSoftwaresStatus whether to save.
                softwareToMonitor.Ignore = false;

                _softwareMonitorData.SoftwareData.ForEach(sw =>
                {
                    if (sw.ExecutableName.SequenceEqual(softwareToMonitor.ExecutableName))
                    {
                        if (sw.Ignore)
                        {
                            sw.Ignore = false;
                            processChanged = true;
                        }
                    }
                });

                _swMonitoringStatus = SeverityLevel.Critical;
                _messages.AddMessageWithSubEvent(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle,
                    MessagesId.SwMonitorAuthenticodeSignatureFailed, MessagesId.None, SeverityLevel.Critical, _swMonitoringStatus,
                    softwareToMonitor.ApplicationName, softwareToMonitor.ApplicationName);
            }
            else if (softwareToMonitor.Ignore)
            {
                ++_runningSwIndex;
                if (_runningSwIndex == _softwaresToMonitor.Count)
                {
                    _swMonitoringStatus = SeverityLevel.Success;
                    _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
                }
            }
            return processChanged;
        }

        /// <summary>
        /// CheckStatus based according to the monitored stoftware state running
        /// </summary>
        private bool UpdateRunningState(SoftwareState oldState, EVLEVIA_MonitoredSoftware softwareToMonitor)
        {
            var processChanged = false;

            // A running entry is no longer ignored, so a future failure alerts again; the
            // persisted flag is cleared too, and the caller saves if it changed.
            softwareToMonitor.Ignore = false;
            _softwareMonitorData.SoftwareData.ForEach(sw =>
            {
                if (sw.ExecutableName.SequenceEqual(softwareToMonitor.ExecutableName))
                {
                    if (sw.Ignore)
                    {
                        sw.Ignore = false;
                        processChanged = true;
                    }
                }
            });

            // Entering Running from any other state forces the all-healthy message to be posted
            // again once every entry counts as healthy.
            if (oldState != SoftwareState.Running)
            {
                _clearUpdateRequired = true;
            }
            _runningSwIndex++;
            UpdateMonitoredSwRunningState(_runningSwIndex == _softwaresToMonitor.Count, oldState, softwareToMonitor);
            // The repair messages are cleared on every tick the entry runs, which removes any left
            // from an earlier failure.
            ClearSoftwareRepairOption(softwareToMonitor.ApplicationName);

            return processChanged;
        }

        private void UpdateErrorState(SoftwareState oldState, EVLEVIA_MonitoredSoftware softwareToMonitor)
        {
            // Ignored errors count as healthy and can complete the all-healthy total.
            if (softwareToMonitor.Ignore)
            {
                _runningSwIndex++;
                if (_runningSwIndex == _softwaresToMonitor.Count)
                {
                    _swMonitoringStatus = SeverityLevel.Success;
                    _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
                }
            }
            else if (oldState == SoftwareState.Idle && _softwareTimeSinceStartup[softwareToMonitor] < _startupTimeout)
            {
                _runningSwIndex++;
                UpdateMonitoredSwRunningState(_runningSwIndex == _softwaresToMonitor.Count, oldState, softwareToMonitor);
                softwareToMonitor.State = (int)SoftwareState.Idle;
                _softwareTimeSinceStartup[softwareToMonitor] = _softwareTimeSinceStartup[softwareToMonitor] + Timeout;
            }
            else
            {
                // Past the grace, the monitor is Critical on every such tick, but the alert is
                // posted only on first detection.
                _swMonitoringStatus = SeverityLevel.Critical;
                // First detection means the entry was Idle or was not already in an error state.
                // An Idle entry gets "has not run", and one that was Running or in transition gets
                // "in transition". The error state it keeps means later ticks post nothing more.
                if (oldState == SoftwareState.Idle || !InErrorState(oldState))
                {
                    _messages.AddMessageWithRepairOption(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, oldState == SoftwareState.Idle ? MessagesId.SoftwareMonitorSwHasNotRun : MessagesId.SoftwareMonitorSwIsInTransition, MessagesId.None, SeverityLevel.Critical, 
                        _swMonitoringStatus, softwareToMonitor.ApplicationName,
                        softwareToMonitor.Type == (int)SoftwareType.Service ? MessagesId.SoftwareMonitorRestartServiceMessage : MessagesId.None, softwareToMonitor.ApplicationName);

                    var status = _agentPresenceUtils.ShutdownPresence(softwareToMonitor.ExecutableName[0]);
                    if (status != SynoLor.Status.Success)
                    {
                        _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorNotWorking, SeverityLevel.Critical, _swMonitoringStatus);
                    }
                }
            }
        }

        private void CheckAndSetFileHistory()
        {
            // Once File History is configured, auto-detection stops.
            if (_softwareMonitorData.FileHistoryConfigured)
            {
                return;
            }

            ServiceControllerStatus currentFhsvcState;
            // ServiceController.Status throws if fhsvc is not installed; that exception ends the
            // tick in CheckSoftwaresStatus's catch.
            using (var controller = new ServiceController("fhsvc"))
            {
                currentFhsvcState = controller.Status;
            }

            var newState = SoftwareMonitorUtils.ConvertServiceStatusToSoftwareToMonitorState(currentFhsvcState);
            
            // File History joins the persisted configuration only while its service is running;
            // otherwise detection is tried again on the next tick.
            if (newState == SoftwareState.Running)
            {
                _logger.SupportInfo("Adding FileHistory because is running");
                _softwareMonitorData.SoftwareData.Add(new SoftwareData
                {
                    ExecutableName = {"fhsvc"},
                    ApplicationName = LocalizedMessages.GetMessage(MessagesId.FileHistoryApplicationName),
                    ExecutableType = SoftwareType.Service,
                    Ignore = false,
                    FileCertInfoObject = new FileCertInfo(),
                    Pid = -1,
                    IsIntelApp = true,
                    Guid = GlobalApplicationInfo.SwMonitorFileHistoryGuid
                });

                // A registration failure is reported through the overload's message; configuration
                // still goes on, and FileHistoryConfigured is still set and saved.
                CreateAndRegisterAndHeratbeatAgentPresence("fhsvc");

                _softwareMonitorData.FileHistoryConfigured = true;
                _serviceData.Save();
            }
        }

        /// <summary>
        /// Update old and new state
        /// </summary>
        private void UpdateMonitoredSwRunningState(bool allRunning, SoftwareState oldState, EVLEVIA_MonitoredSoftware monitoredSw)
        {
            // allRunning is true when the caller's increment brought _runningSwIndex to the list
            // count. The neutral Success message is posted only if the status is not already
            // Success or if an entry has just entered Running.
            if (allRunning&& (_swMonitoringStatus != SeverityLevel.Success || _clearUpdateRequired))
            {
                _swMonitoringStatus = SeverityLevel.Success;
                _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
                _clearUpdateRequired = false;
            }

            //We switch from ON_ERROR to RUNNING -> start agent presence
            if (!InErrorState(oldState))
            {
                return;
            }

            _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorSwResumeMonitoring, SeverityLevel.Success, _swMonitoringStatus, monitoredSw.ApplicationName);
            // Recovering from an error state restarts the presence under the first executable
            // name, since the error paths stop it.
            StartPresence(monitoredSw.ExecutableName[0]);
        }

        private void StartPresence(string name)
        {
            var status = _agentPresenceUtils.StartPresence(name);

            // A failed start marks the monitor Critical and posts "not working".
            if (status == SynoLor.Status.Success)
            {
                return;
            }

            _swMonitoringStatus = SeverityLevel.Critical;
            _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorNotWorking, SeverityLevel.Critical, _swMonitoringStatus);
        }

        private void ClearSoftwareRepairOption(string applicationName)
        {
            // Both message kinds are removed by application name, first one by one and then by
            // type, so no repair prompt is left for the application.
            _messages.DeleteMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorSwHasNotRun, applicationName);
            _messages.DeleteMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorSwIsInTransition, applicationName);
            _messages.ClearAllMessagesOfType(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorSwIsInTransition, applicationName);
            _messages.ClearAllMessagesOfType(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorSwHasNotRun, applicationName);
        }

        private static bool InErrorState(SoftwareState softwareState)
        {
            // Eight states count as errors; Idle, Running and Corrupted are in neither group.
            return softwareState == SoftwareState.Hung 
                || softwareState == SoftwareState.Zombie 
                || softwareState == SoftwareState.NotInstalled 
                || softwareState == SoftwareState.FailedToStart 
                || softwareState == SoftwareState.Paused 
                || softwareState == SoftwareState.InActionNeeded 
                || softwareState == SoftwareState.Stopped
                || softwareState == SoftwareState.Error;
        }

        private static bool InTransitionState(SoftwareState softwareState)
        {
            // Eight states count as transitions, including Offline.
            return softwareState == SoftwareState.Draining
                || softwareState == SoftwareState.Rebooting
                || softwareState == SoftwareState.Resuming
                || softwareState == SoftwareState.Pausing
               || softwareState == SoftwareState.Starting
               || softwareState == SoftwareState.Stopping
               || softwareState == SoftwareState.Restarting
               || softwareState == SoftwareState.Offline;
        }

        private SoftwareState GetProcessState(EVLEVIA_MonitoredSoftware softwareData)
        {
            // Corrupted is sticky: it is returned before any process lookup.
            if (softwareData.State == (int)SoftwareState.Corrupted)
            {
                return SoftwareState.Corrupted;
            }
            Process proc = null;
            var app = string.Empty;
            // Names are tried in order, and the first one with a live process decides the result.
            foreach (var exeName in softwareData.ExecutableName)
            {
                app = exeName;
                // GetProcessesByName takes the name without the .exe extension.
                var processes = Process.GetProcessesByName(exeName);
                
                // Prefers the process whose Id equals the stored Pid, otherwise the first match.
                // The thread analysis below uses the chosen process.
                proc = processes.Length > 0 ? processes[0] : null;

                foreach (var item in processes)
                {
                    if (item != null && item.Id == softwareData.Pid)
                    {
                        proc = item;
                        break;
                    }
                }

                if (proc != null)
                {
                    try
                    {
                        // Pid -1 means there is no baseline yet, so the current process id and the
                        // signature of its file are captured and stored on the first persisted
                        // entry that lists this name.
                        if (softwareData.Pid == -1)
                        {
                            var serviceProcessPath = GetProcessPath(exeName);
                            
                            softwareData.Pid = proc.Id;
                            softwareData.FileCertInfoObject = Authenticode.Authenticode.GetFileSignature(serviceProcessPath);
                            
                            var software = _softwareMonitorData.SoftwareData.Find(sw => sw.ExecutableName.Contains(exeName));
                            if (software != null)
                            {
                                software.FileCertInfoObject = softwareData.FileCertInfoObject;
                                software.Pid = softwareData.Pid;
                                _serviceData.Save();
                            }
                        }
                        else if(softwareData.Pid != proc.Id)
                        {
                            var serviceProcessPath = GetProcessPath(exeName);
                            var newFileCertData = Authenticode.Authenticode.GetFileSignature(serviceProcessPath);

                            // The checks are made in order: an identical signature passes, and a
                            // partially equal one is accepted and updates the stored info.
                            // Otherwise the file must pass trust verification and keep the same
                            // certificate CN, or the entry becomes Corrupted.
                            if (!newFileCertData.IsSignatureEqual(softwareData.FileCertInfoObject))
                            {
                                if (!newFileCertData.IsSignaturePartiallyEqualAndUpdate(softwareData.FileCertInfoObject))
                                {
                                    if (!Authenticode.Authenticode.VerifyFileTrust(serviceProcessPath) || !newFileCertData.CN.Equals(softwareData.FileCertInfoObject.CN))
                                    {
                                        return SoftwareState.Corrupted;
                                    }
                                }

                                // A signature that differs but is accepted is only noted in
                                // support info.
                                _logger.SupportInfo(string.Format(SupportInfo.MonitoredSoftwareInvalidSignature, softwareData.ApplicationName));
                            }

                            // The new process id becomes the baseline for the next restart, both
                            // in memory and in persisted data.
                            var software = _softwareMonitorData.SoftwareData.Find(sw => sw.ExecutableName.Contains(exeName));
                            if (software != null)
                            {
                                softwareData.Pid = proc.Id;
                                software.Pid = proc.Id;
                                _serviceData.Save();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Signature and WMI errors are only logged; the state is still taken from
                        // the process's threads.
                        _logger.Error(ex);
                    }

                    return SoftwareMonitorUtils.AnalyzeProcessStateAccordingToItsThreads(proc);
                }
            }
            // No listed name had a live process, so the result is Zombie.
            return proc == null ? SoftwareState.Zombie : SoftwareState.Zombie;
        }

        private static string EscapeWqlValue(string value)
        {
            // Escapes backslashes and single quotes for a WQL string literal, e.g. a'b.exe becomes
            // a\'b.exe; null stays null.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private static string GetProcessPath(string processName)
        {
            // Win32_Process names include the extension, so ".exe" is appended. If several
            // processes share the name, the loop keeps the path of the last one returned, and the
            // result is null when there is none.
            var query = string.Format("SELECT ExecutablePath FROM Win32_Process WHERE Name='{0}'", EscapeWqlValue(processName + ".exe"));
            var searcher = new System.Management.ManagementObjectSearcher(query);
            string processPath = null;

            foreach (var managementObject in searcher.Get())
            {
                processPath = (string)managementObject["ExecutablePath"];
            }

            return processPath;
        }

        private SoftwareState GetServiceState(EVLEVIA_MonitoredSoftware softwareData)
        {
            // Corrupted is sticky here too, as in GetProcessState.
            if (softwareData.State == (int)SoftwareState.Corrupted)
            {
                return SoftwareState.Corrupted;
            }

            // Zombie is the result when no names are listed or when any lookup throws.
            var softwareState = SoftwareState.Zombie;
            try
            {
                // Unlike GetProcessState, every listed name is checked, and the state of the last
                // name wins. Any name that is not an installed service throws, and the whole entry
                // becomes Zombie.
                foreach (var exeName in softwareData.ExecutableName)
                {
                    using (var serviceController = new ServiceController(exeName))
                    {
                        var serviceStatus = serviceController.Status;
                        softwareState = SoftwareMonitorUtils.ConvertServiceStatusToSoftwareToMonitorState(serviceStatus);

                        // WMI gives the service's process id and image path. A stopped service
                        // reports ProcessId 0, which differs from a stored Pid and so also runs
                        // the signature comparison.
                        var serviceProcessId = GetServiceProcessId(exeName);
                        var serviceProcessPath = GetServicePathId(exeName);

                        // The same baseline and signature rules as in GetProcessState apply, using
                        // the service's PathName as the file to check.
                        if (softwareData.Pid == -1)
                        {
                            softwareData.Pid = (int)serviceProcessId;
                            softwareData.FileCertInfoObject = Authenticode.Authenticode.GetFileSignature(serviceProcessPath);

                            var software = _softwareMonitorData.SoftwareData.Find(sw => sw.ExecutableName.Contains(exeName));
                            if (software != null)
                            {
                                software.FileCertInfoObject = softwareData.FileCertInfoObject;
                                software.Pid = softwareData.Pid;
                                _serviceData.Save();
                            }
                        }
                        else if (softwareData.Pid != serviceProcessId)
                        {
                            var newFileCertData = Authenticode.Authenticode.GetFileSignature(serviceProcessPath);

                            if (!newFileCertData.IsSignatureEqual(softwareData.FileCertInfoObject))
                            {
                                if (!newFileCertData.IsSignaturePartiallyEqualAndUpdate(softwareData.FileCertInfoObject))
                                {
                                    if (!Authenticode.Authenticode.VerifyFileTrust(serviceProcessPath) || !newFileCertData.CN.Equals(softwareData.FileCertInfoObject.CN))
                                    {
                                        return SoftwareState.Corrupted;
                                    }
                                }

                                _logger.SupportInfo(string.Format(SupportInfo.MonitoredSoftwareInvalidSignature, softwareData.ApplicationName));
                            }

                            var software = _softwareMonitorData.SoftwareData.Find(sw => sw.ExecutableName.Contains(exeName));
                            if (software != null)
                            {
                                softwareData.Pid = (int)serviceProcessId;
                                software.Pid = (int)serviceProcessId;
                                _serviceData.Save();
                            }
                        }
                    }
                }
            }
            catch
            {
                softwareState = SoftwareState.Zombie;
            }

            return softwareState;
        }

        private static uint GetServiceProcessId(string serviceName)
        {
            // Returns the last ProcessId that WMI returns for the service name, or 0 when nothing
            // matches.
            var query = string.Format("SELECT ProcessId FROM Win32_Service WHERE Name='{0}'", EscapeWqlValue(serviceName));
            var searcher = new System.Management.ManagementObjectSearcher(query);
            uint processId = 0;
            
            foreach (var managementObject in searcher.Get())
            {
                processId = (uint)managementObject["ProcessId"];
            }

            return processId;
        }

        private static string GetServicePathId(string serviceName)
        {
            // Returns the service's PathName from WMI, or null when nothing matches.
            var query = string.Format("SELECT PathName FROM Win32_Service WHERE Name='{0}'", EscapeWqlValue(serviceName));
            var searcher = new System.Management.ManagementObjectSearcher(query);
            string pathId = null;

            foreach (var managementObject in searcher.Get())
            {
                pathId = (string)managementObject["PathName"];
            }

            return pathId;
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Disposing the timer stops further ticks.
            if (_timer != null)
            {
                _timer.Dispose();
            }

            GC.SuppressFinalize(this);
        }

        public void Configure()
        {
            // Stamping the version and read time before StartMonitoring makes the stopped-agent
            // check ignore every error recorded before configuration.
            _softwareMonitorData.CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            _softwareMonitorData.LastTimeLogWasRead = DateTime.Now;
            StartMonitoring();
        }

        public void Unconfigure()
        {
            lock (SynchRoot)
            {
                // The timer is stopped under the lock so no tick runs while agents and
                // configuration are torn down.
                _timer.Enabled = false;

                // A failure to delete agents is reported, but the configuration is still cleared.
                if (_agentPresenceUtils.DeleteAllAgents() == false)
                {
                    _swMonitoringStatus = SeverityLevel.Critical;
                    _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorNotWorking, SeverityLevel.Critical, _swMonitoringStatus);
                }

                // Saving an empty list clears the repair messages of every old entry, empties the
                // persisted configuration and marks File History as configured.
                SaveSoftwaresToMonitor(new List<EVLEVIA_MonitoredSoftware>());
            }
        }

        public void Recover()
        {
            try
            {
                // Stopping the timer first means StartMonitoring reloads every entry as Idle
                // before ticks resume.
                _timer.Enabled = false;
                StartMonitoring();
            }
            catch(Exception ex)
            {
                EvleviaLogger.Instance.Info("exception in Recover: " + ex);
            }
        }

        public string Name
        {
            get
            {
                return LocalizedMessages.GetMessage(MessagesId.SoftwareMonitorTitle);
            }
        }

        public Guid ApplicationId
        {
            get
            {
                return SoftwareMonitorImpl.ApplicationId;
            }
        }

        /// <summary>
        /// The aggregate status is shared by all monitored entries, not reported per application.
        /// </summary>
        public SeverityLevel SeverityLevel
        {
            get
            {
                return _swMonitoringStatus;
            }
        }

        public void IgnoreMessage(string applicationId, string applicationName, int applicationSeverityLevel, int eventId, int eventSeverityLevel, string eventTitle, string message, string eventSubId, bool ignore)
        {
            // A malformed applicationId makes the Guid constructor throw FormatException to the
            // caller; events of other applications are ignored.
            var appId = new Guid(applicationId);
            if (appId == SoftwareMonitorImpl.ApplicationId)
            {
                // Only Critical and Warning events can be ignored or restored.
                if (eventSeverityLevel == (int)SeverityLevel.Critical || eventSeverityLevel == (int)SeverityLevel.Warning)
                {
                    switch ((MessagesId)eventId)
                    {
                        case MessagesId.SoftwareMonitorNotWorking:
                            // Timer off with entries present means loading or registration failed.
                            // Ignoring the "not working" event then sets the status to Success,
                            // and restoring it sets Critical.
                            if (_timer.Enabled == false && _softwaresToMonitor.Count > 0)
                            {
                                _swMonitoringStatus = ignore ? SeverityLevel.Success : SeverityLevel.Critical;
                                _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
                            }
                            break;
                        case MessagesId.SoftwareMonitorSwHasNotRun:
                        case MessagesId.SoftwareMonitorSwIsInTransition:
                        case MessagesId.SwMonitorAuthenticodeSignatureFailed:
                            {
                                try
                                {
                                    // For per-application events, eventSubId carries the
                                    // application name used when the message was posted.
                                    SetApplicationIgnoreAndState(eventSubId, ignore);
                                }
                                catch (Exception ex)
                                {
                                    _logger.Error(ex);
                                }
                            }
                            break;
                    }
                }
            }
        }

        public string GetExistingServiceName(string[] serviceNames)
        {
            // With several candidate names, the first one installed as a service is returned;
            // otherwise, or with a single name, the first name is used. An empty array throws
            // IndexOutOfRangeException, and the ServiceName comparison is case-sensitive.
            if (serviceNames.Count() > 1)
            {
                var servicesControllers = ServiceController.GetServices();
                foreach (var serviceName in serviceNames)
                {
                    var service = servicesControllers.FirstOrDefault(s => s.ServiceName == serviceName);
                    if (service != null)
                    {
                        return serviceName;
                    }
                }
            }

            return serviceNames[0];
        }

        /// <summary>
        /// repairs processes and services that stopped
        /// </summary>
        /// <param name="eventid">service id</param>
        /// <param name="serviceToStart">name of process or service</param>
        public void Repair(MessagesId eventid, string serviceToStart)
        {
            // Only the two repairable event kinds are handled, and only service entries are
            // restarted; process entries and unknown names are left alone.
            if (eventid == MessagesId.SoftwareMonitorSwHasNotRun || eventid == MessagesId.SoftwareMonitorSwIsInTransition)
            {
                try
                {
                    _logger.Verbose("Start repairing");
                    var sw = _softwaresToMonitor.FirstOrDefault(sw1 => sw1.ApplicationName.Equals(serviceToStart));
                    if (sw != null)
                    {
                        if (sw.Type == (int)SoftwareType.Service)
                        {
                            // The restart runs on its own thread, and its outcome is reported by
                            // RepairService; the parameter array holds the service name first and
                            // the application name second.
                            var t = new Thread(RepairService) { Name = "RepairService" };
                            var exeName = GetExistingServiceName(sw.ExecutableName);
                            var parameter = new[] { exeName, serviceToStart };
                            t.Start(parameter);
                            
                            // For File History, a restart alone may not be enough, so its per-user
                            // setting is also read and a warning is posted when it is not enabled.
                            if (serviceToStart.Equals(LocalizedMessages.GetMessage(MessagesId.FileHistoryApplicationName), StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (!FileHistoryIsOn())
                                {
                                    _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.FileHistoryIsOff, SeverityLevel.Warning, SeverityLevel.Warning);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error("Failed to start service " + serviceToStart);
                    _logger.Error(ex);
                }
            }
        }

        public void UnregisterIsvApplication(string appGuidPass)
        {
            lock (SynchRoot)
            {
                try
                {
                    // Guid.ToString gives the lowercase hyphenated form, so appGuidPass must use
                    // that exact form to match.
                    var configurationRemoved = _softwareMonitorData.SoftwareData.Any(sw => sw.Guid.ToString() == appGuidPass);
                    _softwareMonitorData.SoftwareData.RemoveAll(sw => sw.Guid.ToString() == appGuidPass);
                    // The status is reset to Success even when nothing matched.
                    _swMonitoringStatus = SeverityLevel.Success;

                    if (configurationRemoved)
                    {
                        _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorEventGood, SeverityLevel.Success, _swMonitoringStatus);
                        // A grace of 0 disables the startup grace for the reloaded entries.
                        _startupTimeout = 0;
                        if (LoadMonitoredSoftwares(false))
                        {
                            UpdateMonitoringState();
                        }
                    }
                }
                catch(Exception ex)
                {
                    _logger.Error("Failed to unregister isv sw to monitor");
                    _logger.Error(ex);
                }
            }
        }

        public void RegisterIsvApplication(Guid guid)
        {
            // ISV applications are added only while monitoring is user configured and at least one
            // entry exists.
            if (SoftwareMonitorIsnotConfigured)
            {
                return;
            }

            AddIsvSoftwaresTotheMonotoredSoftwares(guid);

            _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
        }

        public void UpdateIsvRegistration(string appGuid)
        {
            // Read before unregistering, because the removal may empty the list and make the check
            // return true.
            var oldRegistration = !SoftwareMonitorIsnotConfigured;

            UnregisterIsvApplication(appGuid);

            if (oldRegistration)
            {
                AddIsvSoftwaresTotheMonotoredSoftwares(new Guid(appGuid));
                _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.None, SeverityLevel.Unknown, _swMonitoringStatus);
            }
        }

        private void AddIsvSoftwaresTotheMonotoredSoftwares(Guid guid)
        {
            lock (SynchRoot)
            {
                try
                {
                    // Matching is by string form of the Guid; each ISV record becomes an entry
                    // with a single executable name. An item that is not an IsvSoftwareData makes
                    // Cast throw, and the catch below logs it.
                    var softwares = _isvSwMonitorData.IsvSoftwareData.Cast<IsvSoftwareData>().Where(softwareToMonitor => softwareToMonitor.Guid == guid.ToString())
                        .Select(
                            softwareToMonitor => new EVLEVIA_MonitoredSoftware(softwareToMonitor.Guid.ToString())
                            {
                                ExecutableName = new[] { softwareToMonitor.ExecutableName },
                                ApplicationName = softwareToMonitor.ApplicationName,
                                Type = (int)softwareToMonitor.ExcecutableType
                            }).ToList();
                    
                    AddSoftwaresTotheMonitoredSoftwares(softwares);
                }
                catch (Exception ex)
                {
                    _logger.Error("an error occur while trying to set isv software to be monitored.");
                    _logger.Error(ex);
                }
            }
        }

        private void AddSoftwaresTotheMonitoredSoftwares(List<EVLEVIA_MonitoredSoftware> softwares)
        {
            lock (SynchRoot)
            {
                try
                {
                    // Incoming entries are dropped when an entry with the same application name,
                    // compared case-sensitively, is already monitored.
                    var newSoftwares = GetUniqueSoftwares(softwares);

                    if (newSoftwares.Count == 0)
                    {
                        return;
                    }

                    // New entries go ahead of the existing ones, e.g. current [A,B] plus incoming
                    // [B,C] becomes [C,A,B]. SetObjectsToMonitor then saves and reloads the whole
                    // list.
                    newSoftwares.AddRange(_softwaresToMonitor);

                    SetObjectsToMonitor(newSoftwares);
                }
                catch (Exception ex)
                {
                    _logger.Error("an error occur while trying to set isv software to be monitored.");
                    _logger.Error(ex);
                }
            }
        }

        private List<EVLEVIA_MonitoredSoftware> GetUniqueSoftwares(List<EVLEVIA_MonitoredSoftware> softwares)
        {
            var uniqueSoftwares = new List<EVLEVIA_MonitoredSoftware>();
            // Only existing entries are compared, so duplicates within the incoming list itself
            // are kept.
            foreach (var newSw in softwares)
            {
                if (!_softwaresToMonitor.Exists(sw => sw.ApplicationName.Equals(newSw.ApplicationName)))
                {
                    uniqueSoftwares.Add(newSw);
                }
            }
            return uniqueSoftwares;
        }

        private bool SoftwareMonitorIsnotConfigured
        {
            // True when the list is empty or the user has never configured the monitor through
            // SetObjectsToMonitor.
            get { return _softwaresToMonitor.Count == 0 || !_softwareMonitorData.UserConfiguredSoftwareMonitor; }
        }

        private static bool FileHistoryIsOn()
        {
            var fileHistoryIsOn = false;

            // The path is built from the local application data folder of the account this code
            // runs as.
            var userProfilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            var file = userProfilePath + @"\Microsoft\Windows\FileHistory\Configuration\Config1.xml";

            if (System.IO.File.Exists(file))
            {
                var doc = new System.Xml.XmlDocument();
                // Without a resolver, external DTDs and entities in the file are not fetched.
                doc.XmlResolver = null;
                doc.Load(file);

                var userConfigNode = doc.SelectSingleNode("DataProtectionUserConfig");
                if (userConfigNode != null)
                {
                    var dpStatus = userConfigNode.SelectSingleNode("DPStatus");

                    if (dpStatus != null)
                    {
                        var dpStatusStr = dpStatus.InnerText.Trim();
                        // File History counts as on only when DPStatus under the
                        // DataProtectionUserConfig root reads exactly "ENABLED". A missing file or
                        // node gives false, and load errors reach Repair's catch.
                        fileHistoryIsOn = "ENABLED".Equals(dpStatusStr);
                    }
                }
            }

            return fileHistoryIsOn;
        }

        private void RepairService(object repairParameter)
        {
            using (var revertToSelfContext = new RevertToSelfContext())
            {
                // The parameter is the array built in Repair: the service name first, then the
                // application name.
                var parameters = repairParameter as string[];
                string serviceToStart = parameters[0];
                string serviceApplicationName = parameters[1];
                _logger.Verbose(string.Format("Restarting service {0}", serviceToStart));

                // A failed start posts a "cannot repair" warning with advice, keyed by the
                // application name; success posts nothing here, and the next tick reports the
                // running state.
                if (!WindowsServiceAPIs.StartService(serviceToStart, 1))
                {
                    _messages.AddMessage(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorEventCannotRepair, MessagesId.SoftwareMonitorEventCannotRepairAdvice, SeverityLevel.Warning, _swMonitoringStatus, serviceApplicationName);
                }
            }
        }

        private void SetApplicationIgnoreAndState(string eventSubId, bool ignore)
        {
            // Only entries whose application name matches eventSubId exactly are changed.
            _softwaresToMonitor.ForEach(app =>
            {
                if (app.ApplicationName.Equals(eventSubId))
                {
                    app.Ignore = ignore;
                    // Un-ignoring an entry that is in an error state raises the status to Critical
                    // at once and posts a message with no UI alert, without waiting for the next
                    // tick.
                    if (!ignore && InErrorState((SoftwareState)app.State))
                    {
                        _swMonitoringStatus = SeverityLevel.Critical;
                        _messages.AddMessageWithNoUiAlert(SoftwareMonitorImpl.ApplicationId, string.Empty, MessagesId.None, _swMonitoringStatus);
                    }
                }
            });
            
            // The persisted flag is set for matching names and left unchanged for the rest, so the
            // choice survives a reload.
            _softwareMonitorData.SoftwareData.ForEach(app => app.Ignore = app.ApplicationName.Equals(eventSubId) ? ignore : app.Ignore);

            _serviceData.Save();
        }

        #region IExporterImporter

        public ExpImpAppStatus StatusDetails
        {
            get
            {
                return new ExpImpAppStatus
                {
                    Name = Name,
                    IsConfigured = _softwareMonitorData.SoftwareData != null && _softwareMonitorData.SoftwareData.Count > 0
                };
            }
        }

        public object ExportData()
        {
            // Exports the persisted list itself; ImportData expects the same List<SoftwareData>
            // type back.
            return _softwareMonitorData.SoftwareData;
        }

        public string ImportData(object data, SecureString key, string[] currentData)
        {
            // An empty string means success; every path of this method returns it.
            const string success = "";

            if (data == null)
            {
                _logger.Warning("Import Software Monitor - data is null");
                return success;
            }

            // Data of any other type is accepted without importing anything.
            var swsList = data as List<SoftwareData>;

            if (swsList == null)
            {
                return success;
            }

            var softwaresToMonitorList = new List<EVLEVIA_MonitoredSoftware>();
            softwaresToMonitorList.AddRange(swsList.Select(
                software => new EVLEVIA_MonitoredSoftware(software.Guid.ToString())
                {
                    Type = (int)software.ExecutableType,
                    ApplicationName = software.ApplicationName,
                    ExecutableName = software.ExecutableName.ToArray()
                }));

            // File History and Windows Defender entries are dropped on Windows 7.
            if (WindowsVersion.Version == Intel.EVLEVIA.Utils.OperatingSystemVersion.Windows7)
            {
                softwaresToMonitorList.RemoveAll(software => software.ExecutableName.Contains("fhsvc"));
                softwaresToMonitorList.RemoveAll(software => software.ExecutableName.Contains("WinDefend"));
            }

            var softwaresAvailableOnTarget = new List<EVLEVIA_MonitoredSoftware>();
            // currentData[1] holds the target's serialized software list. Only imported entries
            // that match one of them by Guid or by application name, ignoring case, are kept;
            // without that list nothing is imported.
            if (currentData != null && currentData.Length > 1 && currentData[1] != null)
            {
                var evleviaMonitoredSoftwares = StringSerializer.DeserializeObject<List<Software>>(currentData[1]);
                if (evleviaMonitoredSoftwares != null && evleviaMonitoredSoftwares.Count() > 0)
                {
                    foreach (var app in softwaresToMonitorList)
                    {
                        if (evleviaMonitoredSoftwares.Exists(s => s.Guid.Equals(app.Guid) || s.ApplicationName.Equals(app.ApplicationName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            softwaresAvailableOnTarget.Add(app);
                        }
                    }
                }
            }

            lock (SynchRoot)
            {
                // Switching the destination makes SetObjectsToMonitor's result message go to the
                // import destination; it is set back to UI in the same locked block.
                _configurationAlertDestination = AlertDestination.Import;
                AddSoftwaresTotheMonitoredSoftwares(softwaresAvailableOnTarget);
                // Every matched entry is recorded as saved in the service, including ones that
                // AddSoftwaresTotheMonitoredSoftwares skipped as already monitored.
                AddToImportedSoftwares(softwaresAvailableOnTarget);
                _configurationAlertDestination = AlertDestination.UI;
            }

            return success;
        }

        public string CanImportData(object data)
        {
            const string success = "";
            return success;
        }

        private void AddToImportedSoftwares(List<EVLEVIA_MonitoredSoftware> softwaresToMonitorList)
        {
            try
            {
                // A Guid that does not parse throws and is logged, and nothing from this batch is
                // recorded.
                _softwareMonitorData.SoftwaresSavedInTheService.AddRange(softwaresToMonitorList.Select(software => new SoftwareData
                                        {
                                            ExecutableName = new List<string>(software.ExecutableName),
                                            ApplicationName = software.ApplicationName,
                                            ExecutableType = (SoftwareType) software.Type,
                                            Guid = new Guid(software.Guid)
                                        }));
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to add softwares to the imported softwares list");
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Checks if a software is currently running
        /// </summary>
        private bool IsRunning(SoftwareData softwareData)
        {
            // Only Process and Service types are checked; any other type counts as running.
            if (softwareData.ExecutableType == SoftwareType.Process
                && SoftwareMonitorUtils.GetProcessState(softwareData.ExecutableName) != SoftwareState.Running)
            {
                return false;
            }

            if (softwareData.ExecutableType == SoftwareType.Service
                && SoftwareMonitorUtils.GetServiceState(softwareData.ExecutableName) != SoftwareState.Running)
            {
                return false;
            }

            return true;
        }

        public ExpImpProfileStatus CheckData(object data)
        {
            // Null data and an empty list need no configuration; any other data, including data of
            // the wrong type, leads to the configure page.
            if (data == null)
            {
                _logger.Warning("Import Software Monitor - data is null");
                return ExpImpProfileStatus.SUCCESS;
            }

            var swsList = data as List<SoftwareData>;
            
            if (swsList != null && swsList.Count == 0)
            {
                return ExpImpProfileStatus.SUCCESS;
            }

            return ExpImpProfileStatus.CONFIGURE_PAGE;
        }

        #endregion

        #region ISoftwareMonitor

        public bool UserConfiguredSoftwareMonitor
        {
            get
            {
                return _softwareMonitorData.UserConfiguredSoftwareMonitor;
            }
        }

        public bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            var ret = true;
            // Suspend is recorded as a shutdown, so an error logged around suspend is later judged
            // against this time; every power event returns true.
            if (powerStatus == PowerBroadcastStatus.Suspend)
            {
                SetShutDownTimeinRegistry();
                ret = true;
            }

            return ret;
        }

        #endregion

    }
}
