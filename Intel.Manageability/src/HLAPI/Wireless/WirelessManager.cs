using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.Utils;
using Intel.Manageability.Wireless;
using System.Linq;
using Intel.Manageability;

namespace HLAPI.Wireless
{
    /// <summary>
    /// This class represents the internal wireless implementation for all platforms.
    /// </summary>
    internal class WirelessManager : IWireless, IDisposable
    {
        #region private members
        /// <summary>
        /// This constant represents the AMT version 6.0
        /// </summary>
        private const string AMT_VERSION_6_0 = "6.0";

        /// <summary>
        /// This constant represents the AMT version 3.2
        /// </summary>
        private const string AMT_VERSION_3_2 = "3.2";

        /// <summary>
        /// Wireless internal implementation
        /// </summary>
        private IWirelessInternal wirelessInternal;

        /// <summary>
        /// Represents the AMT instance variable.
        /// </summary>
        private AMTInstanceManager amt;

        /// <summary>
        /// The AMT version of the platform
        /// </summary>
        private string version;

        /// <summary>
        /// Local wireless manager
        /// </summary>
        private WirelessLocalManager local;

        /// <summary>
        /// The priorities in use for the wireless profiles.
        /// </summary>
        private SortedDictionary<string, uint> prioritiesInUse;

        private bool _disposed;

        /// <summary>
        /// Sets the priorities in use for the wireless profiles.
        /// </summary>
        public SortedDictionary<string, uint> PrioritiesInUse
        {
            // When nothing is cached, the internal implementation is asked to fill the priorities,
            // which it is expected to do by setting this property; the getter can still return
            // null if it does not.
            get
            {
                if (this.prioritiesInUse == null)
                {
                    this.wirelessInternal.GetPrioritiesInUse();
                }
                return this.prioritiesInUse;
            }
            set
            {
                this.prioritiesInUse = value;
            }
        }

        /// <summary>
        /// Access the WiFi Information for a local machine.
        /// </summary>
        public IWirelessLocal Local
        {
            get
            {
                // The version check runs before the local manager is created, so the exception is
                // raised on every access on firmware older than 6.0, even after a failed earlier
                // attempt.
                if (Utils.CompareVersions(version, AMT_VERSION_6_0) < 0)
                {
                    throw new ManageabilityFeatureNotSupportedException("Wireless configuration from local platform is not supported in FW lower than 6.0. This AMT version is: " + version);
                }
                if (this.local == null)
                {
                    // Created lazily and then reused; the constructor throws on a remote
                    // connection, so nothing is cached in that case.
                    this.local = new WirelessLocalManager(this.amt, this.wirelessInternal);
                }
                return this.local;
            }
        }

        #endregion private
        #region public

        /// <summary>
        /// Constructor of wireless
        /// </summary>
        /// <param name="context">instance to manipulate.</param>
        public WirelessManager(AMTInstanceManager context)
        {
            this.amt = context;
            // Built as "major.minor", e.g. 6 and 0 give "6.0", which is compared against the
            // version constants through Utils.CompareVersions.
            this.version = context.MajorVersion + "." + context.MinorVersion;
            // Platforms at 3.2 or later use the WS-Management implementation; older ones use the
            // EOI implementation, which is the only one disposed later.
            if (Utils.CompareVersions(version, AMT_VERSION_3_2) >= 0)
            {
                this.wirelessInternal = new WirelessWSMAN(amt);
            }
            else
            {
                this.wirelessInternal = new WirelessEOI(amt);
            }
        }

        /// <summary>
        /// Gets the underlying WiFi link policy required to connect to wireless profiles.
        /// </summary>
        public WiFiLinkPolicy GetWiFiLinkPolicy()
        {
            try
            {
                return wirelessInternal.GetLinkPolicy();
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get link policy", "GetWiFiLinkPolicy", 
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets AMT Management Engine wireless preference.
        /// </summary>
        /// <returns>LinkType.Me if AMT Management Engine wireless connection preferred, LinkType.Host otherwise.</returns>
        public LinkType GetLinkPreference()
        {
            try
            {
                // The raw value is cast straight to LinkType, so any value the platform returns
                // outside the enum passes through unchecked.
                return (LinkType)wirelessInternal.GetLinkPreference();
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get wireless active state",
                    "GetLinkPreference", this.amt.WsManConnection.Address, exp.Failure, string.Empty, exp);
            }
        }
        /// <summary>
        /// Sets wireless link profile connection zero-touch configuration mechanism. 
        /// Zero-touch is a method for take advantage of the ranging technology that is build into the wireless networking specifications. 
        /// This method allows us to correctly determine if a user is in the office, at home or out in public. 
        /// We can take different actions depending on the user’s connection location.
        /// </summary>
        /// <param name="linkPolicy">Wireless connection type.</param>
        public void SetWiFiLinkPolicy(WiFiLinkPolicy linkPolicy)
        {
            try
            {
                wirelessInternal.SetLinkPolicy((uint)linkPolicy);
            }
            catch (WirelessManageabilityException exp)
            {
                // The inner exception is not passed on here, unlike the other wrappers, so its
                // stack trace is not kept.
                throw new WirelessManageabilityException("Failed to set link policy",
                    "SetWiFiLinkPolicy", this.amt.WsManConnection.Address, exp.Failure, exp.Tip);
            }
        }

        /// <summary>
        /// Gets wireless link control owner.
        /// </summary>
        public LinkType GetLinkOwner()
        {
            try
            {
                return (LinkType)wirelessInternal.GetLinkControl();
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get link control",
                    "GetLinkControl", this.amt.WsManConnection.Address, exp.Failure, string.Empty, exp);
            }
        }

        /// <summary>
        /// Sets AMT Management Engine to prefer OS wireless connection always.
        /// </summary>      
        public void SetLinkPreferenceToHost()
        {
            try
            {
                // The second argument of 1 is passed for the host preference; only the ME
                // preference takes a caller-supplied timeout.
                wirelessInternal.SetLinkPreference(LinkType.HOST, 1);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to set link preference",
                    "SetLinkPreference", this.amt.WsManConnection.Address, exp.Failure, string.Empty, exp);
            }
        }

        /// <summary>
        /// Sets AMT Management Engine to prefer AMT wireless connection until OS starts, then control will return back to OS. 
        /// </summary>
        /// <param name="timeout">Expressed  in  minutes.  
        /// This  timeout  indicates  the  amount  of  time before returning control back to host control.</param>
        public void SetLinkPreferenceToMe(uint timeout)
        {
            // The timeout must be between 1 and 65535 minutes inclusive; 0 and anything above the
            // 16-bit range are rejected before the platform is contacted.
            if (1 > timeout || timeout > 65535)
            {
                throw new WirelessManageabilityException("Set Link Preference To ME failed. Timeout = " + timeout + " is invalid",
                    "SetLinkPreferenceToMe", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, "Timeout range value must be between 1 – 65535");
            }
            else
            {
                try
                {
                    wirelessInternal.SetLinkPreference(LinkType.ME, timeout);
                }
                catch (WirelessManageabilityException exp)
                {
                    throw new WirelessManageabilityException("Failed to set link preference",
                        "SetLinkPreference", this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
                }
            }
        }

        /// <summary>
        /// Gets if automatic link transition is Paused by any application.
        /// </summary>
        /// <returns>PausedByHost if automatic link transition is Paused by any application, NotPausedByHost otherwise.</returns>
        public AutoLinkTransType GetAutoLinkTransitionState()
        {
            try
            {
                return (AutoLinkTransType)wirelessInternal.GetAutoLinkTransitionState();
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to retrieve automatic link transition state",
                    "GetAutoLinkTransitionState", this.amt.WsManConnection.Address, exp.Failure, string.Empty, exp);
            }
        }
        /// <summary>
        /// Pause or resume Automatic Link Transition.
        /// </summary>
        /// <param name="pause">true = Automatic Link Transition will be Paused.
        /// false = Automatic Link Transition will be resumed.</param>
        public void SetAutoLinkTransitionState(bool pause)
        {
            try
            {
                wirelessInternal.SetAutoLinkTransitionState(pause);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to " + (pause ? "pause" : "resume") + " automatic link transition",
                    "SetAutoLinkTransitionState", this.amt.WsManConnection.Address, exp.Failure, string.Empty, exp);
            }
        }

        /// <summary>
        /// Retrieves the wireless capabilities supported on the current platform.
        /// </summary>
        public WirelessCapabilities GetWirelessCapabilities()
        {
            
            try
            {
                return this.wirelessInternal.GetWirelessCapabilities();
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to retrieve wireless capabilities",
                    "GetWirelessCapabilities", this.amt.WsManConnection.Address, exp.Failure, string.Empty, exp);
            }
        }

        /// <summary>
        /// Gets specific wireless profile (user or admin) given the profile name.
        /// This operation should be performed before any read/modification operations is done on the wireless profile.
        /// </summary>
        /// <param name="profileName">the profile name which can uniquely identify this profile.  Response profile
        /// type is known based on the profile name.</param>
        public Profile GetProfile(string profileName)
        {
            if (string.IsNullOrEmpty(profileName))
            {
                throw new WirelessManageabilityException("Profile name cannot be null or empty",
                "GetProfile", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, string.Empty);
            }
            try
            {
                Profile profile;

                // The primary flag is not taken from the platform profile but worked out from the
                // cached priorities below.
                profile = wirelessInternal.GetProfile(profileName);
                bool isPrimary = false;

                //isPrimary is meaningless in UserProfile
                try
                {
                    // Any lookup failure, such as a name missing from the priorities or a null
                    // dictionary, is swallowed and leaves isPrimary false.
                    isPrimary = IsPrimary(amt.ConfigManager.WirelessManager.PrioritiesInUse[profile.ProfileName]);
                }
                catch
                {
                }

                // Only admin and admin 1.x profiles carry IsPrimary; user profiles are returned
                // unchanged.
                if (profile as AdminProfile != null)
                {
                    (profile as AdminProfile).IsPrimary = isPrimary;
                }
                else if (profile as Admin1XProfile != null)
                {
                    (profile as Admin1XProfile).IsPrimary = isPrimary;
                }

                return profile;
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get wireless profile",
                    "GetProfile", this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets all wireless user profiles.
        /// </summary>
        public void GetProfiles(out List<UserProfile> userProfiles)
        {
            try
            {
                // The cast throws InvalidCastException, which is not wrapped here, if the
                // implementation returns anything other than a user profile for this type.
                userProfiles = wirelessInternal.GetProfiles(ProfileTypes.UserProfiles).ConvertAll<UserProfile>(a => (UserProfile)a);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get user wireless wireless profiles", "GetAllUserProfiles",
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets all wireless admin profiles.
        /// </summary>
        public void GetProfiles(out List<AdminProfile> adminProfiles)
        {
            try
            {
                adminProfiles = wirelessInternal.GetProfiles(ProfileTypes.AdminProfiles).ConvertAll<AdminProfile>(a => (AdminProfile)a);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get admin wireless profiles", "GetAllAdminProfiles",
                     this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets all wireless admin 1.x profiles.
        /// </summary>
        public void GetProfiles(out List<Admin1XProfile> admin1XProfiles)
        {
            try
            {
                admin1XProfiles = wirelessInternal.GetProfiles(ProfileTypes.Admin1XProfiles).ConvertAll<Admin1XProfile>(a => (Admin1XProfile)a);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get admin 1.x wireless profiles", "GetAllAdmin1XProfiles",
                     this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets all wireless profiles.
        /// </summary>
        public void GetProfiles(out List<Profile> profiles)
        {
            try
            {
                profiles = wirelessInternal.GetProfiles(ProfileTypes.AllProfiles);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get all wireless profiles", "GetAllProfiles",
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets the active wireless profile on the platform
        /// </summary>
        public Profile GetActiveProfile()
        {
            try
            {
                return wirelessInternal.GetActiveProfile();
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to get active wireless profile",
                    "GetActiveProfile", this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Creates or updates an adminstrative wireless profile.
        /// </summary>
        /// <param name="profile">the admin profile to create or update.</param>
        public void CreateOrUpdateProfile(AdminProfile profile)
        {
            try
            {
                //check for null object.
                if (profile == null)
                {
                    // Thrown inside the try on purpose; the catch below wraps it as "Failed to add
                    // admin wireless profiles" with InvalidParameter kept.
                    throw new WirelessManageabilityException("Failed to create or update admin wireless profile. Profile object cannot be null",
                        "CreateOrUpdateProfile", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, string.Empty);
                }

                // The priority is chosen before the profile is written, so a primary request that
                // cannot get a free priority fails without changing the platform.
                this.wirelessInternal.CreateOrUpdateAdminWirelessProfile(profile.ProfileName, "Intel(r) AMT:WiFi Endpoint Settings " + profile.ProfileName, this.GetAvailablePriority(profile.IsPrimary, profile.ProfileName),
                    profile.SSID, (uint)profile.EncryptionMethod, (uint)profile.AuthenticationMethod, profile.PSKValue,
                            profile.PSKPassphrase);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to add admin wireless profiles", "CreateOrUpdateProfile", 
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Creates or updates an administrative 1.x wireless profile.
        /// </summary>
        /// <param name="profile">admin 1.x wireless profile.</param>
        public void CreateOrUpdateProfile(Admin1XProfile profile)
        {
            if (profile == null)
            {
                throw new WirelessManageabilityException("Failed to create or update admin 1x wireless profile. Profile object cannot be null",
                        "CreateOrUpdateProfile", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, string.Empty);
            }
            try
            {
                string clientCertificateHandle = null;
                string CACertificateHandle = null;
                //Adding certificates in advance
                try
                {
                    // Certificates are added before the profile so their handles can be passed in;
                    // if writing the profile then fails, the certificates already added stay on
                    // the platform.
                    if (profile.ClientCertificate != null)
                    {
                        clientCertificateHandle = this.amt.ConfigManager.CertificateManagementManager.AddCertificateWithRetHandle(profile.ClientCertificate);
                    }
                    if (profile.CACertificate != null)
                    {
                        CACertificateHandle = this.amt.ConfigManager.CertificateManagementManager.AddCertificateWithRetHandle(profile.CACertificate.RootCertificate);
                    }
                }
                catch (CertificateManagementManageabilityException exp)
                {
                    // Certificate failures are turned into AddCertificateFailed so callers see one
                    // exception type for this method.
                    throw new WirelessManageabilityException("Failed to add Certificates", "CreateOrUpdateProfile", this.amt.WsManConnection.Address,
                        WirelessFailures.AddCertificateFailed, string.Empty, exp);
                }

                // Missing optional parts (CA certificate, user credential, PAC) are passed as null
                // fields instead of being rejected.
                this.wirelessInternal.CreateOrUpdateAdmin1XWirelessProfile(profile.ProfileName, "Intel(r) AMT:WiFi Endpoint Settings " + profile.ProfileName,
                    this.amt.ConfigManager.WirelessManager.GetAvailablePriority(profile.IsPrimary, profile.ProfileName), profile.SSID, (uint)profile.EncryptionMethod, (uint)profile.AuthenticationMethod,
                    (uint?)profile.AuthenticationProtocol, profile.RoamingIdentity, profile.CACertificate != null ? profile.CACertificate.ServerCertificateName : null,
                    (uint?)(profile.CACertificate != null ? profile.CACertificate.ServerCertificateNameComparison : null),
                    profile.UserCredential != null ? profile.UserCredential.UserName : null, profile.UserCredential != null ? profile.UserCredential.Password : null,
                    profile.UserCredential != null ? profile.UserCredential.Domain : null, profile.PAC != null ? profile.PAC.ProtectedAccessCredential : null,
                    profile.PAC != null ? profile.PAC.PACPassword : null, clientCertificateHandle, CACertificateHandle);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to add IEEE802.1x wireless profile", "CreateOrUpdateProfile", this.amt.WsManConnection.Address,
                    exp.Failure, exp.Tip, exp);
            }

        }

        /// <summary>
        /// Deletes a specific administrative wireless profile.
        /// </summary>
        /// <param name="profileName">Profile name to delete.</param>
        public void DeleteAdminProfile(string profileName)
        {
            if (string.IsNullOrEmpty(profileName))
            {
                throw new WirelessManageabilityException("ProfileName cannot be null or empty",
                    "DeleteAdminProfile", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, string.Empty);
            }
            try
            {
                wirelessInternal.DeleteAdminProfile(profileName);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to delete wireless profile, named: " + profileName,
                    "DeleteWirelessProfile", this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Deletes a specific type of wireless profile.
        /// </summary>
        /// <param name="profileType">user profile</param>
        public void DeleteProfiles(ProfileTypes profileType)
        {
            try
            {
                wirelessInternal.DeleteProfiles(profileType);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to delete" + profileType, "DeleteAllUserWirelessProfiles",
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Sets user wireless profile synchronization state on the platform.
        /// </summary>
        /// <param name="synchronize">The new value for user profile synchronization (Enable,Disable,None)
        /// Use ProfileSynchronization.None to retrieve the current user profile sync state.</param>
        public void SetUserProfileSync(ProfileSynchronization synchronize)
        {
            try
            {
              wirelessInternal.SetProfileSync(synchronize);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Set local profile synchronization enabled failed", "SetUserProfileSync",
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Gets the user profile synchronization state from the platform.
        /// </summary>
        public ProfileSynchronization GetUserProfileSync()
        {
            try
            {
                return wirelessInternal.GetProfileSync();                
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Get local profile synchronization enabled failed", "GetUserProfileSync",
                    this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp);
            }
        }

        /// <summary>
        /// Check If a profile is primary from profile list (in order to keep getenerated value not from hardware)
        /// </summary>
        /// <param name="profileName">requested profile Name</param>
        internal void SetPrimary(string profileName, ref List<Profile> profiles)
        {
            // A null list is ignored; every profile whose name matches is flagged, not just the
            // first one.
            if (profiles != null)
            {
                foreach (Profile profile in profiles)
                {
                    if (profile.ProfileName == profileName)
                    {
                        if (profile as AdminProfile != null)
                        {
                            (profile as AdminProfile).IsPrimary = true;
                        }
                        else
                        {
                            if (profile as Admin1XProfile != null)
                            {
                                (profile as Admin1XProfile).IsPrimary = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a priority that can be used for the given profile.
        /// </summary>
        /// <param name="isPrimary">Whether the profile should be the primary profile</param>
        /// <param name="profileName">The profile name</param>
        /// <returns>The priority to use</returns>
        public uint GetAvailablePriority(bool isPrimary, string profileName)
        {
            // 256 is one above the 8-bit range searched below, so while no current priority is
            // found it never equals a candidate priority.
            uint currentPriority = 256;
            try
            {
                // Throws if the profile is new or the cache is missing; the empty catch then falls
                // through to picking a new priority.
                currentPriority = amt.ConfigManager.WirelessManager.PrioritiesInUse[profileName];
                //keep the current priority if the profile keeps its primary state
                if (!isPrimary ^ amt.ConfigManager.WirelessManager.IsPrimary(currentPriority))
                {
                    return amt.ConfigManager.WirelessManager.PrioritiesInUse[profileName];
                }
            }
            catch
            {
            }

            if (!isPrimary)
            {
                if (amt.ConfigManager.WirelessManager.PrioritiesInUse.Count == 0)
                {
                    return 255;
                }
                // Non-primary profiles take the highest free value from 255 down, or their own
                // current value, so they stay behind the primary one; e.g. with 255 and 254 in use
                // by others, 253 is returned.
                for (uint priority = 255; priority > 0; priority--)
                {
                    if (currentPriority == priority || amt.ConfigManager.WirelessManager.PrioritiesInUse.Values.ToList().IndexOf(priority) < 0)
                    {
                        return priority;
                    }
                }
            }
            else
            {
                if (amt.ConfigManager.WirelessManager.PrioritiesInUse.Count == 0)
                {
                    // With no profiles at all, a primary profile starts at 100, leaving room below
                    // it for later primaries.
                    return 100;
                }
                uint minPriority = 255;
                foreach (uint priority in amt.ConfigManager.WirelessManager.PrioritiesInUse.Values.ToArray())
                {
                    if (minPriority > priority)
                    {
                        minPriority = priority;
                    }
                }
                // A primary takes 100 when every priority in use is above 100, or one below the
                // lowest in use; e.g. with a lowest of 40 it gets 39.
                if (minPriority > 100)
                {
                    return 100;
                }
                if (minPriority > 0)
                {
                    // If the lowest priority in use is 0, no lower value exists, so the method
                    // falls through to the exception below.
                    return minPriority - 1;
                }
            }
            throw new WirelessManageabilityException("Create or update pofile is impossible.", "CreateOrUpdateWirelessProfile",
                this.amt.WsManConnection.Address, WirelessFailures.GeneralError,
                "For creating or updating the primary profile, delete the existing primary profile in the Intel(r) AMT machine");
        }

        /// <summary>
        /// Checks whether the given priority is the primary (lowest) priority in use.
        /// </summary>
        /// <param name="priority">The priority to check</param>
        /// <returns>true if the priority is the primary one, false otherwise</returns>
        public bool IsPrimary(uint priority)
        {
            // Starts at 255, so with no priorities in use only 255 counts as primary; lower values
            // mean higher priority here.
            uint minPriority = 255;
            foreach (uint current in amt.ConfigManager.WirelessManager.PrioritiesInUse.Values)
            {
                if (minPriority > current)
                {
                    minPriority = current;
                }
            }
            if (priority == minPriority)
            {
                return true;
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only the EOI implementation is disposed, and the flag is set only then, so with the
            // WS-Management implementation a later Dispose call runs this check again.
            if (disposing && this.wirelessInternal != null && this.wirelessInternal is WirelessEOI)
            {
                ((WirelessEOI)this.wirelessInternal).Dispose();
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion public
    }
}
