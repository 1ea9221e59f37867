/*
 * Exception that carries a WirelessFailures value for wireless errors. Its four internal
 * constructors pass their arguments straight to ManageabilityException<WirelessFailures>, so only
 * this assembly can create it.
 */
using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of wireless errors
    /// </summary>
    public class WirelessManageabilityException : ManageabilityException<WirelessFailures>
    {
        /// <summary>
        /// Fullest form, with a status code and an inner exception.
        /// </summary>
        internal WirelessManageabilityException(string s, string source, string machineOrigin, WirelessFailures failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        internal WirelessManageabilityException(string s, string source, string machineOrigin, WirelessFailures failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        /// <summary>
        /// Neither a status code nor an inner exception.
        /// </summary>
        internal WirelessManageabilityException(string s, string source, string machineOrigin, WirelessFailures failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Keeps the inner exception when no status code is available.
        /// </summary>
        internal WirelessManageabilityException(string s, string source, string machineOrigin, WirelessFailures failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
