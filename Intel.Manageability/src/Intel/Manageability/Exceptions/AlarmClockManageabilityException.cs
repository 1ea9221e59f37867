/*
 * Exception that carries an AlarmClockFailure for alarm clock errors. Each internal constructor
 * forwards its arguments unchanged to ManageabilityException<AlarmClockFailure>; code outside this
 * assembly can only catch it.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of alarm clock errors
    /// </summary>
    public class AlarmClockManageabilityException : ManageabilityException<AlarmClockFailure>
    {
        /// <summary>
        /// Status code and inner exception both given.
        /// </summary>
        internal AlarmClockManageabilityException(string s, string source, string machineOrigin, AlarmClockFailure failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        /// <summary>
        /// Status code given, with no inner exception.
        /// </summary>
        internal AlarmClockManageabilityException(string s, string source, string machineOrigin, AlarmClockFailure failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal AlarmClockManageabilityException(string s, string source, string machineOrigin, AlarmClockFailure failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Wraps a lower-level exception when no status code is known.
        /// </summary>
        internal AlarmClockManageabilityException(string s, string source, string machineOrigin, AlarmClockFailure failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
