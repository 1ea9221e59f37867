using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.Storage
{
    /// <summary>
    /// Third party data storage of an AMT instance. This library has no client for the firmware's
    /// third party data storage service, so every operation reports the feature as not supported.
    /// </summary>
    internal class StorageManager : BaseImpl, IStorage
    {
        public StorageManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        public uint MTU { get { throw NotSupported(); } }
        public IStorageApplication RegisterApplication(string enterpriseName, string vendorName, string appName, Guid uuid, string handle) { throw NotSupported(); }
        public IStorageApplication RegisterApplication(string enterpriseName, string vendorName, string appName, Guid uuid) { throw NotSupported(); }
        public IApplicationInfo CreateApplication(string enterpriseName, string vendorName, string appName, Guid uuid, uint handle, bool handleIsvalid) { throw NotSupported(); }

        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("Third party data storage is not supported by this library.");
        }
    }
}
