using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.EnergySaver.Service
{
    /// <summary>
    /// ES WMI extension installer class.
    /// </summary>
    public class EnergySaverWmiExtensionInstaller : WmiExtensionInstallerBase
    {
        /// <summary>
        /// Initializes a new instance of the EnergySaverWmiExtensionInstaller class.
        /// </summary>
        public EnergySaverWmiExtensionInstaller()
        {
        }
    }
}
