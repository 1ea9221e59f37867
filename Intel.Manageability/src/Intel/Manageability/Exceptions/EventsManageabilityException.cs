/*
 * Builds exceptions tagged with an EventsFailures value by passing every argument unchanged to the
 * generic ManageabilityException base, which stores the machine origin, failure, tip and optional
 * status code. The constructors are internal, so only this assembly can create the exception.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Custom exception for ease of troubleshooting events errors
    /// </summary>
    public class EventsManageabilityException : ManageabilityException<EventsFailures>
    {
        internal EventsManageabilityException(string s, string source, string machineOrigin, EventsFailures failure, string tip, uint? ptStatus, Exception inner) : 
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        {}

        internal EventsManageabilityException(string s, string source, string machineOrigin, EventsFailures failure, string tip, uint? ptStatus) : 
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        /// <summary>
        /// Leaves PT_STATUS null, as does the constructor below, because the base is given no
        /// status.
        /// </summary>
        internal EventsManageabilityException(string s, string source, string machineOrigin, EventsFailures failure, string tip) : 
            base(s, source, machineOrigin, failure, tip)
        {}

        internal EventsManageabilityException(string s, string source, string machineOrigin, EventsFailures failure, string tip, Exception inner) : 
            base(s, source, machineOrigin, failure, tip, inner)
        {}
    }
}
