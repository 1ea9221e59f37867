/*
 * Every member of the storage administration interface, property getters included, throws
 * ManageabilityFeatureNotSupportedException, and none of them contacts the firmware.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.Storage.Admin
{
    /// <summary>
    /// Third party data storage administration of an AMT instance. This library has no client for the firmware's
    /// third party data storage service, so every operation reports the feature as not supported.
    /// </summary>
    internal class StorageAdminManager : BaseImpl, IStorageAdmin
    {
        public StorageAdminManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        /// <summary>
        /// These getters throw rather than return empty values, so even reading a property fails.
        /// </summary>
        public string[] Enterprises { get { throw NotSupported(); } }
        public IFullApplicationInfo[] KnownApplications { get { throw NotSupported(); } }
        public StorageStatistics Statistics { get { throw NotSupported(); } }
        /// <summary>
        /// Because the method throws, out parameters such as isDuplicate are never assigned, and
        /// the caller only sees the exception.
        /// </summary>
        public void AddEnterprise(string enterpriseName, out bool isDuplicate) { throw NotSupported(); }
        public void RemoveEnterprise(string enterpriseName) { throw NotSupported(); }
        public void ChangeApplicationAllocation(IFullApplicationInfo application, uint newSize) { throw NotSupported(); }
        public void SetStorageLimits(uint maxPartnerBytesCapacity, uint maxNonParterByteLimit) { throw NotSupported(); }
        public void AddPartnerApplication(string vendorName, string appName, uint bytesToAllocate, out bool appAlreadyExists) { throw NotSupported(); }
        public void RemoveApplication(IFullApplicationInfo oldApp) { throw NotSupported(); }
        public void RemoveAllApplications() { throw NotSupported(); }
        public void RemoveAllEnterprises() { throw NotSupported(); }

        /// <summary>
        /// The exception is built here but thrown in each member, so its stack trace starts at the
        /// member that was called.
        /// </summary>
        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("Third party data storage administration is not supported by this library.");
        }
    }
}
