/*
 * Exception that carries a PETEventsFailures value for PET event errors. Its constructors are
 * internal pass-throughs to ManageabilityException<PETEventsFailures>, so code outside this
 * assembly can catch it but not raise it.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of PET events errors
    /// </summary>
    public class PETEventsManageabilityException : ManageabilityException<PETEventsFailures>
    {
        /// <summary>
        /// Status code and inner exception both given.
        /// </summary>
        internal PETEventsManageabilityException(string s, string source, string machineOrigin, PETEventsFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        /// <summary>
        /// Status code without an inner exception.
        /// </summary>
        internal PETEventsManageabilityException(string s, string source, string machineOrigin, PETEventsFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal PETEventsManageabilityException(string s, string source, string machineOrigin, PETEventsFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Inner exception without a status code.
        /// </summary>
        internal PETEventsManageabilityException(string s, string source, string machineOrigin, PETEventsFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
