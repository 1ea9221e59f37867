/*
 * Represents a time synchronization failure, carrying a TimeSynchronizationFailures code plus
 * message, source, machine origin, tip, optional status and inner exception. All the constructors
 * are internal and forward every argument to the generic ManageabilityException base, so only this
 * assembly can create it.
 */
using System;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.TimeSynchronization
{
    /// <summary>
    /// The exception that is thrown when an error in the Manageability Time Synchronization subsystem occurs.
    /// </summary>
    public class TimeSynchronizationManageabilityException : ManageabilityException<TimeSynchronizationFailures>
    {
        /// <summary>
        /// The four constructors differ only in whether a ptStatus value and an inner exception are
        /// supplied.
        /// </summary>
        internal TimeSynchronizationManageabilityException(string s, string source, string machineOrigin, TimeSynchronizationFailures failure, string tip, uint? ptStatus, Exception inner) : base(s, source, machineOrigin, failure, tip, ptStatus, inner) { }
        internal TimeSynchronizationManageabilityException(string s, string source, string machineOrigin, TimeSynchronizationFailures failure, string tip, uint? ptStatus) : base(s, source, machineOrigin, failure, tip, ptStatus) { }

        internal TimeSynchronizationManageabilityException(string s, string source, string machineOrigin, TimeSynchronizationFailures failure, string tip) : base(s, source, machineOrigin, failure, tip) { }
        internal TimeSynchronizationManageabilityException(string s, string source, string machineOrigin, TimeSynchronizationFailures failure, string tip, Exception inner) : base(s, source, machineOrigin, failure, tip, inner) { }
    }
}
