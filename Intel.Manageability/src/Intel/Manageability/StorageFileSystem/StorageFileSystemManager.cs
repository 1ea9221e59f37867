using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.StorageFileSystem
{
    /// <summary>
    /// The storage file system of an AMT instance. This library has no client for the firmware's
    /// third party data storage service, so every operation reports the feature as not supported.
    /// </summary>
    internal class StorageFileSystemManager : BaseImpl, IStorageFileSystem
    {
        public StorageFileSystemManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        public void CreateOrUpdateFile(StorageFile file) { throw NotSupported(); }
        public void AppendFile(StorageFile file) { throw NotSupported(); }
        public void DeleteFile(string fileName) { throw NotSupported(); }
        public StorageFile GetFile(string fileName) { throw NotSupported(); }
        public List<StorageFile> GetAllFiles() { throw NotSupported(); }
        public void DeleteAllFiles() { throw NotSupported(); }

        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("The storage file system is not supported by this library.");
        }
    }
}
