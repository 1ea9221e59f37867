/*
 * One shared instance hosts the Telemetry web endpoint and forwards the web UI's events to a
 * provider that MEF loads from DLLs in the service's base directory. Events are dropped while the
 * user has not opted in or while no provider was loaded. The provider is initialized when the
 * first event is recorded after opting in. Opting out or ShutdownTelemetry deinitializes it, so
 * the next recorded event initializes it again. _lock guards _optIn, _initialized and every call
 * into the provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using EvleviaCommon;
using EvleviaCommon.Localization;

namespace EvleviaServiceCore.Telemetry
{
    /// <summary>
    /// Local service through which the web UI records telemetry events. Events go to the telemetry
    /// SDK (the ITelemetryServiceProvider exported by a TelemetrySdk*.dll beside the service) only
    /// while the user has opted in.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TelemetryEndpoint : ITelemetry
    {
        private const string AppId = "EVLEVIA Next";
        private const string ProviderSearchPattern = "TelemetrySdk*.dll";

        /// <summary>
        /// Created on the first CreateWebServiceHost, and the same object is what ShutdownTelemetry
        /// later deinitializes.
        /// </summary>
        private static readonly Lazy<TelemetryEndpoint> LazyInstance = new Lazy<TelemetryEndpoint>(() => new TelemetryEndpoint());

        /// <summary>
        /// AllowDefault lets composition succeed without a matching export; _provider then stays
        /// null and Record drops every event.
        /// </summary>
        [Import(typeof(ITelemetryServiceProvider), AllowDefault = true)]
        private ITelemetryServiceProvider _provider;

        private readonly object _lock = new object();
        private bool _optIn;
        private bool _initialized;

        private TelemetryEndpoint()
        {
            try
            {
                // Only files matching TelemetrySdk*.dll in the service's base directory are
                // scanned for the provider export.
                var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, ProviderSearchPattern);
                new CompositionContainer(catalog).SatisfyImportsOnce(this);
            }
            catch (Exception e)
            {
                // A composition failure is only logged; the endpoint still runs, and with no
                // provider it records nothing.
                Logger.WriteDebug("Unable to load the telemetry service provider.", e);
            }
        }

        public static ServiceHost CreateWebServiceHost()
        {
            var binding = WcfConsts.GetWcfBaseHttpBinding();
            var address = new Uri(WcfConsts.WcfBaseHttpEndPoint + "Telemetry");
            // Handing ServiceHost an object instead of a type needs InstanceContextMode.Single,
            // which the class attribute sets. There are no base addresses because the endpoint
            // address is absolute.
            var service = new ServiceHost(LazyInstance.Value, new Uri[] { });
            var endpoint = service.AddServiceEndpoint(typeof(ITelemetry), binding, address);

            // WebHttpBehavior lets the web UI call the contract over plain HTTP, and the CORS
            // behavior lets a page from another origin call it.
            endpoint.Behaviors.Add(new WebHttpBehavior());
            endpoint.Behaviors.Add(new EnableCrossOriginResourceSharingBehavior());
            Logger.WriteDebug("Telemetry service running at: " + address.AbsoluteUri);
            return service;
        }

        /// <summary>
        /// Ends the telemetry session; a later event starts a new one.
        /// </summary>
        public static void ShutdownTelemetry()
        {
            // Checking IsValueCreated avoids creating the instance, and scanning for a provider,
            // only to shut it down.
            if (LazyInstance.IsValueCreated)
            {
                LazyInstance.Value.Deinitialize();
            }
        }

        public void GetOptions()
        {
        }

        public void AppStarted(bool telemetryOptIn)
        {
            // The choice is stored first, so the AppStarted event below is recorded or dropped
            // under the new setting.
            TelemetryOptIn(telemetryOptIn);
            Record("AppStarted", new KeyValuePair<string, string>[0]);
        }

        public void AppExited()
        {
            Record("AppExited", new KeyValuePair<string, string>[0]);
        }

        public void TelemetryOptIn(bool telemetryOptIn)
        {
            lock (_lock)
            {
                _optIn = telemetryOptIn;
            }

            // Deinitialize takes _lock itself, so it is called after the lock above has been
            // released.
            if (!telemetryOptIn)
            {
                Deinitialize();
            }
        }

        public void RecordEvent(string eventName, string argName, string argVal)
        {
            Record(eventName, new[] { new KeyValuePair<string, string>(argName, argVal) });
        }

        private void Record(string eventName, IEnumerable<KeyValuePair<string, string>> segments)
        {
            lock (_lock)
            {
                if (!_optIn || _provider == null)
                {
                    return;
                }

                // A return of 0 from Initialize counts as success; any other value leaves
                // _initialized false, and the next event tries again.
                if (!_initialized)
                {
                    var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    var clientAttributes = new[] { new KeyValuePair<string, string>("ServiceVersion", version) };
                    _initialized = _provider.Initialize(AppId, clientAttributes) == 0;
                }

                // The warning covers both a failed initialization and a nonzero RecordEvent
                // result; the event is not retried.
                if (!_initialized || _provider.RecordEvent(eventName, segments) != 0)
                {
                    Logger.WriteWarning(LocalizedMessagesId.TelemetryError);
                }
            }
        }

        private void Deinitialize()
        {
            lock (_lock)
            {
                // Guarding on _initialized means repeated opt-outs, or an opt-out followed by
                // shutdown, call the provider's Deinitialize only once per session.
                if (_initialized)
                {
                    _provider.Deinitialize();
                    _initialized = false;
                }
            }
        }
    }
}
