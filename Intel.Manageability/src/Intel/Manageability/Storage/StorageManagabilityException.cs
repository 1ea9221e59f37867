/*
 * Wraps storage-library failures in the shared manageability exception type, keyed by a
 * StorageFailure value. Its four public constructors add no state or logic of their own. Each
 * hands its arguments unchanged to the matching base constructor, and they differ only in whether
 * a status value and an inner exception are supplied.
 */
namespace Intel.Manageability.Storage
{
    using Intel.Manageability.Exceptions;
    using System;

    /// <summary>
    ///   Exceptions thrown by the Storage Library
    /// </summary>
    public class StorageManagabilityException : ManageabilityException<StorageFailure>
    {
        /// <summary>
        /// The widest form, carrying both the optional status and the inner exception.
        /// </summary>
        public StorageManagabilityException(String s, String source, String machineOrigin, StorageFailure failure, String tip, UInt32? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        {
        }

        public StorageManagabilityException(String s, String source, String machineOrigin, StorageFailure failure, String tip, UInt32? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        {
        }

        public StorageManagabilityException(String s, String source, String machineOrigin, StorageFailure failure, String tip) :
            base(s, source, machineOrigin, failure, tip)
        {
        }

        public StorageManagabilityException(String s, String source, String machineOrigin, StorageFailure failure, String tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        {
        }
    }
}
