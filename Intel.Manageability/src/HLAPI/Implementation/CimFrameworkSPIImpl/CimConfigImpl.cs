/*
 * Performs host-based setup and unprovisioning of an AMT device over the WS-Management client
 * taken from the context. Setup first checks that IPS_HostBasedSetupService exists. It then
 * requires client control mode to be allowed while the current control mode is 0. It sends an MD5
 * digest of the admin credentials, built with the device's digest realm, and then switches the
 * client's credentials to the new admin password. Unprovision picks full or partial unprovisioning
 * from the mode and maps failures to manageability exceptions. Both service objects are created
 * lazily and reused for the life of the instance.
 */
using System;
using System.Text;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.Impl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.WSManagement;
using System.Security.Cryptography;

namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    internal class CimConfigImpl:CimFrameworkBase
    {
        #region Private Fields
        private const int PROVISIONING_MODE_CURRENT = 0;
        private const byte CLIENT_CONTROL_MODE = 1;
        private const ushort SETUP_MODE_EXECUTE_CURRENT_PARAMETERS = 2;
        private const uint UNPROVISION_MODE_CURRENT = 0;
        private IPS_HostBasedSetupService hbpService = null;
        private AMT_SetupAndConfigurationService scsService = null;
        #endregion

        #region Private Properties
        /// <summary>
        /// Created on first use and cached, bound to whatever Client is set at that moment.
        /// </summary>
        private IPS_HostBasedSetupService HBPService
        {
            get
            {
                if (hbpService == null)
                {
                    hbpService = new IPS_HostBasedSetupService(Client);
                }
                return hbpService;
            }
        }
        private AMT_SetupAndConfigurationService SCSService
        {
            get
            {
                if (scsService == null)
                {
                    scsService = new AMT_SetupAndConfigurationService(Client);
                }
                return scsService;
            }
        }
        #endregion

        #region Constructor

        public CimConfigImpl(AMTInstanceManager context)
        {
            Client = context.WsManClient;
        }
        #endregion

        #region Internal Functions

        internal void Setup(string newAdminPassword)
        {
            // Check if HBPS is supported on the target device
            try
            {
                // A WSManException from this probe is taken to mean the service is absent; other
                // exception types pass through unchanged.
                HBPService.Get();
            }
            catch (WSManException)
            {
                throw new ManageabilityHostBasedSetupException("Machine does not supports Host Based Setup Service", HBPFailures.HostBasedSetupNotSupported);
            }

            byte[] controlModes = HBPService.AllowedControlModes;

            // Both conditions must hold: mode 1 must appear in AllowedControlModes and
            // CurrentControlMode must equal 0. Otherwise setup is refused before anything is sent.
            if (Array.Exists(controlModes, e => e == CLIENT_CONTROL_MODE) &&
                    HBPService.CurrentControlMode == PROVISIONING_MODE_CURRENT)
            {
                //CLIENT CTRL MODE is allowed

                string digestPass = ComputeDigestPasswordByteArr("admin", newAdminPassword);

                // The password travels only as the digest; the four trailing parameters are passed
                // as null.
                PT_STATUS status = (PT_STATUS)HBPService.Setup(
                    SETUP_MODE_EXECUTE_CURRENT_PARAMETERS,
                    digestPass,
                    null,
                    null,
                    null,
                    null);

                // Any non-success status is reported with HostBasedSetupNotSupported as the
                // failure code.
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                    throw new ManageabilityHostBasedSetupException("Function Setup failed", HBPFailures.HostBasedSetupNotSupported);
            }
            else
            {
                throw new ManageabilityHostBasedSetupException("Ignoring the Setup: The client control mode is disabled", HBPFailures.HostBasedSetupNotSupported);
            }

            // Change the WSMan admin password to the new admin password so that the setup/unprovision operation is successful
            Client.Connection.UserName = "admin";
            // Reached only when Setup returned success, so on any failure above both credentials
            // stay as they were.
            Client.Connection.Password = newAdminPassword;
        }

        /// <summary>
        /// Complete sends Unprovision with mode 0; every other UnprovisionMode value goes to
        /// PartialUnprovision.
        /// </summary>
        internal void Unprovision(Interface.UnprovisionMode mode)
        {
            try
            {
                if (mode == Interface.UnprovisionMode.Complete)
                {
                    PT_STATUS status = (PT_STATUS)SCSService.Unprovision(UNPROVISION_MODE_CURRENT);
                    if (status != PT_STATUS.PT_STATUS_SUCCESS)
                        throw new ManageabilityHostBasedSetupException("Unprovisioning failed", HBPFailures.UnprovisionFailed);
                }
                else
                {
                    PT_STATUS status = (PT_STATUS)SCSService.PartialUnprovision();
                    if (status != PT_STATUS.PT_STATUS_SUCCESS)
                        throw new ManageabilityHostBasedSetupException("Partial Unprovisioning failed", HBPFailures.UnprovisionFailed);
                }
            }
            catch (WSManException ex)
            {
                // The new exception gets the WSManException's message and its inner exception, not
                // the WSManException itself.
                throw new ManageabilityException(ex.Message, ex.InnerException);
            }
        }

        #endregion

        #region Private Helper Functions

        private string ComputeDigestPasswordByteArr(string userName, string password)
        {
            // Reads the AMT_GeneralSettings instance by its InstanceID key, so the digest uses the
            // device's own DigestRealm; the return value is the hex string from
            // ComputeDigestPassword.
            AMT_GeneralSettings settings = new AMT_GeneralSettings(Client);
            AMT_GeneralSettings.CimKeys keys = new AMT_GeneralSettings.CimKeys();
            keys.InstanceID = "Intel(r) AMT: General Settings";
            settings.Get(keys);
            return ComputeDigestPassword(userName, password, settings.DigestRealm);
        }



        private string ComputeDigestPassword(string username, string pass, string digestRealm)
        {

            // Hashes the UTF-8 bytes of "user:realm:password" with MD5. The 16-byte hash becomes
            // 32 lowercase hex characters; for example, a byte of 10 becomes "0a".
            string passwd = username + ":" + digestRealm + ":" + pass;
            StringBuilder sBuilder = new StringBuilder();
            MD5 md5Hash = MD5.Create();
            byte[] bytesHash = Encoding.UTF8.GetBytes(passwd);
            byte[] data = md5Hash.ComputeHash(bytesHash);
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
        #endregion
    }
}
