/*
 * Declares the wireless operations that one firmware interface must provide: link policy, link
 * preference and automatic link transition, capabilities, admin and user profiles, and profile
 * synchronization. Setters mostly take raw uint codes for policy, encryption and authentication
 * methods. Reads return types such as Profile, WiFiLinkPolicy and WirelessCapabilities.
 */
using System.Collections.Generic;
using HLAPI.Wireless;

namespace Intel.Manageability.Wireless
{
    /// <summary>
    /// Wireless settings and profiles over one firmware interface.
    /// </summary>
    internal interface IWirelessInternal
    {
        Profile GetActiveProfile();
        WiFiLinkPolicy GetLinkPolicy();
        void SetLinkPolicy(uint linkPolicy);
        uint GetLinkPreference();
        uint GetLinkControl();
        /// <summary>
        /// Takes a LinkType and a timeout, while GetLinkPreference returns a raw uint.
        /// </summary>
        void SetLinkPreference(LinkType linkPreference, uint timeout);
        uint GetAutoLinkTransitionState();
        void SetAutoLinkTransitionState(bool enable);
        WirelessCapabilities GetWirelessCapabilities();
        /// <summary>
        /// The priority is nullable, so a caller may pass no value, and the key has both a byte
        /// array parameter and a passphrase parameter.
        /// </summary>
        void CreateOrUpdateAdminWirelessProfile(string profileName, string instanceId, uint? priority, string ssid, uint encryptionMethod,
            uint authenticationMethod, byte[] pskValue, string pskPassPhrase);
        void CreateOrUpdateUserWirelessProfile(string profileName, string instanceId, string ssid, uint encryptionMethod,
            uint authenticationMethod, string[] keys, uint? keyIndex, byte[] pskValue, string pskPassphrase);
        void CreateOrUpdateAdmin1XWirelessProfile(string profileName, string instanceId, uint? priority, string ssid, uint encryptionMethod,
            uint authenticationMethod, uint? authenticationProtocol, string roamingIdentity, string serverCertificateName,
            uint? serverCertificateNameComparison, string username, string password, string domain, byte[] protectedAccessCredential,
            string pacPassword, string clientCredential, string caCredential);
        void DeleteAdminProfile(string profileName);
        void DeleteUserProfile(string profileName);
        void DeleteProfiles(ProfileTypes profileType);
        List<Profile> GetProfiles(ProfileTypes profileType);
        Profile GetProfile(string profileName);
        ProfileSynchronization GetProfileSync();
        void SetProfileSync(ProfileSynchronization synchronize);
        void GetPrioritiesInUse();
    }
}
