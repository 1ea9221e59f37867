/*
 * RunInstaller(true) makes installer tools pick up this WmiExtensionInstallerBase subclass.
 */
using Intel.EVLEVIA.Common;
using System.ComponentModel;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    [RunInstaller(true)]
    public class WmiExtensionInstaller : WmiExtensionInstallerBase 
    {
        public WmiExtensionInstaller() 
        {  
        }
    }
}
