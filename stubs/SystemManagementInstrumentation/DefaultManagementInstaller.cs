// Stand-in for DefaultManagementInstaller of System.Management.Instrumentation, the base of the
// parts' WMI installers (024 WmiExtensionInstallerBase). It installs nothing: there is no WMI
// repository under Mono.
using System.Configuration.Install;

namespace System.Management.Instrumentation
{
    public class DefaultManagementInstaller : Installer
    {
    }
}
