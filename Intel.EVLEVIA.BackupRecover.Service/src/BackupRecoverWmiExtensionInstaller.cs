/*
 * Supplies a concrete subclass of WmiExtensionInstallerBase with no members of its own, so all
 * installer behaviour is inherited.
 */
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    public class BackupRecoverWmiExtensionInstaller : WmiExtensionInstallerBase
    {
        public BackupRecoverWmiExtensionInstaller()
        {

        }
    }
}
