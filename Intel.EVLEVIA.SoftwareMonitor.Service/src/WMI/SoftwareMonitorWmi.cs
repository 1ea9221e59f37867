/*
 * Registers this assembly's WMI instrumentation and supplies, through MEF, the dependencies that
 * the WMI classes read via Imports. SoftwareMonitorWmi is exported as an IWmiProvider whose
 * Register and Unregister pass the executing assembly to InstrumentationManager.
 * SoftwareMonitorImports bundles the logger, the ISoftwareMonitor and the service manager.
 */
using System;
using System.Reflection;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.SoftwareMonitor.Service.WMI;

using System.ComponentModel;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.SoftwareMonitor.Service.WMI
{
    [RunInstaller(true)]
    public class WmiExtensionInstaller : WmiExtensionInstallerBase
    {
        public WmiExtensionInstaller()
        {
        }
    }

    [Export(typeof(IWmiProvider))]
    class SoftwareMonitorWmi : IWmiProvider
    {
        private string _name = "SoftwareMonitor";
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Exceptions from registration are rethrown unchanged, so the caller sees the failure.
        /// </summary>
        public void Register()
        {
            try
            {
                InstrumentationManager.RegisterAssembly(Assembly.GetExecutingAssembly());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Unregister()
        {
            try
            {
                InstrumentationManager.UnregisterAssembly(Assembly.GetExecutingAssembly());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    //
    // Important dependencies that can be injected to the WMI object on construction
    //
    
    [Export]
    public class SoftwareMonitorImports
    {
        /// <summary>
        /// MEF calls this constructor during composition and fills all three dependencies. The
        /// properties have private setters, so they stay as injected.
        /// </summary>
        [ImportingConstructor]
        public SoftwareMonitorImports(
            ILogger logger, 
            ISoftwareMonitor monitor, 
            IServiceManager serviceManager)
        {
            Logger = logger;
            Monitor = monitor;
            ServiceManager = serviceManager;
        }
        
        public ILogger Logger { get; private set;}
        public ISoftwareMonitor Monitor { get; private set; }
        public IServiceManager ServiceManager { get; private set; }
    }
}
