/*
 * Exception type for user-consent failures: it adds no behavior, and its four internal
 * constructors, callable only within this assembly, forward straight to
 * ManageabilityException<UserConsentFailure>, differing only in whether a PT status and an inner
 * exception are passed.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    public class UserConsentManageabilityException : ManageabilityException<UserConsentFailure>
    {
        internal UserConsentManageabilityException(string s, string source, string machineOrigin, UserConsentFailure failure, string tip, uint? ptStatus, Exception inner)
            : base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        {
        }

        internal UserConsentManageabilityException(string s, string source, string machineOrigin, UserConsentFailure failure, string tip, uint? ptStatus)
            : base(s, source, machineOrigin, failure, tip, ptStatus)
        {
        }

        /// <summary>
        /// Overloads without ptStatus serve failures that carry no device status code.
        /// </summary>
        internal UserConsentManageabilityException(string s, string source, string machineOrigin, UserConsentFailure failure, string tip)
            : base(s, source, machineOrigin, failure, tip)
        {
        }

        internal UserConsentManageabilityException(string s, string source, string machineOrigin, UserConsentFailure failure, string tip, Exception inner)
            : base(s, source, machineOrigin, failure, tip, inner)
        {
        }
    }
}
