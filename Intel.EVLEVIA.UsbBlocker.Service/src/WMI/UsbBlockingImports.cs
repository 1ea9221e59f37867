/*
 * A MEF-exported holder that receives the logger, the IUsbBlocker and the service manager by
 * constructor injection; the WMI classes built on WmiImportedBase<UsbBlockingImports> reach them
 * through Imports.
 */
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    [Export]
    public class UsbBlockingImports
    {
        [ImportingConstructor]
        public UsbBlockingImports(ILogger logger,
            IUsbBlocker processing,
            IServiceManager serviceManager)
        {
            Logger = logger;
            Processing = processing;
            ServiceManager = serviceManager;
        }

        public ILogger Logger { get; private set; }
        public IUsbBlocker Processing { get; private set; }
        public IServiceManager ServiceManager { get; private set; }
    }
}
