// <summary>
// Defines the <see cref="ServiceControl" />
// </summary>
namespace EvleviaService
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceProcess;
    using System.Threading;
    using EvleviaCommon;
    using EvleviaCommon.Consts;
    using EvleviaCommon.Localization;
    using EvleviaCommon.Plugins;
    using EvleviaServiceCore.UiEventLogger;
    using EvleviaServiceCore.WebSocket;

    /// <summary>
    /// Defines the <see cref="IServiceControl" />
    /// </summary>
    internal interface IServiceControl
    {
        /// <summary>
        /// The Start
        /// </summary>
        /// <param name="setupForTesting">The setupForTesting<see cref="bool"/></param>
        void Start(bool setupForTesting);

        /// <summary>
        /// The Stop
        /// </summary>
        void Stop();

        /// <summary>
        /// The PowerEvent
        /// </summary>
        /// <param name="powerStatus">The powerStatus<see cref="PowerBroadcastStatus"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool PowerEvent(PowerBroadcastStatus powerStatus);

        /// <summary>
        /// The Shutdown
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// Starting happens on a BackgroundWorker so that Start returns at once. The worker opens the
    /// web hosts and the event socket, then loads and starts the plug-ins, adding each host to
    /// _hosts. Stop works in the reverse order: plug-ins first, then the hosts and the socket.
    /// </summary>
    internal sealed class ServiceControl : Disposable, IServiceControl
    {
        /// <summary>
        /// Defines the _setupForTesting
        /// </summary>
        private bool _setupForTesting;

        /// <summary>
        /// Defines the _hosts
        /// </summary>
        private readonly List<ServiceHost> _hosts;

        /// <summary>
        /// Defines the _setupThread
        /// </summary>
        private readonly BackgroundWorker _setupThread;

        /// <summary>
        /// Set while no startup work is running; Stop waits on it before stopping anything.
        /// </summary>
        private readonly ManualResetEvent _setupDone = new ManualResetEvent(true);

        /// <summary>
        /// Defines the _pluginManager
        /// </summary>
        private readonly IPluginManager<IServicePlugin> _pluginManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceControl"/> class.
        /// </summary>
        public ServiceControl()
        {
            // The plug-in manager is a shared singleton, so StopPlugins asks the same instance for
            // the names that StartPlugins loaded.
            _pluginManager = PluginManager<IServicePlugin>.Instance;
            // The worker thread fills this list and StopHostComponents reads it. Stop waits for
            // the worker to finish before reading it.
            _hosts = new List<ServiceHost>();
            _setupThread = new BackgroundWorker();
            // The handler is attached once, here. RunWorkerAsync throws InvalidOperationException
            // if the worker is still busy, so a second Start must wait until the first startup has
            // finished.
            _setupThread.DoWork += StartServiceThread;
            _setupThread.RunWorkerCompleted += (sender, e) => _setupDone.Set();
        }

        /// <summary>
        /// The DisposeManaged
        /// </summary>
        public override void DisposeManaged()
        {
            // Only the worker is disposed here; hosts and plug-ins are released by Stop, not by
            // disposal.
            if (_setupThread != null)
            {
                _setupThread.Dispose();
            }

            _setupDone.Dispose();
        }

        #region IServiceControl Members
        /// <summary>
        /// The Start
        /// </summary>
        /// <param name="setupForTesting">The setupForTesting<see cref="bool"/></param>
        public void Start(bool setupForTesting)
        {
            Logger.WriteInfo(LocalizedMessagesId.Service_Starting);
            string serviceName = LocalizedUtils.GetMessage(LocalizedMessagesId.ApplicationError);
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            Logger.WriteInfo(LocalizedMessagesId.Service_NameBuildVersion, serviceName, version);
            _setupForTesting = setupForTesting;

            // Everything the worker needs is passed in one argument object, because
            // StartServiceThread is static and cannot read instance fields.
            var startupArgs = new StartupThreadArgs
                                  {
                                      PluginManager = _pluginManager,
                                      SetupForTesting = _setupForTesting,
                                      Hosts = _hosts
                                  };

            // Returns immediately and runs StartServiceThread on a thread-pool thread. An
            // exception that escapes DoWork is caught by BackgroundWorker and handed to
            // RunWorkerCompleted, which has no handler here.
            _setupDone.Reset();
            _setupThread.RunWorkerAsync(startupArgs);

            // This message is logged as soon as the worker is queued, before any host or plug-in
            // has actually started.
            Logger.WriteInfo(LocalizedMessagesId.Service_Started);
        }

        /// <summary>
        /// The StartServiceThread
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="DoWorkEventArgs"/></param>
        private static void StartServiceThread(object sender, DoWorkEventArgs e)
        {
            // The as-cast yields null for a missing argument or one of the wrong type; the worker
            // then logs and returns without starting anything.
            var startupArgs = e.Argument as StartupThreadArgs;
            if (startupArgs == null)
            {
                Logger.WriteDebug("Missing required arguments to Intel(R) EVLEVIA service startup thread.");
                return;
            }

            // Hosts are opened before the plug-ins are loaded, and only after this call returns do
            // the plug-ins start.
            StartHostComponents(startupArgs.Hosts, startupArgs.SetupForTesting);
            StartPlugins(startupArgs.PluginManager, startupArgs.SetupForTesting);
        }

        /// <summary>
        /// The StartHostComponents
        /// </summary>
        /// <param name="hosts">The hosts<see cref="ICollection{ServiceHost}"/></param>
        /// <param name="setupForTesting">The setupForTesting<see cref="bool"/></param>
        private static void StartHostComponents(ICollection<ServiceHost> hosts, bool setupForTesting)
        {
            Logger.WriteDebug("Setup for testing is " + setupForTesting);

            // Register any RESTful hosts here, if we have any
            hosts.Add(EvleviaCommon.Localization.LocaleSetter.CreateWebServiceHost());

            // Host this here explicilty because EventLogging is a required service from the Core Service package,
            // and we don't scan for CoreDevices/Packages since that's slow and legacy
            hosts.Add(EventLogging.CreateWebServiceHost());

            // Register any SOAP hosts here
            hosts.Add(EvleviaServiceCore.PlatformDetection.PlatformDetection.CreateWebServiceHost());
            // Of the hosts, only the two admin settings hosts receive the setupForTesting flag.
            hosts.Add(EvleviaServiceCore.AdminSettings.AdminUserSettings.CreateWebServiceHost(setupForTesting));

            // Authenticated SOAP Web Service.
            hosts.Add(EvleviaServiceCore.AdminSettings.AdminUserSettings.CreateServiceHost(setupForTesting));
            // By this point the list holds six hosts; none of them is open until the loop below
            // runs.
            hosts.Add(EvleviaServiceCore.UninstallUnconfigure.CreateServiceHost());

            // Start Event Websocket
            EventWebSocket.StartWebSocketServer();

            // Open all hosts after we've collected them
            foreach (var scsHost in hosts)
            {
                // Each host is opened in its own try block, so one failing host does not keep the
                // rest from opening. A failed host stays in the list, and Stop still tries to
                // close it.
                try
                {
                    scsHost.Open();
                    // This line is written only after Open succeeds, so an "Opening" entry in the
                    // log means the host did open.
                    Logger.WriteDebug(string.Format("Opening EVLEVIA service component: {0}", scsHost.Description.ConfigurationName));
                }
                catch (Exception ex)
                {
                    // Open failures are logged only at debug level; the service carries on without
                    // that endpoint.
                    Logger.WriteDebug(string.Format("Exception while opening EVLEVIA service component: {0}", scsHost.Description.ConfigurationName), ex);
                }
            }
        }

        /// <summary>
        /// The StartPlugins
        /// </summary>
        /// <param name="pluginManager">The pluginManager<see cref="IPluginManager{IServicePlugin}"/></param>
        /// <param name="setupForTest">The setupForTest<see cref="bool"/></param>
        private static void StartPlugins(IPluginManager<IServicePlugin> pluginManager, bool setupForTest)
        {
            // The list starts empty, so if loading throws, the loop below runs zero times and no
            // plug-in is started.
            IList<string> pluginNames = new List<string>();
            Logger.WriteInfo(LocalizedMessagesId.Service_PluginsLoadingInfo);
            try
            {
                Logger.WriteDebug("Begin loading EVLEVIA Service plug-ins...");
                pluginManager.LoadPlugins();
                // ToList takes a fixed copy of the names, which the start loop then walks.
                pluginNames = pluginManager.GetPluginNames().ToList();
            }
            catch (Exception ex)
            {
                Logger.WriteDebug("Error while loading EVLEVIA service plug-ins.", ex);
            }

            // This line is logged even when loading failed above.
            Logger.WriteDebug("Loaded EVLEVIA Service plug-ins.");

            foreach (string pluginName in pluginNames)
            {
                try
                {
                    // Each plug-in is started in its own try block; a failure is logged, and the
                    // next plug-in is still started.
                    pluginManager.GetPlugin(pluginName).Start(setupForTest);

                    Logger.WriteDebug("Started EVLEVIA Service plug-in: " + pluginName);
                }
                catch (Exception ex)
                {
                    Logger.WriteDebug("Error while starting EVLEVIA service plug-ins.", ex);
                }
            }

            Logger.WriteInfo(LocalizedMessagesId.Service_PluginsLoaded);
        }

        /// <summary>
        /// The Stop
        /// </summary>
        public void Stop()
        {
            Logger.WriteInfo(LocalizedMessagesId.Service_Stopping);

            // Wait for any running startup work, so every host it adds is in the list.
            _setupDone.WaitOne();

            // Plug-ins are stopped before the hosts are closed, which reverses the start order.
            StopPlugins();

            StopHostComponents();

            Logger.WriteInfo(LocalizedMessagesId.Service_Stopped);
        }

        /// <summary>
        /// The StopHostComponents
        /// </summary>
        private void StopHostComponents()
        {
            // Close all hosts
            foreach (var scsHost in _hosts)
            {
                try
                {
                    // Hosts are closed in the order they were added, each in its own try block, so
                    // one failing Close does not skip the rest.
                    scsHost.Close();
                    Logger.WriteDebug(string.Format("Closing EVLEVIA service component: {0}", scsHost.Description.ConfigurationName));
                }
                catch (Exception ex)
                {
                    Logger.WriteDebug(string.Format("Exception while closing EVLEVIA service component: {0}", scsHost.Description.ConfigurationName), ex);
                }
            }

            // The event socket is stopped only after every host in the list has been through
            // Close.
            EventWebSocket.StopWebSocketServer();
        }

        /// <summary>
        /// The StopPlugins
        /// </summary>
        private void StopPlugins()
        {
            // As in StartPlugins, an empty starting list means that a failure to get the names
            // leaves nothing to stop.
            IList<string> pluginNames = new List<string>();
            try
            {
                Logger.WriteDebug("Begin stopping EVLEVIA Service plug-ins...");
                pluginNames = _pluginManager.GetPluginNames().ToList();
            }
            catch (Exception ex)
            {
                Logger.WriteDebug("Error while stopping EVLEVIA service plug-ins.", ex);
            }

            Logger.WriteDebug("Begin stopping plug-ins...");
            foreach (string pluginName in pluginNames)
            {
                try
                {
                    Logger.WriteDebug("Stopping Plug-in: " + pluginName);
                    // Each plug-in is stopped in its own try block, so one that throws does not
                    // keep the others from stopping.
                    _pluginManager.GetPlugin(pluginName).Stop();
                }
                catch (Exception ex)
                {
                    Logger.WriteDebug("Error while loading EVLEVIA service plug-ins.", ex);
                }
            }

            Logger.WriteDebug("End stopping plug-ins.");
        }

        /// <summary>
        /// The PowerEvent
        /// </summary>
        /// <param name="powerStatus">The powerStatus<see cref="PowerBroadcastStatus"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool PowerEvent(PowerBroadcastStatus powerStatus)
        {
            Logger.WriteDebug("In ServiceControl PowerEvent");
            // Returns true for every power status without acting on it.
            return true;
        }

        /// <summary>
        /// The Shutdown
        /// </summary>
        public void Shutdown()
        {
            // Only writes a debug line; no hosts or plug-ins are stopped here.
            Logger.WriteDebug("In ServiceControl Shutdown");
        }

        /// <summary>
        /// Start fills this argument object through an object initializer, and it is read once at
        /// the top of StartServiceThread.
        /// </summary>
        private class StartupThreadArgs
        {
            /// <summary>
            /// This is the same list instance as _hosts, so hosts added on the worker thread are
            /// the ones StopHostComponents closes.
            /// </summary>
            public ICollection<ServiceHost> Hosts;

            public bool SetupForTesting;

            public IPluginManager<IServicePlugin> PluginManager;
        }
        #endregion
    }
}
