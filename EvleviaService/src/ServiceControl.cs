/*
 * Starts and stops every service component: a web socket event server, a fixed set of WCF service
 * hosts, event hosts, and plug-ins from the shared plugin manager. Start only queues this work on
 * a BackgroundWorker so the start callback returns quickly. The worker opens each host, starts
 * each plug-in and then sends a platform type event. Stop reverses the order, stopping plug-ins
 * before closing hosts and the web socket server. The worker fills the host list, and Stop waits
 * for the worker before it reads the list, so it closes every host the worker added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using EvleviaCommon;
using EvleviaCommon.Extensions;
using EvleviaCommon.Localization;
using EvleviaCommon.Plugins;
using EvleviaServiceCore;
using EvleviaServiceCore.AdminSettings;
using EvleviaServiceCore.IumEvents;
using EvleviaServiceCore.PlatformDetection;
using EvleviaServiceCore.Telemetry;
using EvleviaServiceCore.UiEventLogger;
using EvleviaServiceCore.WebSocket;

namespace EvleviaService
{
    /// <summary>
    /// Lifecycle contract shared by the Windows service and the console host; Start must come
    /// before Stop.
    /// </summary>
    internal interface IServiceControl
    {
        void Start(bool setupForTesting);

        void Stop();

        bool PowerEvent(PowerBroadcastStatus powerStatus);

        void Shutdown();
    }

    internal sealed class ServiceControl : Disposable, IServiceControl
    {
        private bool _setupForTesting;
        /// <summary>
        /// Filled on the setup worker thread and closed in order by StopHostComponents.
        /// </summary>
        private readonly List<ServiceHost> _hosts;

        // If loading components on the main thread blocks, the service is stopped
        // by the system.
        private readonly BackgroundWorker _setupThread;

        /// <summary>
        /// The plugin manager is a shared singleton, so the plug-ins loaded on the worker are the
        /// same ones Stop later looks up by name.
        /// </summary>
        private readonly PluginManager<IServicePlugin> _pluginManager;

        public ServiceControl()
        {
            _pluginManager = PluginManager<IServicePlugin>.Instance;
            _hosts = new List<ServiceHost>();
            _setupThread = new BackgroundWorker();
            _setupThread.DoWork += StartServiceThread;
        }

        public override void DisposeManaged()
        {
            if (_setupThread != null)
            {
                _setupThread.Dispose();
            }
        }

        #region Service Tasks

        public void Start(bool setupForTesting)
        {
            Logger.WriteInfo(LocalizedMessagesId.EvleviaService_Starting);

            var messageService = LocalizedUtils.GetMessage(LocalizedMessagesId.ProductName);
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            Logger.WriteInfo(LocalizedMessagesId.ServiceVersion, messageService, version);

            _setupForTesting = setupForTesting;

            // The worker method is static, so it receives everything it needs through this object
            // instead of through instance fields.
            var args = new StartupThreadArgs
            {
                PluginManager = _pluginManager,
                SetupForTesting = _setupForTesting,
                Hosts = _hosts
            };

            // RunWorkerAsync returns at once, so EvleviaService_Started is logged before any host is open.
            // Calling it again while the worker is still busy throws InvalidOperationException.
            _setupThread.RunWorkerAsync(args);

            Logger.WriteInfo(LocalizedMessagesId.EvleviaService_Started);
        }

        private static void StartServiceThread(object sender, DoWorkEventArgs e)
        {
            var args = e.Argument as StartupThreadArgs;
            if (args == null)
            {
                Logger.WriteDebug("Missing required arguments to Intel(R) EVLEVIA service startup thread.");
                return;
            }

            StartHostComponents(args.Hosts, args.SetupForTesting);
            StartPlugins(args.PluginManager, args.SetupForTesting);

            // send event to open settings page per configuration and platform type
            var ws = EventWebSocket.Instance;
            var eventWebSocketData = new EventWebSocketData(EventWebSocketData.EventType.DEVICE_PLATFORM_TYPE, "");
            ws.SendEvent(eventWebSocketData);
        }

        private static void StartHostComponents(ICollection<ServiceHost> hosts, bool setupForTesting)
        {
            Logger.WriteDebug("Setup for testing is " + setupForTesting);

            // The web socket server starts before any host opens. StopHostComponents mirrors this
            // and stops it only after all hosts are closed.
            EventWebSocket.StartWebSocketServer();

            hosts.Add(LocaleSetter.CreateWebServiceHost());
            hosts.Add(EventLogging.CreateWebServiceHost());
            hosts.Add(PlatformDetection.CreateWebServiceHost());
            hosts.Add(AdminUserSettings.CreateWebServiceHost(setupForTesting));
            hosts.Add(AdminUserSettings.CreateServiceHost(setupForTesting));
            hosts.Add(UninstallUnconfigure.CreateServiceHost());
            hosts.Add(TelemetryEndpoint.CreateWebServiceHost());

            // Event hosts are added after the fixed hosts, so they open last and close last.
            IumEvent.CreateServiceHostsAndCheckStatus(setupForTesting).ForEach(hosts.Add);

            foreach (var host in hosts)
            {
                // Each host opens in its own try, so a failure is logged at debug level and the
                // other hosts still open. The failed host stays in the list, and Stop still tries
                // to close it.
                try
                {
                    foreach (var endpoint in host.Description.Endpoints)
                    {
                        endpoint.Behaviors.Add(new WrappedJsonRequestBehavior());
                    }
                    host.Open();
                    Logger.WriteDebug(string.Format("Opening EVLEVIA service component: {0}", host.Description.ConfigurationName));
                }
                catch (Exception e)
                {
                    Logger.WriteDebug(string.Format("Exception while opening EVLEVIA service component: {0}", host.Description.ConfigurationName), e);
                }
            }
        }

        private static void StartPlugins(IPluginManager<IServicePlugin> pluginManager, bool setupForTest)
        {
            var pluginNames = new List<string>();

            Logger.WriteInfo(LocalizedMessagesId.EvleviaServicePlugins_Starting);
            try
            {
                Logger.WriteDebug("Begin loading EVLEVIA Service plug-ins...");
                // If loading throws, pluginNames stays empty and no plug-in starts, yet
                // EvleviaServicePlugins_Started is still logged.
                pluginManager.LoadPlugins();
                pluginNames = pluginManager.GetPluginNames().ToList();
            }
            catch (Exception e)
            {
                Logger.WriteDebug("Error while loading EVLEVIA service plug-ins.", e);
            }

            Logger.WriteDebug("Loaded EVLEVIA Service plug-ins.");
            foreach (var pluginName in pluginNames)
            {
                // Each plug-in starts in its own try, so one failure does not stop the rest from
                // starting.
                try
                {
                    pluginManager.GetPlugin(pluginName).Start(setupForTest);
                    Logger.WriteDebug("Started EVLEVIA Service plug-in: " + pluginName);
                }
                catch (Exception e)
                {
                    Logger.WriteDebug("Error while starting EVLEVIA service plug-ins.", e);
                }
            }

            Logger.WriteInfo(LocalizedMessagesId.EvleviaServicePlugins_Started);
        }

        public void Stop()
        {
            Logger.WriteInfo(LocalizedMessagesId.EvleviaService_Stopping);

            // Any running startup work ends first, so every host it adds is in the list.
            SpinWait.SpinUntil(() => !_setupThread.IsBusy);

            // Plug-ins stop before the hosts close and before the web socket server goes down.
            StopPlugins();
            StopHostComponents();
           
            Logger.WriteInfo(LocalizedMessagesId.EvleviaService_Stopped);
        }

        private void StopHostComponents()
        {
            // Telemetry shuts down before any host is closed.
            TelemetryEndpoint.ShutdownTelemetry();

            foreach (var host in _hosts)
            {
                try
                {
                    host.Close();
                    Logger.WriteDebug(string.Format("Closing EVLEVIA service component: {0}", host.Description.ConfigurationName));
                }
                catch (Exception e)
                {
                    Logger.WriteDebug(string.Format("Exception while closing EVLEVIA service component: {0}", host.Description.ConfigurationName), e);
                }
            }

            EventWebSocket.StopWebSocketServer();
        }

        private void StopPlugins()
        {
            // Names come from the shared plugin manager, so plug-ins that failed to start are
            // still asked to stop.
            var pluginNames = new List<string>();

            try
            {
                Logger.WriteDebug("Begin stopping EVLEVIA Service plug-ins...");
                pluginNames = _pluginManager.GetPluginNames().ToList();
            }
            catch (Exception e)
            {
                Logger.WriteDebug("Error while stopping EVLEVIA service plug-ins.", e);
            }

            Logger.WriteDebug("Begin stopping plug-ins...");
            foreach (var pluginName in pluginNames)
            {
                try
                {
                    Logger.WriteDebug("Stopping Plug-in: " + pluginName);
                    _pluginManager.GetPlugin(pluginName).Stop();
                }
                catch (Exception e)
                {
                    Logger.WriteDebug("Error while loading EVLEVIA service plug-ins.", e);
                }
            }
            Logger.WriteDebug("End stopping plug-ins.");
        }

        public bool PowerEvent(PowerBroadcastStatus powerStatus)
        {
            Logger.WriteDebug("In ServiceControl PowerEvent");
            // Every power status, including a resume, shuts telemetry down, and the event is
            // always accepted.
            TelemetryEndpoint.ShutdownTelemetry();
            return true;
        }

        public void Shutdown()
        {
            // Only telemetry is stopped here; hosts and plug-ins stay open.
            TelemetryEndpoint.ShutdownTelemetry();
            Logger.WriteDebug("In ServiceControl Shutdown");
        }

        /// <summary>
        /// Carries the plugin manager, the testing flag and the host list into the static worker
        /// method; Hosts is the same list object as _hosts.
        /// </summary>
        private class StartupThreadArgs
        {
            public ICollection<ServiceHost> Hosts;
            public bool SetupForTesting;
            public IPluginManager<IServicePlugin> PluginManager;
        }
        #endregion
    }
}
