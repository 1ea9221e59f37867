/*
 * Holds a snapshot of AMT storage capacity, usage and resource limits as unsigned 32-bit values.
 * Every setter is internal, so code outside the assembly can only read the figures.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.Manageability.Storage.Admin
{
    /// <summary>
    /// Provides statistics about the status of the storage space and its resource limitations on AMT.
    /// </summary>
    [ComVisible(false)]
    public class StorageStatistics
    {
        public UInt32 BytesCapacity { get; internal set; }

        public UInt32 BytesInUse { get; internal set; }

        public UInt32 PartnerBytesCapacity { get; internal set; }

        public UInt32 PartnerBytesInUse { get; internal set; }

        public UInt32 NonPartnerBytesCapacity { get; internal set; }

        public UInt32 NonPartnerBytesInUse { get; internal set; }

        public UInt32 NonPartnerMaxByteLimit { get; internal set; }

        public UInt32 MaxApplications { get; internal set; }

        public UInt32 MaxEnterprises { get; internal set; }

        public UInt32 MaxActiveStorageSessions { get; internal set; }

        public UInt32 MaxPermissionGroupsPerBlock { get; internal set; }

        public UInt32 MaxMembersPerPermissionGroup { get; internal set; }
    }
}
