/*
 * Exception that carries an ACLFailures value for access control list errors. Every constructor is
 * internal and hands its arguments unchanged to ManageabilityException<ACLFailures>, so code
 * outside the assembly can catch it but cannot create it.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of access control list errors
    /// </summary>
    public class ACLManageabilityException : ManageabilityException<ACLFailures>
    {
        /// <summary>
        /// Fullest form, with both the status code and the inner exception given.
        /// </summary>
        internal ACLManageabilityException(string s, string source, string machineOrigin, ACLFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal ACLManageabilityException(string s, string source, string machineOrigin, ACLFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal ACLManageabilityException(string s, string source, string machineOrigin, ACLFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        internal ACLManageabilityException(string s, string source, string machineOrigin, ACLFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }

        /// <summary>
        /// Short form that passes the source, machine origin and tip as empty strings, not null.
        /// </summary>
        internal ACLManageabilityException(string s, ACLFailures failure) :
            base(s, string.Empty, string.Empty, failure, string.Empty)
        { }

        /// <summary>
        /// Keeps the source but leaves the other texts empty; the failure comes before the source
        /// here, unlike in the longer overloads.
        /// </summary>
        internal ACLManageabilityException(string s, ACLFailures failure, string source) :
            base(s, source, string.Empty, failure, string.Empty)
        { }
    }
}
