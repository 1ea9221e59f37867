/*
 * Exception that carries a RemoteAccessFailures value for remote access errors. All four internal
 * constructors pass their arguments unchanged to ManageabilityException<RemoteAccessFailures> and
 * add no state of their own.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of remote access errors
    /// </summary>
    public class RemoteAccessManageabiltyException : ManageabilityException<RemoteAccessFailures>
    {
        /// <summary>
        /// Used when both the status code and the underlying exception are known.
        /// </summary>
        internal RemoteAccessManageabiltyException(string s, string source, string machineOrigin, RemoteAccessFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal RemoteAccessManageabiltyException(string s, string source, string machineOrigin, RemoteAccessFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        /// <summary>
        /// The plainest form, with no status code and no cause.
        /// </summary>
        internal RemoteAccessManageabiltyException(string s, string source, string machineOrigin, RemoteAccessFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Wraps a lower-level exception with no status code.
        /// </summary>
        internal RemoteAccessManageabiltyException(string s, string source, string machineOrigin, RemoteAccessFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
