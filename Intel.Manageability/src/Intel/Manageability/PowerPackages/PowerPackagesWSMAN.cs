/*
 * Reads and writes the firmware's power packages and idle timeout over WS-Management. Each call
 * builds a new reference on the shared Connection, so nothing is cached between calls. The timeout
 * is a read-modify-write of the single general settings instance. The active package is found by
 * enumerating every scheme, and switching packages invokes SetPowerScheme on the scheme that
 * matches the given GUID. Errors are wrapped by Failure into PowerPackagesManageabilityException,
 * which carries the host address.
 */
using System;
using System.Linq;
using Intel.Management.Wsman;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// Power packages over WS-Management: the firmware's AMT_SystemPowerScheme instances, one of
    /// them active, and the idle timeout in AMT_GeneralSettings.
    /// </summary>
    internal class PowerPackagesWSMAN : CimFrameworkBase, IPowerPackagesInternal
    {
        /// <summary>
        /// The InstanceID filter selects the one general settings instance that both timeout
        /// methods read.
        /// </summary>
        private const string GENERAL_SETTINGS_SQL = "SELECT * FROM AMT_GeneralSettings WHERE InstanceID='Intel(r) AMT: General Settings'";
        private const string SCHEME_SQL = "SELECT * FROM AMT_SystemPowerScheme WHERE SchemeGUID='{0}'";

        private readonly string machineAddress;

        public PowerPackagesWSMAN(AMTInstanceManager amtInstance)
        {
            Client = amtInstance.WsManClient;
            Connection = amtInstance.WsManConnection;
            // Every exception that Failure builds carries this host.
            machineAddress = amtInstance.ConnectionInfoEX.Host;
        }

        public uint GetInactivityTimeout()
        {
            try
            {
                // The property is parsed from text, so a value that is not a valid uint throws and
                // is wrapped below.
                return uint.Parse(Connection.NewReference(GENERAL_SETTINGS_SQL).Get().GetProperty("IdleWakeTimeout").ToString());
            }
            catch (Exception e)
            {
                throw Failure("Failed to get the idle timeout.", "GetInactivityTimeout", e);
            }
        }

        public void SetInactivityTimeout(uint InactivityTimeout)
        {
            try
            {
                IManagedReference settings = Connection.NewReference(GENERAL_SETTINGS_SQL);
                IManagedInstance instance = settings.Get();
                // The instance read just before is written back with only IdleWakeTimeout changed.
                instance.SetProperty("IdleWakeTimeout", InactivityTimeout.ToString());
                settings.Put(instance);
            }
            catch (Exception e)
            {
                throw Failure("Failed to set the idle timeout.", "SetInactivityTimeout", e);
            }
        }

        public string GetPowerPackage()
        {
            try
            {
                foreach (IWsmanItem item in Connection.NewReference("AMT_SystemPowerScheme").Enumerate(null, null))
                {
                    // IsActive is compared as text, and the first scheme whose value is exactly
                    // "true" wins.
                    if (item.Object.GetProperty("IsActive").ToString() == "true")
                        return item.Object.GetProperty("SchemeGUID").ToString();
                }
            }
            catch (Exception e)
            {
                throw Failure("Failed to get the active power package.", "GetPowerPackage", e);
            }
            // This is reached when the enumeration ends without an active scheme, which includes
            // an empty enumeration. It sits outside the try, so it is not wrapped a second time.
            throw Failure("The firmware has no active power package.", "GetPowerPackage", null);
        }

        public void SetPowerPackage(string powerPackageGuid)
        {
            try
            {
                IManagedReference scheme = Connection.NewReference(string.Format(SCHEME_SQL, powerPackageGuid));
                IManagedInstance output = scheme.InvokeMethod(scheme.CreateMethodInput("SetPowerScheme"));
                // A ReturnValue of "0" means success; any other value becomes an exception that
                // names it.
                if (output.GetProperty("ReturnValue").ToString() != "0")
                    throw Failure("SetPowerScheme returned " + output.GetProperty("ReturnValue"), "SetPowerPackage", null);
            }
            catch (PowerPackagesManageabilityException)
            {
                // This rethrows as-is, so the general catch below does not wrap it again and
                // append a second message.
                throw;
            }
            catch (Exception e)
            {
                throw Failure("Failed to set the power package.", "SetPowerPackage", e);
            }
        }

        /// <summary>
        /// The GUID under which this firmware offers the package.
        /// </summary>
        public string ConvertFromEnumValueToString(SupportedSetPowerPackage powerPackage)
        {
            // One enum value can map to several GUIDs; the first scheme in enumeration order whose
            // GUID is in this list is returned. Errors from this enumeration are not wrapped.
            var guids = PowerPackagesManager.GuidsOf(powerPackage).ToList();
            foreach (IWsmanItem item in Connection.NewReference("AMT_SystemPowerScheme").Enumerate(null, null))
            {
                string guid = item.Object.GetProperty("SchemeGUID").ToString();
                if (guids.Contains(guid))
                    return guid;
            }
            throw Failure("The firmware does not offer the power package " + powerPackage, "ConvertFromEnumValueToString", null);
        }

        private PowerPackagesManageabilityException Failure(string message, string source, Exception inner)
        {
            // Without an inner exception the message is used unchanged. Otherwise the inner
            // message is appended and the inner exception kept. The failure kind is always
            // GeneralError.
            return inner == null
                ? new PowerPackagesManageabilityException(message, source, machineAddress, PowerPackagesFailures.GeneralError, string.Empty)
                : new PowerPackagesManageabilityException(message + " " + inner.Message, source, machineAddress, PowerPackagesFailures.GeneralError, string.Empty, inner);
        }
    }
}
