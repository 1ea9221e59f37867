/*
 * Implements the wireless interface with no firmware traffic at all: each member throws the
 * exception that NotSupported builds. The constructor formats the firmware version into a dotted
 * string once, and that string is the only state the class keeps. It is read only when the
 * exception message is built.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.Wireless;

namespace HLAPI.Wireless
{
    /// <summary>
    /// Wireless settings over WS-Management. This library has no client for the firmware's wireless port services, so every operation reports the feature as not supported.
    /// </summary>
    internal class WirelessWSMAN : IWirelessInternal
    {
        /// <summary>
        /// Set once in the constructor and read only by NotSupported when it builds the message.
        /// </summary>
        private readonly string version;

        public WirelessWSMAN(AMTInstanceManager amtInstance)
        {
            // Joins the two version parts with a dot, so major 6 and minor 2 give "6.2"; passing a
            // null amtInstance throws here, at construction.
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
        }

        /// <summary>
        /// Each member ignores its arguments and throws, so getters never return a value and
        /// setters change nothing.
        /// </summary>
        public Profile GetActiveProfile() { throw NotSupported(); }
        public WiFiLinkPolicy GetLinkPolicy() { throw NotSupported(); }
        public void SetLinkPolicy(uint linkPolicy) { throw NotSupported(); }
        public uint GetLinkPreference() { throw NotSupported(); }
        public uint GetLinkControl() { throw NotSupported(); }
        public void SetLinkPreference(LinkType linkPreference, uint timeout) { throw NotSupported(); }
        public uint GetAutoLinkTransitionState() { throw NotSupported(); }
        public void SetAutoLinkTransitionState(bool enable) { throw NotSupported(); }
        public WirelessCapabilities GetWirelessCapabilities() { throw NotSupported(); }
        public void CreateOrUpdateAdminWirelessProfile(string profileName, string instanceId, uint? priority, string ssid, uint encryptionMethod, uint authenticationMethod, byte[] pskValue, string pskPassPhrase) { throw NotSupported(); }
        public void CreateOrUpdateUserWirelessProfile(string profileName, string instanceId, string ssid, uint encryptionMethod, uint authenticationMethod, string[] keys, uint? keyIndex, byte[] pskValue, string pskPassphrase) { throw NotSupported(); }
        public void CreateOrUpdateAdmin1XWirelessProfile(string profileName, string instanceId, uint? priority, string ssid, uint encryptionMethod, uint authenticationMethod, uint? authenticationProtocol, string roamingIdentity, string serverCertificateName, uint? serverCertificateNameComparison, string username, string password, string domain, byte[] protectedAccessCredential, string pacPassword, string clientCredential, string caCredential) { throw NotSupported(); }
        public void DeleteAdminProfile(string profileName) { throw NotSupported(); }
        public void DeleteUserProfile(string profileName) { throw NotSupported(); }
        public void DeleteProfiles(ProfileTypes profileType) { throw NotSupported(); }
        public List<Profile> GetProfiles(ProfileTypes profileType) { throw NotSupported(); }
        public Profile GetProfile(string profileName) { throw NotSupported(); }
        public ProfileSynchronization GetProfileSync() { throw NotSupported(); }
        public void SetProfileSync(ProfileSynchronization synchronize) { throw NotSupported(); }
        public void GetPrioritiesInUse() { throw NotSupported(); }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write "throw NotSupported()".
        /// That lets methods with a return type compile without a return statement.
        /// </summary>
        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            // With version "6.2" the message ends "for Intel AMT 6.2.", which tells the caller
            // which firmware was asked.
            return new ManageabilityFeatureNotSupportedException("Wireless configuration over WS-Management is not supported by this library for Intel AMT " + version + ".");
        }
    }
}
