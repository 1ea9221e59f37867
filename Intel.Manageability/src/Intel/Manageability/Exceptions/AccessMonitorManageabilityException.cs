/*
 * Defines the exception type for Access Monitor failures, tagged with an AccessMonitorFailure
 * value. Its four internal constructors pass everything unchanged to the generic
 * ManageabilityException base and differ only in whether a nullable status code and an inner
 * exception are supplied.
 */
using Intel.Manageability;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Exception associated with the Access Monitor (KVM) feature. All exceptions
    /// associated with this feature are subclasses of ManageabilityException
    /// </summary>
    public class AccessMonitorManageabilityException : ManageabilityException<AccessMonitorFailure>
    {
        /// <summary>
        /// The fullest form: both the status and the underlying cause are kept.
        /// </summary>
        internal AccessMonitorManageabilityException(string s, string source, string machineOrigin, AccessMonitorFailure failure, string tip, uint? ptStatus, System.Exception inner) 
            : base(s, source, machineOrigin, failure, tip, ptStatus, inner) { }
        internal AccessMonitorManageabilityException(string s, string source, string machineOrigin, AccessMonitorFailure failure, string tip, uint? ptStatus) 
            : base(s, source, machineOrigin, failure, tip, ptStatus) { }
        /// <summary>
        /// Neither status nor cause is passed, so the base gets only the message fields.
        /// </summary>
        internal AccessMonitorManageabilityException(string s, string source, string machineOrigin, AccessMonitorFailure failure, string tip) 
            : base(s, source, machineOrigin, failure, tip) { }
        /// <summary>
        /// Keeps the cause but takes no status argument.
        /// </summary>
        internal AccessMonitorManageabilityException(string s, string source, string machineOrigin, AccessMonitorFailure failure, string tip, System.Exception inner) 
            : base(s, source, machineOrigin, failure, tip, inner) { }
    }
}
