/*
 * Exposes the application GUID that identifies the backup and recover feature.
 */
using System;

namespace Intel.EVLEVIA.BackupRecover.Common
{
    public class BackupRecoverImpl
    {
        public static readonly Guid ApplicationId = Intel.EVLEVIA.Common.Configuration.GlobalApplicationInfo.BackupRecoverGuid;
    }
}
