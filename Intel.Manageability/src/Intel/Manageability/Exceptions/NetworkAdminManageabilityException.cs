/*
 * Exception that carries a NetworkAdminFailures value for network administration errors. Each
 * internal constructor forwards all its arguments to ManageabilityException<NetworkAdminFailures>;
 * the overloads differ only in the optional status code and inner exception.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of network administration errors
    /// </summary>
    public class NetworkAdminManageabilityException : ManageabilityException<NetworkAdminFailures>
    {
        /// <summary>
        /// Fullest form, with a status code and a cause.
        /// </summary>
        internal NetworkAdminManageabilityException(string s, string source, string machineOrigin, NetworkAdminFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal NetworkAdminManageabilityException(string s, string source, string machineOrigin, NetworkAdminFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        /// <summary>
        /// Only the message, context, failure and tip.
        /// </summary>
        internal NetworkAdminManageabilityException(string s, string source, string machineOrigin, NetworkAdminFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Cause given, status code left out.
        /// </summary>
        internal NetworkAdminManageabilityException(string s, string source, string machineOrigin, NetworkAdminFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
