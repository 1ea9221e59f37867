/*
 * Hosts the service pieces. Start composes the service assemblies with the service's configuration
 * data (014) through MEF, hands the container to MefWmiAdapter for the WMI classes, registers every
 * IWmiProvider and starts every ServicePiece, the service manager first, before the service is
 * declared ready. Power events and shutdown go to every piece; Stop stops the pieces in reverse
 * order and unregisters the providers. A piece or provider that fails is logged and keeps none of
 * the others from its work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using ServiceManagerPiece = Intel.EVLEVIA.ServiceManager.Service.ServiceManager;

namespace Intel.EVLEVIA.SynoLorService
{
    internal sealed class ServiceControl : IDisposable
    {
        /// <summary>
        /// The service assemblies (the files 033's installer helper registers), in the order their
        /// pieces start after the service manager.
        /// </summary>
        private static readonly string[] ServiceAssemblies =
        {
            "Intel.SmallBusinessAdvantage.General.Enrollment",
            "Intel.SmallBusinessAdvantage.General.MessageEvent",
            "Intel.EVLEVIA.EnergySaver.Service",
            "Intel.SmallBusinessAdvantage.BackupRecover.Service",
            "Intel.SmallBusinessAdvantage.HealthCenter.Service",
            "Intel.SmallBusinessAdvantage.SoftwareMonitor.Service",
            "Intel.SmallBusinessAdvantage.UsbBlocker.Service"
        };

        private readonly ILogger _logger = EvleviaLogger.Instance;
        private readonly TextWriter _console;
        private CompositionContainer _container;
        private List<IWmiProvider> _providers = new List<IWmiProvider>();
        private List<ServicePiece> _pieces = new List<ServicePiece>();

        /// <param name="console">Where the console mode shows each step; null under the service control manager.</param>
        public ServiceControl(TextWriter console)
        {
            _console = console;
        }

        public void Start()
        {
            ServiceManagerPiece.StartCheckUpgrade();
            var serviceData = ServiceData.Load();
            if (ServiceManagerPiece.UpgradedFromVersion != null)
            {
                ServiceData.ConvertWhenUpgrade(serviceData, ServiceManagerPiece.UpgradedFromVersion);
            }

            // The pieces add their messages while they are built: in the language the user chose last.
            var culture = serviceData.EnrollmentData.LastKnownCulture;
            LocalizedMessages.Culture = string.IsNullOrEmpty(culture) ? CultureInfo.CurrentUICulture : new CultureInfo(culture);

            _container = Compose(serviceData);
            MefWmiAdapter.Initialize(_container);

            _providers = _container.GetExportedValues<IWmiProvider>().ToList();
            foreach (var provider in _providers)
            {
                Run("Register WMI provider " + provider.Name, provider.Register);
            }

            var serviceManager = (ServiceManagerPiece)_container.GetExportedValue<IServiceManager>();
            _pieces = _container.GetExportedValues<ServicePiece>().OrderBy(piece => piece == serviceManager ? 0 : 1).ToList();
            foreach (var piece in _pieces)
            {
                Run("Start " + piece.GetType().Name, piece.Start);
            }

            serviceManager.SetServiceReady(true);
            ServiceManagerPiece.EndCheckUpgrade();
            Report("The service is ready");
        }

        public void Stop()
        {
            foreach (var piece in Enumerable.Reverse(_pieces))
            {
                Run("Stop " + piece.GetType().Name, piece.Stop);
            }
            foreach (var provider in Enumerable.Reverse(_providers))
            {
                Run("Unregister WMI provider " + provider.Name, provider.Unregister);
            }
        }

        /// <summary>
        /// The power change is accepted when every piece accepts it.
        /// </summary>
        public bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            var accepted = true;
            foreach (var piece in _pieces)
            {
                Run("Power event " + powerStatus + " to " + piece.GetType().Name, () => accepted &= piece.OnPowerEvent(powerStatus));
            }
            return accepted;
        }

        public void Shutdown()
        {
            foreach (var piece in _pieces)
            {
                Run("Shutdown " + piece.GetType().Name, piece.Shutdown);
            }
        }

        public void Dispose()
        {
            if (_container != null)
            {
                _container.Dispose();
            }
        }

        /// <summary>
        /// The parts of the service assemblies, the sections of the service's data (ServiceData
        /// exports itself as IServiceData and each section; a section its platform lacks, such as
        /// EnergySaverData without the IntelEnergyChecker feature, is exported as null) and the
        /// service log, whose export is a static member of the Utils assembly (a catalog over that
        /// assembly fails under Mono on a WPF converter type).
        /// </summary>
        private static CompositionContainer Compose(ServiceData serviceData)
        {
            var catalog = new AggregateCatalog(ServiceAssemblies.Select(name => new TypeCatalog(Types(Assembly.Load(name)).Where(IsReadablePart))));
            var container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            batch.AddPart(AttributedModelServices.CreatePart(serviceData));
            batch.AddExportedValue<ILogger>(EvleviaLogger.Instance);
            container.Compose(batch);
            return container;
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(type => type != null);
            }
        }

        /// <summary>
        /// The WMI classes (WmiImportedBase) are no MEF parts: they take their imports through
        /// MefWmiAdapter. Mono's System.Core lacks their WMI provider attributes ([ManagementEntity]
        /// ...), and types whose members name a type Mono lacks (010's File History reader, with
        /// System.Diagnostics.Eventing.Reader) can't be loaded or read either: an AssemblyCatalog
        /// over these assemblies throws there, so each type is read on its own. On Windows every
        /// part passes.
        /// </summary>
        private static bool IsReadablePart(Type type)
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(WmiImportedBase<>))
                {
                    return false;
                }
            }
            try
            {
                return new TypeCatalog(type).Parts.Any();
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private void Run(string step, Action action)
        {
            try
            {
                action();
                Report(step + ": done");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, step + ": failed");
                Report(step + ": failed (" + ex.Message + ")");
            }
        }

        private void Report(string line)
        {
            _logger.Info(line);
            if (_console != null)
            {
                _console.WriteLine(line);
            }
        }
    }
}
