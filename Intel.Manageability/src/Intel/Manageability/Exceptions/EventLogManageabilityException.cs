/*
 * Builds exceptions tagged with an EventLogFailures value by passing every argument unchanged to
 * the generic ManageabilityException base. The base keeps the machine origin, the failure value,
 * the advice text (the counsel argument, stored as Tip) and an optional status code. The four
 * internal constructors differ only in whether a status code and an inner exception are given.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of events logging errors
    /// </summary>
    public class EventLogManageabilityException : ManageabilityException<EventLogFailures>
    {
        internal EventLogManageabilityException(string s, string source, string machineOrigin, EventLogFailures failure, string counsel, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, counsel, ptStatus, inner)
        { }

        internal EventLogManageabilityException(string s, string source, string machineOrigin, EventLogFailures failure, string counsel, uint? ptStatus) :
            base(s, source, machineOrigin, failure, counsel, ptStatus)
        { }

        /// <summary>
        /// With no status argument, the base leaves PT_STATUS null, and the same holds for the next
        /// constructor.
        /// </summary>
        internal EventLogManageabilityException(string s, string source, string machineOrigin, EventLogFailures failure, string counsel) :
            base(s, source, machineOrigin, failure, counsel)
        { }

        internal EventLogManageabilityException(string s, string source, string machineOrigin, EventLogFailures failure, string counsel, Exception inner) :
            base(s, source, machineOrigin, failure, counsel, inner)
        { }
    }

}
