/*
 * Defines the exception for boot control failures, adding a BootControlFailure code to
 * ManageabilityException's message, source, machine origin and tip. Its four internal constructors
 * differ only in whether a nullable uint ptStatus and an inner exception are given, and each
 * passes its arguments unchanged to the matching base constructor.
 */
using Intel.Manageability.Exceptions;
using System;

namespace Intel.Manageability.BootControl
{
    public class BootControlManagabilityException : ManageabilityException<BootControlFailure>
    {
        internal BootControlManagabilityException(string s, string source, string machineOrigin, BootControlFailure failure, string tip, uint? ptStatus, Exception inner)
            : base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        {
        }

        internal BootControlManagabilityException(string s, string source, string machineOrigin, BootControlFailure failure, string tip, uint? ptStatus)
            : base(s, source, machineOrigin, failure, tip, ptStatus)
        {
        }

        internal BootControlManagabilityException(string s, string source, string machineOrigin, BootControlFailure failure, string tip)
            : base(s, source, machineOrigin, failure, tip)
        {
        }

        internal BootControlManagabilityException(string s, string source, string machineOrigin, BootControlFailure failure, string tip, Exception inner)
            : base(s, source, machineOrigin, failure, tip, inner)
        {
        }
    }
}
