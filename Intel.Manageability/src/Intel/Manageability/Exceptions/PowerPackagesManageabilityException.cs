/*
 * Defines an exception keyed by PowerPackagesFailures codes, adding no members of its own. Each
 * constructor passes the message, source, machine origin, failure and tip straight to the generic
 * ManageabilityException base, optionally with a status value and an inner exception.
 */
using System;
using System.Security.Permissions;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// constructors for PowerPackagesException class
    /// </summary>
    public class PowerPackagesManageabilityException : ManageabilityException<PowerPackagesFailures>
    {
        /// <summary>
        /// Every constructor is internal, so only code in the same assembly can create this
        /// exception.
        /// </summary>
        internal PowerPackagesManageabilityException(string s, string source, string machineOrigin, PowerPackagesFailures failure, string tip, uint? ptStatus, Exception inner) : base(s, source, machineOrigin, failure, tip, ptStatus, inner) { }
        internal PowerPackagesManageabilityException(string s, string source, string machineOrigin, PowerPackagesFailures failure, string tip, uint? ptStatus) : base(s, source, machineOrigin, failure, tip, ptStatus) { }
        internal PowerPackagesManageabilityException(string s, string source, string machineOrigin, PowerPackagesFailures failure, string tip) : base(s, source, machineOrigin, failure, tip) { }
        internal PowerPackagesManageabilityException(string s, string source, string machineOrigin, PowerPackagesFailures failure, string tip, Exception inner) : base(s, source, machineOrigin, failure, tip, inner) { }
    }
}
