using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intel.Manageability;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Wireless;
using HLAPI.WirelessConfigurationService;
using HLAPI.General;
using Intel.Manageability.ErrorCodes;
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace HLAPI.Wireless
{
    internal class WirelessEOI : Intel.Manageability.Wireless.IWirelessInternal, IDisposable
    {
        #region const

        /// <summary>
        /// Wireless interface Handle.
        /// </summary>
        const uint WIRELESS_INTERFACE_HANDLE = 1;

        /// <summary>
        /// Temporal Key Integrity Protocol.
        /// </summary>
        const uint TKIP = 3;

        /// <summary>
        /// Counter Mode with Cipher Block Chaining Message Authentication Code Protocol.
        /// </summary>
        const uint CCMP = 4;

        /// <summary>
        /// Wi-Fi Protected Access Pre-Shared Key.
        /// </summary>
        const uint WPA_PSK = 4;

        /// <summary>
        /// Wi-Fi Protected Access IEEE 802 1X.
        /// </summary>
        const uint WPA_IEEE_802_1x = 5;

        /// <summary>
        /// Wi-Fi Protected Access 2 Pre-Shared Key.
        /// </summary>
        const uint WPA2_PSK = 6;

        /// <summary>
        /// Wi-Fi Protected Access 2 IEEE 802 1X.
        /// </summary>
        const uint WPA2_IEEE_802_1x = 7;

        #endregion

        #region Privates

        /// <summary>
        /// Network Administration Interface.
        /// </summary>
        private NetworkAdministrationInterface.NetworkAdministrationService _networkAdministrationService;

        /// <summary>
        /// Wireless Configuration Service.
        /// </summary>
        private HLAPI.WirelessConfigurationService.WirelessConfigurationService _wirelessConfigurationService;

        /// <summary>
        /// Security Administration Interface.
        /// </summary>
        private SecurityAdministrationInterface.SecurityAdministrationService _securityAdministrationService;

        /// <summary>
        /// AMTInstanceManager instance.
        /// </summary>
        private Intel.Manageability.Impl.AMTInstanceManager amt;

        /// <summary>
        /// Firmware Version.
        /// </summary>
        private string version;
        #endregion

        /// <summary>
        /// The SOAP proxy is created on first use and bound to this machine's connection. Later
        /// calls reuse the same instance until it is disposed.
        /// </summary>
        public NetworkAdministrationInterface.NetworkAdministrationService networkAdministrationService
        {
            get
            {
                if (_networkAdministrationService == null)
                {
                    _networkAdministrationService = new NetworkAdministrationInterface.NetworkAdministrationService();
                    SOAPConnection.SOAPServiceInit(_networkAdministrationService, amt.ConnectionInfoEX);
                }
                return _networkAdministrationService;
            }
            set
            {
                _networkAdministrationService = value;
            }
        }

        public HLAPI.WirelessConfigurationService.WirelessConfigurationService wirelessConfigurationService
        {
            get
            {
                if (_wirelessConfigurationService == null)
                {
                    _wirelessConfigurationService = new HLAPI.WirelessConfigurationService.WirelessConfigurationService();
                    SOAPConnection.SOAPServiceInit(_wirelessConfigurationService, amt.ConnectionInfoEX);
                }
                return _wirelessConfigurationService;
            }
        }

        public SecurityAdministrationInterface.SecurityAdministrationService securityAdministrationService
        {
            get
            {
                if (_securityAdministrationService == null)
                {
                    _securityAdministrationService = new SecurityAdministrationInterface.SecurityAdministrationService();
                    SOAPConnection.SOAPServiceInit(_securityAdministrationService, amt.ConnectionInfoEX);
                }
                return _securityAdministrationService;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WirelessEOI(Intel.Manageability.Impl.AMTInstanceManager context)
        {
            this.amt = context;
            // The version is kept only for error tips, built from major and minor as in "5.1".
            this.version = context.MajorVersion + "." + context.MinorVersion;
        }

        #region IWirelessInternal Members

        /// <summary>
        /// This function retrieves the currently active profile.
        /// </summary>
        /// <returns>A {@link Profile} object representing the active profile.</returns>
        public Profile GetActiveProfile()
        {
            HLAPI.WirelessConfigurationService.WirelessSettingsType wirelessSettings;
            uint result;

            //Call the soap function to retrieve the current wirelessSettings.
            try
            {
                result = wirelessConfigurationService.GetWirelessSettings(out wirelessSettings);
            }
            catch (Exception ex)
            {
                throw new WirelessManageabilityException("Failed to get active profile", "GetActiveProfile", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                WirelessManageabilityException exception = 
                    new WirelessManageabilityException("Failed to get active profile", "GetActiveProfile", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty);
                throw exception;
            }

            // No active profile gives null instead of an exception.
            if (!string.IsNullOrEmpty(wirelessSettings.ActiveProfile))
            {
                try
                {
                    return GetProfile(wirelessSettings.ActiveProfile);
                }
                catch (WirelessManageabilityException ex)
                {
                    // The inner failure and tip are kept, and only the message and operation name
                    // are replaced.
                    throw new WirelessManageabilityException("Failed to get active profile", "GetActiveProfile", amt.WsManConnection.Address, ex.Failure, ex.Tip, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// This function retrieves the wireless link policy.
        /// </summary>
        /// <returns>{@link Intel.Manageability.Wireless.WiFiLinkPolicy} object that represents the link policy.</returns>
        public WiFiLinkPolicy GetLinkPolicy()
        {
            NetworkAdministrationInterface.InterfaceDescriptorGetType interfaceDescriptor;
            uint result;

            //Retrieves the interface settings
            try
            {
                result = networkAdministrationService.GetInterfaceSettings(WIRELESS_INTERFACE_HANDLE, out interfaceDescriptor);
            }
            catch (Exception ex)
            {
                throw new WirelessManageabilityException("Get link policy failed", "GetLinkPolicy", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            //General error
            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                WirelessFailures failure = WirelessFailures.GeneralError;

                //Cannot GetLinkPolicy when Intel(R) AMT machine is running on idle OS or OS failure
                if (result == (uint)PT_STATUS.PT_STATUS_INVALID_PARAMETER)
                {
                    failure = WirelessFailures.NotSupported;
                }

                WirelessManageabilityException exception =
                    new WirelessManageabilityException("Get link policy failed", "GetLinkPolicy", amt.WsManConnection.Address, failure, string.Empty, result);
                throw exception;
            }

            // These are raw link policy bytes: 0 and 0x3 are read as disabled and 0x11 as enabled in S0.
            // Every other value is reported as enabled in S0 and Sx on AC.
            switch (interfaceDescriptor.LinkPolicy)
            {
                case 0x0:
                case 0x3:
                    return WiFiLinkPolicy.Disable;

                case 0x11:
                    return WiFiLinkPolicy.EnableS0;

                default:
                    return WiFiLinkPolicy.EnableS0AndSxAC;
            }
        }

        /// <summary>
        /// This function sets the wireless link policy.
        /// </summary>
        /// <param name="linkPolicy">Link policy to be set for wireless. Possible values can be found in GetNetworkSettings operation description.</param>
        public void SetLinkPolicy(uint linkPolicy)
        {
            NetworkAdministrationInterface.InterfaceDescriptorSetType descriptor;
            uint result;

            //Currently Wireless Policy 'Enable Wireless on S0 and Sx AC' is not supported in Intel(R) AMT machines v2.5 & v2.6.
            if (linkPolicy == (uint)WIFI_LINK_POLICY.WIFI_ENABLE_S0_SX_AC)
            {
                throw new WirelessManageabilityException("Enable wireless on S0 and Sx AC, is not supported in Intel(r) AMT machines versions 2.5 and 2.6.", "SetLinkPolicy", amt.WsManConnection.Address, WirelessFailures.NotSupported, string.Empty);
            }

            descriptor = new NetworkAdministrationInterface.InterfaceDescriptorSetType();
            // The wireless interface is always set to share the MAC address.
            descriptor.InterfaceMode = NetworkAdministrationInterface.InterfaceModeType.SHARED_MAC_ADDRESS;
            // ParseLinkPolicy maps WIFI_ENABLE_S0 to 0x11 and any unrecognised value to 0.
            // Convert.ToByte would throw OverflowException above 255, but the mapped values stay
            // below that.
            descriptor.LinkPolicy = Convert.ToByte(ParseLinkPolicy(linkPolicy));

            //Calling the soap function to set interface settings.
            try
            {
                result = networkAdministrationService.SetInterfaceSettings(WIRELESS_INTERFACE_HANDLE,descriptor);
                
                //Function works only if the Intel(R) AMT machine had been configured for remote configuration. 
                if (result == (uint)PT_STATUS.PT_STATUS_SUCCESS)
                {
                    result = securityAdministrationService.CommitChanges();
                }
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to set Link Policy", "SetLinkPolicy", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex );
            }

            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new WirelessManageabilityException("Failed to set Link Policy", "SetLinkPolicy", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, result);
            }
        }

        /// <summary>
        /// This function gets the current wireless link preference.
        /// </summary>
        /// <returns>Link preference of the device.</returns>
        public uint GetLinkPreference()
        {
            // Link preference exists only from firmware 6.0, so this class always refuses it. The
            // tip carries the version string, for example "5.1".
            throw new WirelessManageabilityException("Get link preference is not supported in FW versions lower than 6.0", "GetLinkPreference", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// This function gets the current wireless control link.
        /// </summary>
        /// <returns>Link Control of the device</returns>
        public uint GetLinkControl()
        {
            throw new WirelessManageabilityException("Get Link Control is not supported in FW versions lower than 6.0", "GetLinkControl", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// This function sets the wireless link preference.
        /// </summary>
        /// <param name="linkPreference">Link Preference to be set for wireless.</param>
        /// <param name="timeout">Timeout value if the link preference is SW link.</param>
        public void SetLinkPreference(LinkType linkPreference, uint timeout)
        {
            throw new WirelessManageabilityException("Set Link Preference is not supported in FW versions lower than 6.0", "SetLinkPreference", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// This function gets the current wifi automatic link transition state.
        /// </summary>
        /// <returns>The current wifi automatic link transition state</returns>
        public uint GetAutoLinkTransitionState()
        {
            // The automatic link transition exists only from firmware 8.1, so this class always
            // refuses it.
            throw new WirelessManageabilityException("Get automatic link transition state is not supported in FW versions lower than 8.1", "GetAutoLinkTransitionState", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// This function sets the wireless automatic link transition state.
        /// </summary>
        /// <param name="enable">
        /// True to automatically enable wifi link, 
        /// False to automatically disable wifi link.</param>
        public void SetAutoLinkTransitionState(bool enable)
        {
            throw new WirelessManageabilityException("Set automatic link transition state is not supported in FW versions lower than 8.1", "SetAutoLinkTransitionState", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// This function retrieves the actual supported port types by the Wireless manageability module.
        /// E.g. if the Intel(R) AMT machine supports only 802.11g port types, the function will return <see cref="Intel.Manageability.Wireless.PortType.IEEE_802_11g"/> only,
        /// despite for implemented port types 802.11a, 802.11b and 802.11n.
        /// </summary>
        /// <returns>Intel.Manageability.Wireless.WirelessCapabilities object that represents the wireless capabilities.</returns>
        public WirelessCapabilities GetWirelessCapabilities()
        {
            HLAPI.WirelessConfigurationService.FeatureType[] featureTypes;
            uint result;

            try
            {
                result = wirelessConfigurationService.GetWirelessCapabilities(out featureTypes);
            }
            catch (Exception ex)
            {
                throw new WirelessManageabilityException("Failed to get supported port types", "GetWirelessCapabilities", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new WirelessManageabilityException("Failed to get supported port types", "GetWirelessCapabilities", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, result);
            }

            // All capability objects are created empty. Only the 802.1X admin port types are
            // filled from the firmware reply, and the other capability sets stay empty.
            WirelessCapabilities capabilities = new WirelessCapabilities();
            capabilities.UserCapabilities = new UserCapabilities();
            capabilities.AdminCapabilities = new AdminCapabilities();
            capabilities.Admin1XCapabilities = new Admin1XCapabilities();
            capabilities.Admin1XCapabilities.SupportedPortTypes = new List<PortType>();
            capabilities = CovertToSupportedFeatureTypes(featureTypes, capabilities);

            return capabilities;
        }

        /// <summary>
        /// This function creates a new wireless profile that is managed by the administrator.
        /// </summary>
        /// <param name="profileName">A profile's unique name</param>
        /// <param name="instanceId">The profile's unique instance ID</param>
        /// <param name="priority">
        /// <para>The profile's priority. Possible values are within the range 1-15.</para>
        /// <para>0 priority is the lowest, 15 is the highest.</para>
        /// <para>No two profiles can have the same priority.</para>
        /// <para>A null value means that the profile will not be the primary profile.</para>
        /// </param>
        /// <param name="ssid">The target wireless device's SSID.</param>
        /// <param name="encryptionMethod">The method used to encrypt data (Required only when setting a wireless security.)</param>
        /// <param name="authenticationMethod">Method used to authenticate clients to wireless Intel(R) AMT machine (Required only when setting a wireless security.)</param>
        /// <param name="pskValue">Hexadecimal key.</param>
        /// <param name="pskPassPhrase">A user defined password.</param>
        public void CreateOrUpdateAdminWirelessProfile(string profileName, string instanceId, uint? priority, string ssid, uint encryptionMethod,
            uint authenticationMethod, byte[] pskValue, string pskPassPhrase)
        {
            ProfileType profileType = new ProfileType();
            profileType.ProfileName = profileName;
            // A null priority takes a free non-primary priority, as WirelessManager gives one. The
            // cast to byte keeps only the low 8 bits.
            if (priority == null)
                priority = amt.ConfigManager.WirelessManager.GetAvailablePriority(false, profileName);
            profileType.Priority = (byte)priority.Value;

            if (!string.IsNullOrEmpty(ssid))
            {
                // The SSID is sent as ASCII bytes, so non-ASCII characters become '?'. A null or
                // empty SSID leaves the field unset.
                profileType.SSID = Encoding.ASCII.GetBytes(ssid);
            }

            profileType.Security = new ProfileSecuritySettingsType();
            profileType.Security.Item = ParseSecurityType(encryptionMethod, authenticationMethod, pskPassPhrase, pskValue, null);
            
            try
            {
                AddProfileFlow(profileName, priority, profileType, null, null);
            }
            catch (WirelessManageabilityException ex)
            {
                throw new WirelessManageabilityException("Failed to create or update wireless profile", "CreateOrUpdateWirelessProfile", amt.WsManConnection.Address, ex.Failure, ex.Tip, ex);
            }
        }

        /// <summary>
        /// This firmware has no user profiles, and the method returns without doing anything or
        /// raising an error.
        /// </summary>
        public void CreateOrUpdateUserWirelessProfile(string profileName, string instanceId, string ssid, uint encryptionMethod, 
            uint authenticationMethod, string[] keys, uint? keyIndex, byte[] pskValue, string pskPassphrase)
        {
        }

        /// <summary>
        /// This function creates a new wireless profile that is managed by the administrator.
        /// </summary>
        /// <param name="profileName">A profile's unique name</param>
        /// <param name="instanceId">The profile's unique instance ID</param>
        /// <param name="priority">
        /// <para>The profile's priority. Possible values are within the range 1-15.</para>
        /// <para>0 priority is the lowest, 15 is the highest.</para>
        /// <para>No two profiles can have the same priority.</para>
        /// <para>A null value means that the profile will not be the primary profile.</para>
        /// </param>
        /// <param name="ssid">The target wireless device's SSID.</param>
        /// <param name="encryptionMethod">The method used to encrypt data (Required only when setting a wireless security.)</param>
        /// <param name="authenticationMethod">Method used to authenticate clients to wireless Intel(R) AMT machine (Required only when setting a wireless security.)</param>
        /// <param name="authenticationProtocol">Authentication Protocol (Required only when802.11 IEEE authentication is chosen.)</param>
        /// <param name="roamingIdentity">The username that will be sent as an anonymous identity in the first EAP packet.</param>
        /// <param name="serverCertificateName">
        /// The server name on the server authentication certificate. When something is inserted,
        /// the server name is checked to see if it is the same.
        /// </param>
        /// <param name="serverCertificateNameComparison">
        /// The type of server certificate match that should occur.
        /// </param>
        /// <param name="username">The (domain-stripped) account name that this client is known by.</param>
        /// <param name="password">The password associated with the specified account name.</param>
        /// <param name="domain">The domain of the account.</param>
        /// <param name="protectedAccessCredential">
        /// <para>X509 Certificate.</para>
        /// <para>The PAC file is a credential (it is as good as the client password) that should not be exposed in plain text.</para>
        /// </param>
        /// <param name="pacPassword">The PAC password key.</param>
        /// <param name="clientCredential">Index of the client certificate that was added by the administrator.</param>
        /// <param name="caCredential">Index of the CA certificate that was added by the administrator.</param>
        public void CreateOrUpdateAdmin1XWirelessProfile(string profileName, string instanceId, uint? priority, string ssid, uint encryptionMethod, 
            uint authenticationMethod, uint? authenticationProtocol, string roamingIdentity, string serverCertificateName, 
            uint? serverCertificateNameComparison, string username, string password, string domain, byte[] protectedAccessCredential, 
            string pacPassword, string clientCredential, string caCredential)
        {
            ProfileType profileType = new ProfileType();
            profileType.ProfileName = profileName;
            // A null priority takes a free non-primary priority, as WirelessManager gives one.
            if (priority == null)
                priority = amt.ConfigManager.WirelessManager.GetAvailablePriority(false, profileName);
            profileType.Priority = (byte)priority.Value;
            
            if (!string.IsNullOrEmpty(ssid))
            {
                profileType.SSID = Encoding.ASCII.GetBytes(ssid);
            }
            
            profileType.Security = new ProfileSecuritySettingsType();
            XProfileType xProfileType = new XProfileType();
            //Conversion in order to support TLS (EAP-TLS) & PEAP-MSCHAPv2.
            if (authenticationMethod == WPA2_IEEE_802_1x || authenticationMethod == WPA_IEEE_802_1x)
            {
                xProfileType.Item = ConvertToXProfile(authenticationProtocol, roamingIdentity, serverCertificateName, serverCertificateNameComparison, 
                    username, password, domain, protectedAccessCredential, pacPassword, clientCredential == null ? (uint?)null : uint.Parse(clientCredential), 
                    caCredential == null ? (uint?)null : uint.Parse(caCredential));
            }

            profileType.Security.Item = ParseSecurityType(encryptionMethod, authenticationMethod, null, null, xProfileType);
            
            try
            {
                AddProfileFlow(profileName, priority, profileType, (clientCredential == null ? (uint?)null : uint.Parse(clientCredential)),
                    (caCredential == null ? (uint?)null : uint.Parse(caCredential)));
            }
            catch (WirelessManageabilityException ex)
            {
                throw new WirelessManageabilityException("Failed to create or update wireless profile", "CreateOrUpdateWirelessProfile", amt.WsManConnection.Address, ex.Failure, ex.Tip, ex);
            }
        }

        /// <summary>
        /// This function deletes an existing admin wireless profile.
        /// </summary>
        /// <param name="profileName">A profile's unique name</param>
        /// <remarks>
        /// Note that only admin profiles are able to be deleted with this function.
        /// </remarks>
        public void DeleteAdminProfile(string profileName)
        {
            uint result;
            ProfileType wifiProfile;
            string message = string.Empty;
            string tip = string.Empty;

            try
            {
                // The profile is read before removal because its certificate indexes cannot be
                // read once it is gone. The read status is ignored, and removal is attempted
                // anyway.
                wirelessConfigurationService.GetWirelessProfile(profileName, out wifiProfile);
                result = wirelessConfigurationService.RemoveWirelessProfile(profileName);
                if (result == (uint)PT_STATUS.PT_STATUS_SUCCESS)
                {
                    uint? clientCertificate;
                    uint? caCertificate;
                    GetProfile(wifiProfile, out clientCertificate, out caCertificate);
                    // Certificates are removed only after the profile itself was removed, and only
                    // when certificates are not managed manually.
                    if (!amt.Config.CertificateManagement.ManageCertificateManually)
                    {
                        DeleteCertificates(clientCertificate, caCertificate);
                    }
                }
                else if (WirelessFailures.NotExist == GetFailureReason(result))
                {
                    message = "Profile \"" + profileName + "\" does not exist";
                }
                else if (WirelessFailures.ActiveProfile == GetFailureReason(result))
                {
                    message = "Profile \"" + profileName + "\" is an active profile";
                    tip = "Disconnect \"" + profileName + "\" profile's connection";
                }
                else
                {
                    message = "Failed to delete admin wireless profile";
                }
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to delete admin wireless profile", "DeleteAdminProfile", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            // The message and tip chosen inside the try are reused here, because throwing inside
            // the try would be rewrapped as a general error by the catch.
            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new WirelessManageabilityException(message, "DeleteAdminProfile", amt.WsManConnection.Address, GetFailureReason(result), tip, result);
            }
        }

        /// <summary>
        /// This function deletes a specific user wireless profile.
        /// </summary>
        /// <param name="profileName">A profile's unique name</param>
        public void DeleteUserProfile(string profileName)
        {
            // User profiles exist only from firmware 6.0.
            throw new WirelessManageabilityException("Manage user profiles is not supported in FW versions lower than 6.0", "DeleteUserProfile", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }
        

        /// <summary>
        /// This function allows the deletion of a group of profiles by type control.
        /// </summary>
        /// <param name="profileType">The types of profiles to be deleted.</param>
        public void DeleteProfiles(ProfileTypes profileType)
        {
            // This firmware has no user profiles, so deleting them does nothing and raises no
            // error.
            if (profileType == ProfileTypes.UserProfiles)
            {
                return;
            }

            bool successfullyDeleted = true;
            uint result = 0;

            SortedDictionary<string, uint> priorityInUse = new SortedDictionary<string, uint>();
            
            try
            {
                string[] privateProfiles;
                // The enumeration status is not checked. A null list simply skips the loop.
                result = wirelessConfigurationService.EnumerateWirelessProfiles(out privateProfiles);
                if (privateProfiles != null)
                {
                    HLAPI.WirelessConfigurationService.ProfileType soapProfile;
                    uint? clientCertificate;
                    uint? caCertificate;
                    foreach (string strProfileString in privateProfiles)
                    {
                        wirelessConfigurationService.GetWirelessProfile(strProfileString, out soapProfile);
                        // Certificate indexes are collected for every profile, but they are used
                        // only when that profile is deleted.
                        GetProfile(soapProfile, out clientCertificate, out caCertificate);
                        if (profileType == ProfileTypes.AllProfiles || profileType == ProfileTypes.AllAdminProfiles || GetAdminProfileType(soapProfile) == profileType)
                        {
                            result = wirelessConfigurationService.RemoveWirelessProfile(strProfileString);
                            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
                            {
                                successfullyDeleted = false;

                                //Stop on any failure other than an active profile.
                                if (result != (uint)PT_STATUS.PT_STATUS_NOT_PERMITTED)
                                {
                                    break;
                                }
                            }
                            // Certificates are released here whether or not the removal above
                            // succeeded.
                            if (!amt.Config.CertificateManagement.ManageCertificateManually)
                            {
                                DeleteCertificates(clientCertificate, caCertificate);
                            }
                        }

                        //Add admin profiles in use.
                        else if (soapProfile.Priority != 0)
                        {
                            // SortedDictionary.Add throws ArgumentException on a duplicate profile
                            // name, and the catch below turns that into a general error.
                            priorityInUse.Add(soapProfile.ProfileName, soapProfile.Priority);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to delete profiles", "DeleteProfiles", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            // On a partial failure the priority table is left unchanged, because this throw
            // happens before the assignment below.
            if (!successfullyDeleted)
            {
                throw new WirelessManageabilityException("Failed to delete " + profileType.ToString() + " profiles", "DeleteProfiles", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, result);
            }

            amt.ConfigManager.WirelessManager.PrioritiesInUse = priorityInUse;
        }

        /// <summary>
        /// Removes the certificates a profile referenced. A null index skips that certificate.
        /// </summary>
        private void DeleteCertificates(uint? clientCertificate, uint? caCertificate)
        {
            //RemoveCertificate ClientCertificate
            if (clientCertificate != null)
            {
                try
                {
                    amt.ConfigManager.CertificateManagementManager.RemoveCertificate(clientCertificate.Value.ToString());
                }
                catch
                {
                    //the certificate has already been deleted or is in use.
                }
            }

            //RemoveTrustedRoot CA Certificate
            if (caCertificate != null)
            {
                try
                {
                    amt.ConfigManager.CertificateManagementManager.RemoveTrustedRootCertificate(caCertificate.Value.ToString());
                }
                catch
                {
                    //the certificate has already been deleted or is in use.
                }
            }
        }

        /// <summary>
        /// This function retrieves the list of wireless profiles from the Intel(R) AMT machine.
        /// </summary>
        /// <param name="profileType">The types of profiles to retrieve</param>
        /// <returns>A list of wireless profiles.</returns>
        public List<Profile> GetProfiles(ProfileTypes profileType)
        {
            // This firmware has no user profiles, so null is returned rather than an empty list.
            // Callers must handle null.
            if (ProfileTypes.UserProfiles == profileType)
            {
                return null;
            }

            Dictionary<string, uint> priorityInUse = new Dictionary<string, uint>();
            string active = null;
            List<Profile> profiles = new List<Profile>();

            string[] wirelessProfiles;
            uint result;
            try
            {
                result = wirelessConfigurationService.EnumerateWirelessProfiles(out wirelessProfiles);
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to enumerate wireless profiles", "GetProfiles", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new WirelessManageabilityException("Failed to enumerate wireless profiles", "GetProfiles", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, result);
            }

            if (wirelessProfiles != null)
            {
                foreach (string profileName in wirelessProfiles)
                {
                    byte priority;
                    // GetProfile throws for any profile that cannot be read, so one unreadable
                    // profile aborts the whole listing.
                    Profile currProfile = GetProfile(profileName, out priority);
                    // Dictionary.Add throws ArgumentException if two profiles report the same
                    // name.
                    priorityInUse.Add(currProfile.ProfileName, priority);
                    if (string.IsNullOrEmpty(active) || priorityInUse[active] > priorityInUse.Values.ToList()[priorityInUse.Count - 1])
                    {
                        active = profileName;
                    }

                    // Every profile goes into the priority table, but only profiles of the
                    // requested type are returned.
                    if (currProfile != null &&(ProfileTypes.AllProfiles == profileType || ProfileTypes.AllAdminProfiles == profileType ||  
                        (ProfileTypes.Admin1XProfiles == profileType && currProfile is Admin1XProfile ||
                        ProfileTypes.AdminProfiles == profileType && currProfile is AdminProfile)))
                    {
                        profiles.Add(currProfile);
                    }
                }
                // Unlike DeleteProfiles and GetPrioritiesInUse, this table also holds profiles
                // with priority 0.
                amt.ConfigManager.WirelessManager.PrioritiesInUse = new SortedDictionary<string, uint>(priorityInUse);

                //Update the Primary field for the one with highest priority
                amt.ConfigManager.WirelessManager.SetPrimary(active, ref profiles);
            }
            return profiles;
        }

        /// <summary>
        /// This function retrieves profile data by profile name.
        /// </summary>
        /// <param name="profileName">A profile's unique name</param>
        /// <returns>A {@link Intel.Manageability.Wireless.Profile} object representing the wireless profile.</returns>
        public Profile GetProfile(string profileName)
        {
            byte priority;
            return GetProfile(profileName, out priority);
        }

        /// <summary>
        /// This function gets the current Wireless profile synchronization.
        /// </summary>
        /// <returns>
        /// The current link pofile synchronization of the device
        /// </returns>
        public ProfileSynchronization GetProfileSync()
        {
            // Profile synchronization exists only from firmware 6.0.
            throw new WirelessManageabilityException("Get link profile synchronization is not supported in FW version lower than 6.0", "GetProfileSync", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// This function sets the wireless profile synchronization.
        /// </summary>
        /// <param name="synchronize">Value of wireless profile synchronization.</param>
        public void SetProfileSync(ProfileSynchronization synchronize)
        {
            throw new WirelessManageabilityException("Set link profile synchronization is not supported in FW version lower than 6.0", "SetProfileSync", amt.WsManConnection.Address, WirelessFailures.NotSupported, "This AMT version is: " + version);
        }

        /// <summary>
        /// Get Priorities in use.
        /// </summary>
        public void GetPrioritiesInUse()
        {
            string[] privateProfiles;
            HLAPI.WirelessConfigurationService.ProfileType soapProfile;
            SortedDictionary<string, uint> priority = new SortedDictionary<string, uint>();
            uint result;
            try
            {
                result = wirelessConfigurationService.EnumerateWirelessProfiles(out privateProfiles);
                // A failed enumeration or a null list leaves the table empty, and that empty table
                // is still stored below.
                if (result == (uint)PT_STATUS.PT_STATUS_SUCCESS && privateProfiles != null)
                {
                    foreach (string strProfileString in privateProfiles)
                    {
                        
                        result = wirelessConfigurationService.GetWirelessProfile(strProfileString, out soapProfile);
                        // On the first unreadable profile the loop stops. The partial table is
                        // stored, and the failure status is thrown after the try block.
                        if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
                        {
                            break;
                        }
                       
                        // Priority 0 is not recorded as in use.
                        if (soapProfile.Priority != 0)
                        {
                            priority.Add(soapProfile.ProfileName, soapProfile.Priority);
                        }
                    }
                }
                amt.ConfigManager.WirelessManager.PrioritiesInUse = priority;
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to get priorities in use", "GetPrioritiesInUse", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new WirelessManageabilityException("Failed to get priorities in use", "GetPrioritiesInUse", amt.WsManConnection.Address, GetFailureReason(result), string.Empty, result);
            }
        }

        #endregion

        #region Privates Members

        /// <summary>
        /// This function retrieves profile data by profile name.
        /// </summary>
        /// <param name="profileName">A profile's unique name</param>
        /// <param name="priority">Profile's priority</param>
        /// <returns>A {@link Profile} object representing the wireless profile.</returns>
        private Profile GetProfile(string profileName, out byte priority)
        {
            ProfileType profile;
            uint result;

            try
            {
                result = wirelessConfigurationService.GetWirelessProfile(profileName, out profile);
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to get profile", "GetProfile", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            if (result != (uint)PT_STATUS.PT_STATUS_SUCCESS)
            {
                if (result == (uint)PT_STATUS.PT_STATUS_NOT_FOUND)
                {
                    throw new WirelessManageabilityException("Profile does not exist", "GetProfile", amt.WsManConnection.Address, WirelessFailures.NotExist, string.Empty, result);
                }
                throw new WirelessManageabilityException("Failed to get profile", "GetProfile", amt.WsManConnection.Address, GetFailureReason(result), string.Empty, result);
            }

            priority = profile.Priority;
            uint? clientCertificate;
            uint? caCertificate;
            return GetProfile(profile, out clientCertificate, out caCertificate);
        }

        /// <summary>
        /// Common flow for AddWirelessProfile function.
        /// </summary>
        /// <param name="profileName">Profile name</param>
        /// <param name="priority">Profile priority</param>
        /// <param name="profileType">Profile type object representing the wireless profile.</param>
        /// <param name="clientCredential">Index of the client certificate that was added by the administrator.</param>
        /// <param name="caCredential">Index of the CA certificate that was added by the administrator.</param>
        private void AddProfileFlow(string profileName, uint? priority, ProfileType profileType, uint? clientCredential, uint? caCredential)
        {
            uint result;
            try
            {
                result = wirelessConfigurationService.AddWirelessProfile(profileType);
            }
            catch (System.Exception ex)
            {
                throw new WirelessManageabilityException("Failed to create wireless profile", "AddProfileFlow", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
            }

            // A duplicate name means the profile already exists, so the same data is sent again as
            // an update instead of an add.
            if ((uint)PT_STATUS.PT_STATUS_DUPLICATE == result)
            {
                HLAPI.WirelessConfigurationService.ProfileType currProfile = null;
                try
                {
                    // The old profile is read before the update so its certificate indexes are
                    // still known afterwards. It is read only when the new profile carries
                    // certificates, so only 802.1X updates clean up old certificates.
                    if (clientCredential != null || caCredential != null)
                    {
                        wirelessConfigurationService.GetWirelessProfile(profileName, out currProfile);
                    }

                    // The update status replaces the duplicate status, so the failure check below
                    // reports the update result.
                    result = wirelessConfigurationService.UpdateWirelessProfile(profileType);

                    //Delete the certificates of the previous profile.
                    if (currProfile != null)
                    {
                        uint? clientCertificate;
                        uint? caCertificate;
                        GetProfile(currProfile, out clientCertificate, out caCertificate);
                        if (!amt.Config.CertificateManagement.ManageCertificateManually)
                        {
                            DeleteCertificates(clientCertificate, caCertificate);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    throw new WirelessManageabilityException("Failed to update wireless profile", "AddProfileFlow", amt.WsManConnection.Address, WirelessFailures.GeneralError, string.Empty, ex);
                }
            }

            if ((uint)PT_STATUS.PT_STATUS_SUCCESS != result)
            {
                string tip = string.Empty;
                string messsage;
                // MAX_LIMIT_REACHED is reported as the 16-profile limit, and NOT_PERMITTED means
                // the target is the active profile.
                if ((uint)PT_STATUS.PT_STATUS_MAX_LIMIT_REACHED == result)
                {
                    messsage = "Cannot create additional IT profile when 16 IT profiles already exist in Intel(r) AMT machine";
                }
                else if ((uint)PT_STATUS.PT_STATUS_NOT_PERMITTED == result)
                {
                    messsage = "Cannot update an active profile";
                }
                else
                {
                    messsage = "Failed to create or update wireless profile";
                    // Firmware answers INVALID_CERT or INVALID_PARAMETER when a client certificate
                    // has no private key, so the tip points there.
                    if ((uint)PT_STATUS.PT_STATUS_INVALID_CERT == result || (uint)PT_STATUS.PT_STATUS_INVALID_PARAMETER == result)
                    {
                        tip = "Maybe client certificate doesn't contain private key";
                    }
                }

                throw new WirelessManageabilityException(messsage, "AddProfileFlow", amt.WsManConnection.Address, GetFailureReason(result), tip, result);
            }

            // The priority is recorded in the shared priority table only after the add or update
            // succeeded. A profile with the same name overwrites its entry.
            if (priority != null)
            {
                amt.ConfigManager.WirelessManager.PrioritiesInUse[profileName] = priority.Value;
            }
        }

        /// <summary>
        /// This function checks each profile's authentication and encryption, creating a
        /// public instance of either AdminProfile class or a more derived class.
        /// </summary>
        /// <param name="encryptionMethod">The method used to encrypt data</param>
        /// <param name="authenticationMethod">The method used to authenticate clients to the wireless Intel(R) AMT machine</param>
        /// <param name="pskPassPhrase">A user defined password</param>
        /// <param name="pskValue">Hexadecimal key.</param>
        /// <param name="xProfileType">a {@link XProfileType} object</param>
        /// <returns>An instance of <see cref="ProfileSecuritySettingWPAType"/> or  <see cref="ProfileSecuritySettingRSNType"/> object defining the security Type.</returns>
        private static object ParseSecurityType(uint encryptionMethod, uint authenticationMethod, string pskPassPhrase, byte[] pskValue, XProfileType xProfileType)
        {
            // Only the two WPA methods build a WPA container. Every other authentication value,
            // including unknown ones, builds an RSN (WPA2) container.
            if (authenticationMethod == WPA_PSK ||
                authenticationMethod == WPA_IEEE_802_1x)
            {
                return ParseSecuritySettingWPAType(encryptionMethod, authenticationMethod, pskPassPhrase, pskValue, xProfileType);
            }
            return ParseSecuritySettingRSNType(encryptionMethod, authenticationMethod, pskPassPhrase, pskValue, xProfileType);
        }

        /// <summary>
        /// This function checks each profile's authentication and encryption, creating a
        /// public instance of either AdminProfile class or a more derived class.
        /// </summary>
        /// <param name="encryptionMethod">The method used to encrypt data</param>
        /// <param name="authenticationMethod">The method used to authenticate clients to the wireless Intel(R) AMT machine</param>
        /// <param name="pskPassPhrase">A user defined password</param>
        /// <param name="pskValue">Hexadecimal key.</param>
        /// <param name="xProfileType">a {@link XProfileType} object</param>
        /// <returns>An instance of <see cref="ProfileSecuritySettingRSNType"/> defining the security Type.</returns>
        private static ProfileSecuritySettingRSNType ParseSecuritySettingRSNType(uint encryptionMethod, uint authenticationMethod, 
            string pskPassPhrase, byte[] pskValue, XProfileType xProfileType)
        {
            ProfileSecuritySettingRSNType profileSecuritySettingRSNType = new ProfileSecuritySettingRSNType();

            // Only TKIP and CCMP are recognised. Any other encryption value leaves the RSN item
            // unset.
            if (encryptionMethod == TKIP)
            {
                profileSecuritySettingRSNType.Item = ParseDataEncryptionTKIP(authenticationMethod, pskPassPhrase, pskValue, xProfileType);
            }
            else if (encryptionMethod == CCMP)
            {
                profileSecuritySettingRSNType.Item = ParseDataEncryptionCCMP(authenticationMethod, pskPassPhrase, pskValue, xProfileType);
            }

            return profileSecuritySettingRSNType;
        }

        /// <summary>
        /// This function checks each profile's authentication and encryption, creating a
        /// public instance of either AdminProfile class or a more derived class.
        /// </summary>
        /// <param name="encryptionMethod">The method used to encrypt data</param>
        /// <param name="authenticationMethod">The method used to authenticate clients to the wireless Intel(R) AMT machine</param>
        /// <param name="pskPassPhrase">A user defined password</param>
        /// <param name="pskValue">Hexadecimal key.</param>
        /// <param name="xProfileType">a {@link XProfileType} object</param>
        /// <returns>An instance of <see cref="ProfileSecuritySettingWPAType"/> object defining the security Type.</returns>
        private static ProfileSecuritySettingWPAType ParseSecuritySettingWPAType(uint encryptionMethod, uint authenticationMethod, 
            string pskPassPhrase, byte[] pskValue, XProfileType xProfileType)
        {
            ProfileSecuritySettingWPAType profileSecuritySettingWPAType = new ProfileSecuritySettingWPAType();

            // In the WPA container every encryption value other than TKIP is sent as CCMP.
            if (encryptionMethod == TKIP)
            {
                profileSecuritySettingWPAType.Item = ParseDataEncryptionTKIP(authenticationMethod, pskPassPhrase, pskValue, xProfileType);           
            }
            else
            {
                profileSecuritySettingWPAType.Item = ParseDataEncryptionCCMP(authenticationMethod, pskPassPhrase, pskValue, xProfileType);
            }

            return profileSecuritySettingWPAType;
        }

        /// <summary>
        /// This function checks for CCMP profile's authentication, creating a
        /// public instance of either AdminProfile class or Admin1XProfile class.
        /// </summary>
        /// <param name="authenticationMethod">The method used to authenticate clients to the wireless Intel(R) AMT machine</param>
        /// <param name="pskPassPhrase">A user defined password</param>
        /// <param name="pskValue">Hexadecimal key.</param>
        /// <param name="xProfileType">a {@link XProfileType} object</param>
        /// <returns>An instance of <see cref="Admin1XProfile"/> or <see cref="AdminProfile"/> object.</returns>
        private static DataEncryptionCCMPType ParseDataEncryptionCCMP(uint authenticationMethod, string pskPassPhrase, 
            byte[] pskValue, XProfileType xProfileType)
        {
            DataEncryptionCCMPType dataEncryption = new DataEncryptionCCMPType();

            //802.1X Auth Methods
            if (authenticationMethod == WPA_IEEE_802_1x ||
                authenticationMethod == WPA2_IEEE_802_1x)
            {
                dataEncryption.Item = xProfileType;
            }
            else
            {
                // A non-empty passphrase takes precedence over the raw key. When both are empty,
                // the null or empty pskValue is sent as is.
                if (!string.IsNullOrEmpty(pskPassPhrase))
                {
                    dataEncryption.Item = pskPassPhrase;
                }
                else
                {
                    dataEncryption.Item = pskValue;
                }
            }

            return dataEncryption;
        }

        /// <summary>
        /// This function checks TKIP profile's authentication, creating a
        /// public instance of either AdminProfile class or Admin1XProfile class.
        /// </summary>
        /// <param name="authenticationMethod">The method used to authenticate clients to the wireless Intel(R) AMT machine</param>
        /// <param name="pskPassPhrase">A user defined password</param>
        /// <param name="pskValue">Hexadecimal key.</param>
        /// <param name="xProfileType">a {@link XProfileType} object</param>
        /// <returns>An instance of <see cref="Admin1XProfile"/> or <see cref="AdminProfile"/> object.</returns>
        private static DataEncryptionTKIPType ParseDataEncryptionTKIP(uint authenticationMethod, string pskPassPhrase, 
            byte[] pskValue, XProfileType xProfileType)
        {
            DataEncryptionTKIPType dataEncryption = new DataEncryptionTKIPType();

            if (authenticationMethod == WPA_IEEE_802_1x ||
                authenticationMethod == WPA2_IEEE_802_1x)
            {
                dataEncryption.Item = xProfileType;
            }
            else
            {
                // This uses the same precedence as the CCMP branch: a non-empty passphrase wins
                // over the raw key.
                if (!string.IsNullOrEmpty(pskPassPhrase))
                {
                    dataEncryption.Item = pskPassPhrase;
                }
                else
                {
                    dataEncryption.Item = pskValue;
                }
            }

            return dataEncryption;
        }
        
        /// <summary>
        /// This function parses {@link ProfileType} object into {@link Profile} object.
        /// </summary>
        /// <param name="profile">{@link ProfileType} object.</param>
        /// <returns>An instance of {@link Profile} object.</returns>
        private Profile GetProfile(ProfileType profile, out uint? clientCertificate, out uint? caCertificate)
        {
            Profile newProfile = null;

            // The security container type decides the reported authentication: RSN is reported as
            // WPA2_PSK and anything else as WPA_PSK. Within each, any encryption item that is not
            // CCMP is treated as TKIP.
            if (profile.Security.Item is ProfileSecuritySettingRSNType)
            {
                ProfileSecuritySettingRSNType RSNType = profile.Security.Item as ProfileSecuritySettingRSNType;
                if (RSNType.Item is DataEncryptionCCMPType)
                {
                    newProfile = ParseDataEncryption((RSNType.Item as DataEncryptionCCMPType).Item, WPA2_PSK, CCMP, out clientCertificate, out caCertificate);
                }
                else
                {
                    newProfile = ParseDataEncryption((RSNType.Item as DataEncryptionTKIPType).Item, WPA2_PSK, TKIP, out clientCertificate, out caCertificate);
                }
            }
            else
            {
                // Any item that is not RSN is assumed to be WPA. An item of another type makes the
                // cast return null and the next line throw NullReferenceException.
                ProfileSecuritySettingWPAType WPAType = profile.Security.Item as ProfileSecuritySettingWPAType;
                if (WPAType.Item is DataEncryptionCCMPType)
                {
                    newProfile = ParseDataEncryption((WPAType.Item as DataEncryptionCCMPType).Item, WPA_PSK, CCMP, out clientCertificate, out caCertificate);
                }
                else
                {
                    newProfile = ParseDataEncryption((WPAType.Item as DataEncryptionTKIPType).Item, WPA_PSK, TKIP, out clientCertificate, out caCertificate);
                }
            }

            newProfile.ProfileName = profile.ProfileName;
            // A null SSID leaves the profile SSID unset. Otherwise the bytes are decoded as ASCII.
            if( profile.SSID != null )
                newProfile.SSID = Encoding.ASCII.GetString( profile.SSID );

            return newProfile;
        }

        /// <summary>
        /// Parse DataEncryption type to the corresponding profile.
        /// </summary>
        /// <param name="dataEncryption">Data encryption object.</param>
        /// <param name="auth">Authentication protocol.</param>
        /// <param name="enc">Data encryption.</param>
        /// <returns>Corresponding Profile object.</returns>
        private Profile ParseDataEncryption(object dataEncryption, uint auth, uint enc, out uint? clientCertificate, out uint? caCertificate)
        {
            XProfileType xProfileType = dataEncryption as XProfileType;
            if (xProfileType != null)
            {
                return Parse1XProfile(xProfileType, auth, enc, out clientCertificate, out caCertificate);
            }
            AdminProfile adminProfile = new AdminProfile();
            // A PSK profile references no certificates.
            caCertificate = clientCertificate = null;
            return ParseAdminProfile(adminProfile, auth, enc);
        }

        /// <summary>
        /// Parse a soap response to a Intel.Manageability.Wireless.AdminProfile.
        /// </summary>
        /// <param name="adminProfile">A pointer to an existing Intel.Manageability.Wireless.AdminProfile.</param>
        /// <param name="auth">Authentication code.</param>
        /// <param name="enc">Encryption algorithm.</param>
        /// <returns>A Intel.Manageability.Wireless.AdminProfile.</returns>
        private static Profile ParseAdminProfile(AdminProfile adminProfile, uint auth, uint enc)
        {
            adminProfile.AuthenticationMethod = (AdminAuthenticationMethod)auth;
            adminProfile.EncryptionMethod = (AdminEncryptionMethod)enc;
            return adminProfile;
        }

        /// <summary>
        /// Parse a soap response to a Intel.Manageability.Wireless.Admin1XProfile
        /// </summary>
        /// <param name="xProfileType">xProfileType coming from parsing.</param>
        /// <param name="auth">Authentification code.</param>
        /// <param name="enc">Encryption algorithm.</param>
        /// <returns>A Intel.Manageability.Wireless.Admin1XProfile.</returns>
        private Profile Parse1XProfile(XProfileType xProfileType, uint auth, uint enc, out uint? clientCertificate, out uint? caCertificate)
        {
            Admin1XProfile result;
            GetXProfile(xProfileType, out result, out clientCertificate, out caCertificate);
            // Firmware profiles store only the PSK authentication values (WPA_PSK 4, WPA2_PSK 6),
            // because GetProfile passes those for every profile. Adding 1 moves them to the
            // matching 802.1X values (4 → 5 WPA_IEEE_802_1x, 6 → 7 WPA2_IEEE_802_1x), so this
            // relies on each 802.1X code sitting exactly one above its PSK code.
            result.AuthenticationMethod = (Admin1XAuthenticationMethod)(auth + 1);
            result.EncryptionMethod = (AdminEncryptionMethod)enc;
            return result;
        }

        /// <summary>
        /// Get a Intel.Manageability.Wireless.Admin1XProfile from a HLAPI.WirelessConfigurationService.XProfileType
        /// </summary>
        /// <param name="xProfileType">HLAPI.WirelessConfigurationService.XProfileType.</param>
        /// <param name="profile">This parameter will contain the soap profile after parsing.</param>
        private void GetXProfile(XProfileType xProfileType, out Admin1XProfile profile, out uint? clientCertificate, out uint? caCertificate)
        {
            // The sub-objects are created up front so the parsers below can assign into them
            // without null checks. A profile without a CA therefore still has an empty
            // CACertificate.
            profile = new Admin1XProfile();
            profile.CACertificate = new CACertificate();
            profile.PAC = new PAC();
            profile.UserCredential = new UserCredential();
            clientCertificate = caCertificate = null;
            if (xProfileType.Item is XProfileTLSType)
            {
                XProfileTLSType xProfileTLSType = xProfileType.Item as XProfileTLSType;
                profile.UserCredential.UserName = xProfileTLSType.Username;
                ParseServerCertificate(ref profile, xProfileTLSType.ServerIdentity);
                profile.UserCredential.Domain = ParseStringParameter(xProfileTLSType.Domain);

                // The TLS variant reads its user name and domain directly from the item, not from
                // a UserCredentials block.
                profile.AuthenticationProtocol = AuthenticationProtocol.EAP_TLS;

                // TLS always has a client certificate index, while the other variants set one only
                // when Specified is true.
                clientCertificate = xProfileTLSType.ClientCertificate; ;
                if (xProfileTLSType.ServerIdentity != null && xProfileTLSType.ServerIdentity.CertificateIssuerSpecified)
                {
                    caCertificate = xProfileTLSType.ServerIdentity.CertificateIssuer;
                }
            }
            else if (xProfileType.Item is XProfileTTLS_MSCHAPv2Type)
            {
                XProfileTTLS_MSCHAPv2Type xProfileTTLS_MSCHAPv2Type = xProfileType.Item as XProfileTTLS_MSCHAPv2Type;
                profile.AuthenticationProtocol = AuthenticationProtocol.EAP_TTLS_MSCHAPv2;

                ParseUserCredential(ref profile, xProfileTTLS_MSCHAPv2Type.UserCredentials);
                ParseServerCertificate(ref profile, xProfileTTLS_MSCHAPv2Type.ServerIdentity);
                profile.RoamingIdentity = ParseStringParameter(xProfileTTLS_MSCHAPv2Type.RoamingIdentity);

                if (xProfileTTLS_MSCHAPv2Type.ClientCertificateSpecified)
                {
                    clientCertificate = xProfileTTLS_MSCHAPv2Type.ClientCertificate;
                }
                if (xProfileTTLS_MSCHAPv2Type.ServerIdentity != null && xProfileTTLS_MSCHAPv2Type.ServerIdentity.CertificateIssuerSpecified)
                {
                    caCertificate = xProfileTTLS_MSCHAPv2Type.ServerIdentity.CertificateIssuer;
                }
            }
            else if (xProfileType.Item is XProfilePEAP_MSCHAPv2Type)
            {
                XProfilePEAP_MSCHAPv2Type xProfilePEAP_MSCHAPv2Type = xProfileType.Item as XProfilePEAP_MSCHAPv2Type;
                profile.AuthenticationProtocol = AuthenticationProtocol.PEAPv0_EAP_MSCHAPv2;

                ParseUserCredential(ref profile, xProfilePEAP_MSCHAPv2Type.UserCredentials);
                ParseServerCertificate(ref profile, xProfilePEAP_MSCHAPv2Type.ServerIdentity);
                profile.RoamingIdentity = ParseStringParameter(xProfilePEAP_MSCHAPv2Type.RoamingIdentity);

                if (xProfilePEAP_MSCHAPv2Type.ClientCertificateSpecified)
                {
                    clientCertificate = xProfilePEAP_MSCHAPv2Type.ClientCertificate;
                }
                if (xProfilePEAP_MSCHAPv2Type.ServerIdentity != null && xProfilePEAP_MSCHAPv2Type.ServerIdentity.CertificateIssuerSpecified)
                {
                    caCertificate = xProfilePEAP_MSCHAPv2Type.ServerIdentity.CertificateIssuer;
                }
            }
            else if (xProfileType.Item is XProfileEAP_GTCType)
            {
                // Plain EAP-GTC and tunneled EAP-FAST-GTC are both reported as EAP_FAST_GTC. This
                // variant carries only user credentials, with no server identity or certificates.
                XProfileEAP_GTCType xProfileEAP_GTCType = xProfileType.Item as XProfileEAP_GTCType;

                ParseUserCredential(ref profile, xProfileEAP_GTCType.UserCredentials);

                profile.AuthenticationProtocol = AuthenticationProtocol.EAP_FAST_GTC;
            }
            else if (xProfileType.Item is XProfileEAPFAST_MSCHAPv2Type)
            {
                XProfileEAPFAST_MSCHAPv2Type xProfileEAPFAST_MSCHAPv2Type = xProfileType.Item as XProfileEAPFAST_MSCHAPv2Type;
                profile.AuthenticationProtocol = AuthenticationProtocol.EAP_FAST_MSCHAPv2;

                profile.RoamingIdentity = ParseStringParameter(xProfileEAPFAST_MSCHAPv2Type.RoamingIdentity);

                ParseUserCredential(ref profile, xProfileEAPFAST_MSCHAPv2Type.UserCredentials);
                ParseServerCertificate(ref profile, xProfileEAPFAST_MSCHAPv2Type.ServerIdentity);

                if (xProfileEAPFAST_MSCHAPv2Type.ClientCertificateSpecified)
                {
                    clientCertificate = xProfileEAPFAST_MSCHAPv2Type.ClientCertificate;
                }
                if (xProfileEAPFAST_MSCHAPv2Type.ServerIdentity != null && xProfileEAPFAST_MSCHAPv2Type.ServerIdentity.CertificateIssuerSpecified)
                {
                    caCertificate = xProfileEAPFAST_MSCHAPv2Type.ServerIdentity.CertificateIssuer;
                }
            }  
            else if (xProfileType.Item is XProfileEAPFAST_GTCType)
            {
                XProfileEAPFAST_GTCType xProfileEAPFAST_GTCType = xProfileType.Item as XProfileEAPFAST_GTCType;
                profile.AuthenticationProtocol = AuthenticationProtocol.EAP_FAST_GTC;

                profile.RoamingIdentity = ParseStringParameter(xProfileEAPFAST_GTCType.RoamingIdentity);

                ParseUserCredential(ref profile, xProfileEAPFAST_GTCType.UserCredentials);
                ParseServerCertificate(ref profile, xProfileEAPFAST_GTCType.ServerIdentity);

                if (xProfileEAPFAST_GTCType.ClientCertificateSpecified)
                {
                    clientCertificate = xProfileEAPFAST_GTCType.ClientCertificate;
                }
                if (xProfileEAPFAST_GTCType.ServerIdentity != null && xProfileEAPFAST_GTCType.ServerIdentity.CertificateIssuerSpecified)
                {
                    caCertificate = xProfileEAPFAST_GTCType.ServerIdentity.CertificateIssuer;
                }
            }
            else if (xProfileType.Item is XProfileEAPFAST_TLSType)
            {
                XProfileEAPFAST_TLSType xProfileEAPFAST_TLSType = xProfileType.Item as XProfileEAPFAST_TLSType;
                profile.AuthenticationProtocol = AuthenticationProtocol.EAP_FAST_TLS;

                profile.RoamingIdentity = ParseStringParameter(xProfileEAPFAST_TLSType.RoamingIdentity);

                ParseUserCredential(ref profile, xProfileEAPFAST_TLSType.UserCredentials);
                ParseServerCertificate(ref profile, xProfileEAPFAST_TLSType.ServerIdentity);

                clientCertificate = xProfileEAPFAST_TLSType.ClientCertificate;

                if (xProfileEAPFAST_TLSType.ServerIdentity != null && xProfileEAPFAST_TLSType.ServerIdentity.CertificateIssuerSpecified)
                {
                    caCertificate = xProfileEAPFAST_TLSType.ServerIdentity.CertificateIssuer;
                }
            }  

            // Each certificate index needs an extra call to fetch its blob from the machine. The
            // blob is loaded into an X509Certificate2, whose constructor throws
            // CryptographicException on unparsable data.
            if (clientCertificate != null)
            {
                profile.ClientCertificate = new X509Certificate2(
                    amt.ConfigManager.CertificateManagementManager.GetCertificateBlob(Convert.ToString(clientCertificate)));
            }
            if (caCertificate != null)
            {
                profile.CACertificate.RootCertificate = new X509Certificate2(
                    amt.ConfigManager.CertificateManagementManager.GetCertificateBlob(Convert.ToString(caCertificate)));
            }
        }


        /// <summary>
        /// Returns null if parameter is empty, or the parameter itself.
        /// </summary>
        /// <param name="parameter">Input object.</param>
        /// <returns>null if parameter is empty, or the parameter itself.</returns>
        private static string ParseStringParameter(string parameter)
        {
            // Empty strings from the SOAP reply are normalised to null, so callers see only null
            // for absent values.
            if (String.IsNullOrEmpty(parameter))
            {
                return null;
            }
            return parameter;
        }

        /// <summary>
        /// Get the ServerCertificate.
        /// </summary>
        /// <param name="profile">The profile where the info will be stored.</param>
        /// <param name="serverIdentity">Object coming from parsing.</param>
        private static void ParseServerCertificate(ref Admin1XProfile profile, ServerIdentityType serverIdentity)
        {
            // The server name and comparison are read only when name options were sent.
            // ConvertToXProfile writes name options only together with a CA certificate.
            if (serverIdentity != null && serverIdentity.ServerNameOptions != null)
            {
                profile.CACertificate.ServerCertificateName = ParseStringParameter(serverIdentity.ServerNameOptions.ServerOrCertName);
                // The SOAP name options and ServerCertificateNamesComparison are offset by two, so
                // option 0 is read back as comparison 2. ConvertToXProfile subtracts the same 2
                // when writing, and both sides must change together.
                profile.CACertificate.ServerCertificateNameComparison = (ServerCertificateNamesComparison)(serverIdentity.ServerNameOptions.Options + 2);
            }
        }

        /// <summary>
        /// Get the username.
        /// </summary>
        /// <param name="profile">The above class that represents the 802.1x profile.</param>
        /// <param name="userCredentials">Soap user credentials object.</param>
        private static void ParseUserCredential(ref Admin1XProfile profile, UserCredentialsType userCredentials)
        {
            if (userCredentials != null)
            {
                // The password is never read back, and only the domain and user name are exposed.
                profile.UserCredential.Domain = ParseStringParameter(userCredentials.Domain);
                profile.UserCredential.UserName = ParseStringParameter(userCredentials.Username);
            }
        }

        /// <summary>
        /// Get the admin profile type.
        /// </summary>
        /// <param name="profile">The profile protocol.</param>
        /// <returns>ProfileType enumeration value corresponding to admin profile type.</returns>
        private static ProfileTypes GetAdminProfileType(ProfileType profile)
        {
            // A profile counts as 802.1X when its encryption item carries an XProfileType.
            // Everything else, including an unrecognised container, is treated as a plain admin
            // profile.
            if (profile.Security.Item is ProfileSecuritySettingWPAType)
            {
                ProfileSecuritySettingWPAType securityWPAType = profile.Security.Item as ProfileSecuritySettingWPAType;
                if (securityWPAType.Item is DataEncryptionTKIPType)
                {
                    if ((securityWPAType.Item as DataEncryptionTKIPType).Item is XProfileType)
                    {
                        return ProfileTypes.Admin1XProfiles;
                    }
                }
                else
                {
                    if ((securityWPAType.Item as DataEncryptionCCMPType).Item is XProfileType)
                    {
                        return ProfileTypes.Admin1XProfiles;
                    }
                }
            }
            else if (profile.Security.Item is ProfileSecuritySettingRSNType)
            {
                ProfileSecuritySettingRSNType securityRSNType = profile.Security.Item as ProfileSecuritySettingRSNType;
                if (securityRSNType.Item is DataEncryptionTKIPType)
                {
                    if ((securityRSNType.Item as DataEncryptionTKIPType).Item is XProfileType)
                    {
                        return ProfileTypes.Admin1XProfiles;
                    }
                }
                else
                {
                    if ((securityRSNType.Item as DataEncryptionCCMPType).Item is XProfileType)
                    {
                        return ProfileTypes.Admin1XProfiles;
                    }
                }
            }
            return ProfileTypes.AdminProfiles;
        }

        /// <summary>
        /// Convert the provided parameters into the corresponding HLAPI.WirelessConfigurationService.XProfileType
        /// </summary>
        /// <param name="authenticationProtocol">Authentification protocol.</param>
        /// <param name="roamingIdentity">Roaming Identity.</param>
        /// <param name="serverCertificateName">Certificate name.</param>
        /// <param name="serverCertificateNameComparison">Certificate name comparison.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="domain">Domain.</param>
        /// <param name="protectedAccessCredential">PAC.</param>
        /// <param name="pacPassword">PAC Password.</param>
        /// <param name="clientCredential">Certificate for server.</param>
        /// <param name="caCredential">Certificate for CA.</param>
        /// <returns>Corresponding XProfileType.</returns>
        private static object ConvertToXProfile(uint? authenticationProtocol, string roamingIdentity, string serverCertificateName, uint? serverCertificateNameComparison, 
            string username, string password, string domain, byte[] protectedAccessCredential, string pacPassword, uint? clientCredential, uint? caCredential)             
        {
            ManualPACType pac = null;
            // A PAC is attached only when non-empty data is given. Its password is sent only when
            // it is non-empty.
            if (protectedAccessCredential != null && protectedAccessCredential.Length != 0)
            {
                pac = new ManualPACType()
                {
                    PACData = protectedAccessCredential
                };

                if (!String.IsNullOrEmpty(pacPassword))
                {
                    pac.Password = pacPassword;
                }
            }
            
            UserCredentialsType userCredentials = new UserCredentialsType();

            //We construct user credentials with all values.
            userCredentials.Username = username;
            userCredentials.Password = password;
            userCredentials.Domain = domain;

            ServerIdentityType serverIdentity = new ServerIdentityType();

            // The issuer and the server name check are sent only with a CA certificate. A server
            // name given without a CA index is dropped.
            if (caCredential != null)
            {
                serverIdentity.CertificateIssuer = caCredential.Value;
                serverIdentity.CertificateIssuerSpecified = true;

                // The name check is added only for a non-empty server name.
                if (!String.IsNullOrEmpty(serverCertificateName))
                {
                    CertificateNameType certificateName = new CertificateNameType()
                    {
                        ServerOrCertName = serverCertificateName,
                        Options = (CertNameOptionsType)(serverCertificateNameComparison - 2)
                    };

                    serverIdentity.ServerNameOptions = certificateName;
                }
            }

            return ConvertProtocolTypeToXProfile(authenticationProtocol, roamingIdentity, username, domain, clientCredential, pac, userCredentials, serverIdentity);
        }

        /// <summary>
        /// Convert WirelessCapabilities to an array of PortType.
        /// </summary>
        /// <param name="featureTypes">Object containing soap response.</param>
        /// <param name="capabilities">Capability object that will contain the port types.</param>
        /// <returns>The capabilities of the wifi card.</returns>
        private static WirelessCapabilities CovertToSupportedFeatureTypes(HLAPI.WirelessConfigurationService.FeatureType[] featureTypes, WirelessCapabilities capabilities)
        {
            if (featureTypes != null)
            {
                foreach (HLAPI.WirelessConfigurationService.FeatureType featureType in featureTypes)
                {
                    // Each recognised radio standard is added once per occurrence in the reply.
                    // Unknown feature values are ignored.
                    switch (featureType)
                    {
                        case HLAPI.WirelessConfigurationService.FeatureType.Item80211a:
                            capabilities.Admin1XCapabilities.SupportedPortTypes.Add(PortType.IEEE_802_11a);
                            continue;

                        case HLAPI.WirelessConfigurationService.FeatureType.Item80211b:
                            capabilities.Admin1XCapabilities.SupportedPortTypes.Add(PortType.IEEE_802_11b);
                            continue;

                        case HLAPI.WirelessConfigurationService.FeatureType.Item80211g:
                            capabilities.Admin1XCapabilities.SupportedPortTypes.Add(PortType.IEEE_802_11g);
                            continue;

                        case HLAPI.WirelessConfigurationService.FeatureType.Item80211n:
                            capabilities.Admin1XCapabilities.SupportedPortTypes.Add(PortType.IEEE_802_11n);
                            continue;

                        default:
                            continue;
                    }
                }
            }
            return capabilities;
        }

        /// <summary>
        /// Convert link policy to its numerical identifier.
        /// </summary>
        /// <param name="linkPolicy">Original link policy.</param>
        /// <returns>Link policy enumeration value</returns>
        private static uint ParseLinkPolicy(uint linkPolicy)
        {
            // This maps the public policy to the firmware byte: S0 gives 0x11, and S0 plus Sx on
            // AC gives 0x1F. Any other value, including disable, gives 0.
            switch (linkPolicy)
            {
                case (uint)WIFI_LINK_POLICY.WIFI_ENABLE_S0:
                    return 0x11;
                case (uint)WIFI_LINK_POLICY.WIFI_ENABLE_S0_SX_AC:
                    return 0x1F;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Transforms the pt_status codes into WirelessFailures.
        /// </summary>
        /// <param name="status">Status code.</param>
        /// <returns>Corresponding WirelessFailures</returns>
        private static WirelessFailures GetFailureReason(uint status)
        {
            // INVALID_PARAMETER is reported as NotExist, the same as NOT_FOUND, because the
            // firmware uses it for an unknown profile name. NOT_PERMITTED means the profile is
            // active.
            switch ((PT_STATUS)status)
            {
                case PT_STATUS.PT_STATUS_INVALID_PARAMETER:
                case PT_STATUS.PT_STATUS_NOT_FOUND:
                    return WirelessFailures.NotExist;

                case PT_STATUS.PT_STATUS_NOT_PERMITTED:
                    return WirelessFailures.ActiveProfile;

                case PT_STATUS.PT_STATUS_MAX_LIMIT_REACHED:
                    return WirelessFailures.MaxLimitReached;

                default:
                    return WirelessFailures.GeneralError;
            }
        }


        /// <summary>
        /// Parse all the parameters necessary for the creation of a HLAPI.WirelessConfigurationService.XProfileType.
        /// This method will create a XProfile depending on the authentication type.
        /// </summary>
        /// <param name="authenticationProtocol">Authentication Protocol to create.</param>
        /// <param name="roamingIdentity">Roaming Identity to use.</param>
        /// <param name="username">Username to use.</param>
        /// <param name="domain">Domain.</param>
        /// <param name="clientCredential">Client certificate.</param>
        /// <param name="pac">Manual PAC file.</param>
        /// <param name="userCredentials">User Credentials.</param>
        /// <param name="serverIdentity">Server Identity.</param>
        /// <returns>HLAPI.WirelessConfigurationService.XProfileType Xprofile.</returns>
        private static object ConvertProtocolTypeToXProfile(uint? authenticationProtocol, string roamingIdentity, string username, string domain, 
            uint? clientCredential, ManualPACType pac, UserCredentialsType userCredentials, ServerIdentityType serverIdentity)
        {
            //Create the XProfile according to the authentication protocol.
            switch (authenticationProtocol)
            {
                // EAP-TLS requires a client certificate index, because .Value on a null index
                // throws InvalidOperationException.
                case (uint)XPROFILE_PROTOCOLS.EAP_TLS:
                    return new XProfileTLSType()
                    {
                        Username = username,
                        ServerIdentity = serverIdentity,
                        ClientCertificate = clientCredential.Value,
                        Domain = domain
                    };

                case (uint)XPROFILE_PROTOCOLS.EAP_TTLS_MSCHAPv2:
                    XProfileTTLS_MSCHAPv2Type xProfileTTLS_MSCHAPv2Type = new XProfileTTLS_MSCHAPv2Type();
                    xProfileTTLS_MSCHAPv2Type.UserCredentials = userCredentials;
                    xProfileTTLS_MSCHAPv2Type.ServerIdentity = serverIdentity;

                    if (clientCredential != null)
                    {
                        xProfileTTLS_MSCHAPv2Type.ClientCertificate = clientCredential.Value;
                        xProfileTTLS_MSCHAPv2Type.ClientCertificateSpecified = true;
                    }
                    if (!String.IsNullOrEmpty(roamingIdentity))
                    {
                        xProfileTTLS_MSCHAPv2Type.RoamingIdentity = roamingIdentity;
                    }

                    return xProfileTTLS_MSCHAPv2Type;

                case (uint)XPROFILE_PROTOCOLS.EAP_PEAP_MSCHAPV2:
                    XProfilePEAP_MSCHAPv2Type xProfilePEAP_MSCHAPv2Type = new XProfilePEAP_MSCHAPv2Type();
                    xProfilePEAP_MSCHAPv2Type.UserCredentials = userCredentials;
                    xProfilePEAP_MSCHAPv2Type.ServerIdentity = serverIdentity;

                    if (clientCredential != null)
                    {
                        xProfilePEAP_MSCHAPv2Type.ClientCertificate = clientCredential.Value;
                        xProfilePEAP_MSCHAPv2Type.ClientCertificateSpecified = true;
                    }
                    if (!String.IsNullOrEmpty(roamingIdentity))
                    {
                        xProfilePEAP_MSCHAPv2Type.RoamingIdentity = roamingIdentity;
                    }
                    return xProfilePEAP_MSCHAPv2Type;
                
                // EAP_FAST_GTC builds the plain GTC type with user credentials only. Roaming
                // identity, server identity, client certificate and PAC are not sent for it.
                case (uint)XPROFILE_PROTOCOLS.EAP_FAST_GTC:
                    return new XProfileEAP_GTCType { UserCredentials = userCredentials };

                case (uint)XPROFILE_PROTOCOLS.EAP_FAST_MSCHAPv2:
                    XProfileEAPFAST_MSCHAPv2Type xProfileEAPFAST_MSCHAPv2Type = new XProfileEAPFAST_MSCHAPv2Type();
                    xProfileEAPFAST_MSCHAPv2Type.UserCredentials = userCredentials;
                    xProfileEAPFAST_MSCHAPv2Type.ServerIdentity = serverIdentity;

                    if (clientCredential != null)
                    {
                        xProfileEAPFAST_MSCHAPv2Type.ClientCertificate = clientCredential.Value;
                        xProfileEAPFAST_MSCHAPv2Type.ClientCertificateSpecified = true;
                    }
                    if (!String.IsNullOrEmpty(roamingIdentity))
                    {
                        xProfileEAPFAST_MSCHAPv2Type.RoamingIdentity = roamingIdentity;
                    }

                    // A null PAC is assigned as null, so a missing manual PAC means none is sent.
                    xProfileEAPFAST_MSCHAPv2Type.ProtectedAccessCredentials = pac;

                    return xProfileEAPFAST_MSCHAPv2Type;

                case (uint)XPROFILE_PROTOCOLS.EAP_FAST_GTC_TUNNELED:
                    XProfileEAPFAST_GTCType xProfileEAPFAST_GTCType = new XProfileEAPFAST_GTCType();
                    xProfileEAPFAST_GTCType.UserCredentials = userCredentials;
                    xProfileEAPFAST_GTCType.ServerIdentity = serverIdentity;

                    if (clientCredential != null)
                    {
                        xProfileEAPFAST_GTCType.ClientCertificate = clientCredential.Value;
                        xProfileEAPFAST_GTCType.ClientCertificateSpecified = true;
                    }
                    if (!String.IsNullOrEmpty(roamingIdentity))
                    {
                        xProfileEAPFAST_GTCType.RoamingIdentity = roamingIdentity;
                    }

                    xProfileEAPFAST_GTCType.ProtectedAccessCredentials = pac;

                    return xProfileEAPFAST_GTCType;

                case (uint)XPROFILE_PROTOCOLS.EAP_FAST_TLS_TUNNELED:
                    XProfileEAPFAST_TLSType xProfileEAPFAST_TLSType = new XProfileEAPFAST_TLSType();
                    xProfileEAPFAST_TLSType.UserCredentials = userCredentials;
                    xProfileEAPFAST_TLSType.ServerIdentity = serverIdentity;
                    // EAP-FAST-TLS requires a client certificate index, because .Value on a null
                    // index throws InvalidOperationException.
                    xProfileEAPFAST_TLSType.ClientCertificate = clientCredential.Value;
                    if (!String.IsNullOrEmpty(roamingIdentity))
                    {
                        xProfileEAPFAST_TLSType.RoamingIdentity = roamingIdentity;
                    }
                    xProfileEAPFAST_TLSType.ProtectedAccessCredentials = pac;
                    
                    return xProfileEAPFAST_TLSType;
            }
            // An unrecognised or null protocol yields null, which becomes an XProfileType with no
            // item.
            return null;
        }
        #endregion

        #region IDisposable Members

        private bool _disposed;

        /// <summary>
        /// Disposing twice is a no-op because of the flag. Only the proxies are released, and only
        /// when called from Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_securityAdministrationService != null)
                {
                    _securityAdministrationService.Dispose();
                    _securityAdministrationService = null;
                }

                if (_wirelessConfigurationService != null)
                {
                    _wirelessConfigurationService.Dispose();
                }

                if (_networkAdministrationService != null)
                {
                    _networkAdministrationService.Dispose();
                }
            }
            
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer work left once the managed proxies are released.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
