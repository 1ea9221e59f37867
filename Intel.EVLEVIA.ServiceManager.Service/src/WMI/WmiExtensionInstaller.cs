using Intel.EVLEVIA.Common;
using System.ComponentModel;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    /// <summary>
    /// Installs the schema of this assembly's WMI classes (033's installer helper runs InstallUtil
    /// on the assembly).
    /// </summary>
    [RunInstaller(true)]
    public class WmiExtensionInstaller : WmiExtensionInstallerBase
    {
    }
}
