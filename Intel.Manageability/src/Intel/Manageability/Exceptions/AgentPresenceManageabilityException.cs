/*
 * Exception that carries an AgentPresenceFailure for agent presence errors. Its internal
 * constructors pass every argument straight to ManageabilityException<AgentPresenceFailure>, so
 * only this assembly can raise it.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of agent presence errors
    /// </summary>
    public class AgentPresenceManageabilityException : ManageabilityException<AgentPresenceFailure>
    {
        /// <summary>
        /// The overloads differ only in whether the status code and the inner exception are
        /// supplied.
        /// </summary>
        internal AgentPresenceManageabilityException(string s, string source, string machineOrigin, AgentPresenceFailure failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal AgentPresenceManageabilityException(string s, string source, string machineOrigin, AgentPresenceFailure failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        /// <summary>
        /// Neither a status code nor an inner exception is given.
        /// </summary>
        internal AgentPresenceManageabilityException(string s, string source, string machineOrigin, AgentPresenceFailure failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Inner exception without a status code.
        /// </summary>
        internal AgentPresenceManageabilityException(string s, string source, string machineOrigin, AgentPresenceFailure failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
