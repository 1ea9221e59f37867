/*
 * Exception that carries a CertificateManagementFailures value for certificate management errors.
 * The constructors are internal and add nothing to the base: each one passes its message, source,
 * origin, failure, tip and optional status or inner exception to
 * ManageabilityException<CertificateManagementFailures>.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of certificate management errors
    /// </summary>
    public class CertificateManagementManageabilityException : ManageabilityException<CertificateManagementFailures>
    {
        /// <summary>
        /// Fullest overload, used when both a status code and a cause are known.
        /// </summary>
        internal CertificateManagementManageabilityException(string s, string source, string machineOrigin, CertificateManagementFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal CertificateManagementManageabilityException(string s, string source, string machineOrigin, CertificateManagementFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        /// <summary>
        /// Message, context and failure only.
        /// </summary>
        internal CertificateManagementManageabilityException(string s, string source, string machineOrigin, CertificateManagementFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Keeps the causing exception but has no status code.
        /// </summary>
        internal CertificateManagementManageabilityException(string s, string source, string machineOrigin, CertificateManagementFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
