/*
 * Chooses a power package backend once, in the constructor, from the firmware version. It maps
 * between the SupportedGetPowerPackages and SupportedSetPowerPackage values and the GUID strings
 * that the backend reads and writes. The GUIDs of a value come from its PowerPackagesAttribute.
 * Reading the active package means finding the value whose GUID list holds the string the backend
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// Power packages of an AMT instance: which power states the firmware stays active in, and
    /// its idle timeout. Firmware 3.2 and later is reached over WS-Management, older over SOAP.
    /// </summary>
    internal class PowerPackagesManager : BaseImpl, IPowerPackages, IDisposable
    {
        private const string AMT_VERSION_3_2 = "3.2";

        private readonly IPowerPackagesInternal powerPackagesInternal;

        public PowerPackagesManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            // Version 3.2 itself, and any version that CompareVersions orders after it, use
            // WS-Management; anything before uses the SOAP backend.
            if (Utils.Utils.CompareVersions(Version, AMT_VERSION_3_2) >= 0)
                powerPackagesInternal = new PowerPackagesWSMAN(amtInstance);
            else
                powerPackagesInternal = new PowerPackagesEOI(amtInstance);
        }

        /// <summary>
        /// Every GUID a firmware may use for the package: the attribute's main GUID and its
        /// alternatives.
        /// </summary>
        internal static IEnumerable<string> GuidsOf(SupportedGetPowerPackages powerPackage)
        {
            // Finds the enum field by the value's name and reads its PowerPackagesAttribute.
            var attribute = (PowerPackagesAttribute)Attribute.GetCustomAttribute(
                typeof(SupportedGetPowerPackages).GetField(powerPackage.ToString()), typeof(PowerPackagesAttribute));
            // Drops unset alternatives, so a package with only a main GUID and one alternative
            // yields a sequence of two.
            return new[] { attribute.PowerPackageString, attribute.PowerPackageGuid2, attribute.PowerPackageGuid3,
                attribute.PowerPackageGuid4, attribute.PowerPackageGuid5 }.Where(g => g != null);
        }

        /// <summary>
        /// The GUIDs of the package that a set request names.
        /// </summary>
        internal static IEnumerable<string> GuidsOf(SupportedSetPowerPackage powerPackage)
        {
            // Maps by name: Enum.Parse throws ArgumentException if no get value has the set
            // value's name.
            return GuidsOf((SupportedGetPowerPackages)Enum.Parse(typeof(SupportedGetPowerPackages), powerPackage.ToString()));
        }

        public LegacyPowerPackageDetails GetPowerPackage()
        {
            string guid = GetPowerPackageInString();
            // Values are tried in the order Enum.GetValues gives. The first whose GUIDs hold the
            // string wins, and only then is the timeout read, as a second call.
            foreach (SupportedGetPowerPackages powerPackage in Enum.GetValues(typeof(SupportedGetPowerPackages)))
            {
                if (GuidsOf(powerPackage).Contains(guid))
                    return new LegacyPowerPackageDetails(powerPackage, GetIdleTimeoutInInt());
            }
            throw new PowerPackagesManageabilityException("The active power package " + guid + " is not a known package.", "GetPowerPackage", MachineAddress, PowerPackagesFailures.GeneralError, string.Empty);
        }

        /// <summary>
        /// Activates the package, then sets the idle timeout.
        /// </summary>
        public void SetPowerPackage(PowerPackageDetails powerPackageDetails)
        {
            // A failure to resolve or activate the package propagates as thrown, before the
            // timeout step is reached.
            powerPackagesInternal.SetPowerPackage(powerPackagesInternal.ConvertFromEnumValueToString(powerPackageDetails.PowerPackage));
            try
            {
                powerPackagesInternal.SetInactivityTimeout(powerPackageDetails.InactivityTimeout);
            }
            catch (ManageabilityException e)
            {
                // The package is already active at this point and is not rolled back, so the
                // failure is reported as TimeOutSetError with the original exception inside.
                // Exceptions other than ManageabilityException pass through unwrapped.
                throw new PowerPackagesManageabilityException("The power package is set but its timeout is not: " + e.Message, "SetPowerPackage", MachineAddress, PowerPackagesFailures.TimeOutSetError, string.Empty, e);
            }
        }

        internal string GetPowerPackageInString()
        {
            return powerPackagesInternal.GetPowerPackage();
        }

        internal uint GetIdleTimeoutInInt()
        {
            return powerPackagesInternal.GetInactivityTimeout();
        }

        public void Dispose()
        {
            // Disposes the backend only when it implements IDisposable, as PowerPackagesEOI does.
            IDisposable disposable = powerPackagesInternal as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
