/*
 * Exception that carries a KVMFailures value for KVM errors. Its four internal constructors
 * forward their arguments unchanged to ManageabilityException<KVMFailures>, so code outside the
 * assembly cannot construct it.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of KVM errors
    /// </summary>
    public class KVMManageabilityException : ManageabilityException<KVMFailures>
    {
        /// <summary>
        /// Status code and inner exception both supplied.
        /// </summary>
        internal KVMManageabilityException(string s, string source, string machineOrigin, KVMFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        /// <summary>
        /// Status code without an inner exception.
        /// </summary>
        internal KVMManageabilityException(string s, string source, string machineOrigin, KVMFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal KVMManageabilityException(string s, string source, string machineOrigin, KVMFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Inner exception without a status code.
        /// </summary>
        internal KVMManageabilityException(string s, string source, string machineOrigin, KVMFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
