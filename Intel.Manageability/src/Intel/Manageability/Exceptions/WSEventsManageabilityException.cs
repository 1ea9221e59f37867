/*
 * Exception that carries a WSEventsFailures value for WS-Management event errors. Its internal
 * constructors forward everything to ManageabilityException<WSEventsFailures>; callers pick an
 * overload by whether they have a status code and an inner exception.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of WS events errors
    /// </summary>
    public class WSEventsManageabilityException : ManageabilityException<WSEventsFailures>
    {
        /// <summary>
        /// Status code and cause both present.
        /// </summary>
        internal WSEventsManageabilityException(string s, string source, string machineOrigin, WSEventsFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        /// <summary>
        /// Status code only.
        /// </summary>
        internal WSEventsManageabilityException(string s, string source, string machineOrigin, WSEventsFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal WSEventsManageabilityException(string s, string source, string machineOrigin, WSEventsFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Cause only, with no status code.
        /// </summary>
        internal WSEventsManageabilityException(string s, string source, string machineOrigin, WSEventsFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
