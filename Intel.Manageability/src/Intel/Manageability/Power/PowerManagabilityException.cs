/*
 * Carries a PowerFailure together with the message, the source method, the machine and a tip. The
 * four constructors differ only in whether a firmware status and an inner exception are added, and
 * each passes its arguments unchanged to ManageabilityException<PowerFailure>.
 */
using System;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.Power
{
    /// <summary>
    /// An exception for ease of troubleshooting of power errors
    /// </summary>
    public class PowerManagabilityException : ManageabilityException<PowerFailure>
    {
        /// <summary>
        /// All constructors are internal, so only this library raises the exception; ptStatus is
        /// nullable.
        /// </summary>
        internal PowerManagabilityException(string s, string source, string machineOrigin, PowerFailure failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal PowerManagabilityException(string s, string source, string machineOrigin, PowerFailure failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal PowerManagabilityException(string s, string source, string machineOrigin, PowerFailure failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        internal PowerManagabilityException(string s, string source, string machineOrigin, PowerFailure failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
