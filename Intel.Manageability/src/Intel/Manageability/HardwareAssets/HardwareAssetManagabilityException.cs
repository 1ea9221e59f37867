/*
 * Exception that carries a HardwareAssetFailure value for hardware asset errors. It sits in the
 * HardwareAssets namespace, not Exceptions, and its internal constructors pass every argument
 * unchanged to ManageabilityException<HardwareAssetFailure>.
 */
using System;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.HardwareAssets
{
    /// <summary>
    /// An exception for ease of troubleshooting of hardware asset errors
    /// </summary>
    public class HardwareAssetManagabilityException : ManageabilityException<HardwareAssetFailure>
    {
        /// <summary>
        /// Status code and inner exception both given.
        /// </summary>
        internal HardwareAssetManagabilityException(string s, string source, string machineOrigin, HardwareAssetFailure failure, string tip, uint? ptStatus, Exception inner) :
            base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        { }

        /// <summary>
        /// Status code without a cause.
        /// </summary>
        internal HardwareAssetManagabilityException(string s, string source, string machineOrigin, HardwareAssetFailure failure, string tip, uint? ptStatus) :
            base(s, source, machineOrigin, failure, tip, ptStatus)
        { }

        internal HardwareAssetManagabilityException(string s, string source, string machineOrigin, HardwareAssetFailure failure, string tip) :
            base(s, source, machineOrigin, failure, tip)
        { }

        /// <summary>
        /// Cause without a status code.
        /// </summary>
        internal HardwareAssetManagabilityException(string s, string source, string machineOrigin, HardwareAssetFailure failure, string tip, Exception inner) :
            base(s, source, machineOrigin, failure, tip, inner)
        { }
    }
}
