/*
 * Implements the power package operations over the SOAP security administration service. Each
 * method makes one service call, or two in ConvertFromEnumValueToString, and passes the status to
 * Check, which turns any status but success into a PowerPackagesManageabilityException. Package
 * GUIDs travel as Base64 text between this class and PowerPackagesManager.
 */
using System;
using System.Linq;
using HLAPI.General;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using SecurityAdministrationInterface;

namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// Power packages over the SOAP security administration service of firmware before 3.2.
    /// </summary>
    internal class PowerPackagesEOI : IPowerPackagesInternal, IDisposable
    {
        private readonly SecurityAdministrationService service = new SecurityAdministrationService();
        private readonly string machineAddress;

        public PowerPackagesEOI(AMTInstanceManager amtInstance)
        {
            // Configures the service with the instance's connection info before any call; the host
            // is kept only for use in exceptions.
            SOAPConnection.SOAPServiceInit(service, amtInstance.ConnectionInfoEX);
            machineAddress = amtInstance.ConnectionInfoEX.Host;
        }

        public uint GetInactivityTimeout()
        {
            GlobalPowerPolicyType policy;
            Check(service.GetGlobalPowerPolicy(out policy), "GetGlobalPowerPolicy");
            return policy.IdleWakeTimeout;
        }

        public void SetInactivityTimeout(uint InactivityTimeout)
        {
            Check(service.SetGlobalPowerPolicy(new GlobalPowerPolicyType { IdleWakeTimeout = InactivityTimeout }), "SetGlobalPowerPolicy");
        }

        public string GetPowerPackage()
        {
            byte[] guid;
            Check(service.GetActivePowerPackage(out guid), "GetActivePowerPackage");
            // Base64 text is the form that ConvertFromEnumValueToString matches against the
            // GuidsOf strings.
            return Convert.ToBase64String(guid);
        }

        public void SetPowerPackage(string powerPackageGuid)
        {
            // Convert.FromBase64String throws FormatException for text that is not Base64, before
            // the service is called.
            Check(service.SetActivePowerPackage(Convert.FromBase64String(powerPackageGuid)), "SetActivePowerPackage");
        }

        public string ConvertFromEnumValueToString(SupportedSetPowerPackage powerPackage)
        {
            byte[][] offered;
            Check(service.EnumeratePowerPackages(out offered), "EnumeratePowerPackages");
            var guids = PowerPackagesManager.GuidsOf(powerPackage).ToList();
            // Takes the first offered package, in the firmware's order, whose Base64 GUID is among
            // the package's GUIDs.
            string found = offered.Select(g => Convert.ToBase64String(g)).FirstOrDefault(guids.Contains);
            if (found == null)
                throw new PowerPackagesManageabilityException("The firmware does not offer the power package " + powerPackage, "ConvertFromEnumValueToString", machineAddress, PowerPackagesFailures.GeneralError, string.Empty);
            return found;
        }

        private void Check(uint status, string method)
        {
            // Example, following the status helper: a duplicate status gives the message
            // "SetActivePowerPackage returned PT_STATUS_DUPLICATE (0x5)", and the raw status is
            // kept on the exception.
            if (status != (uint)PT_STATUS.PT_STATUS_SUCCESS)
                throw new PowerPackagesManageabilityException(method + " returned " + StatusCodes.ToString((PT_STATUS)status), method, machineAddress, PowerPackagesFailures.GeneralError, string.Empty, status);
        }

        public void Dispose()
        {
            service.Dispose();
        }
    }
}
