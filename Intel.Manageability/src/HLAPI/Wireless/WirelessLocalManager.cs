using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.Utils;
using Intel.Manageability.Wireless;

namespace HLAPI.Wireless
{
    /// <summary>
    /// This class represents the internal wireless implementation for all platforms.
    /// </summary>
    internal class WirelessLocalManager : IWirelessLocal
    {
        /// <summary>
        /// This constant represents the AMT version 6.0
        /// </summary>
        private const string AMT_VERSION_6_0 = "6.0";

        /// <summary>
        /// This constant represents the AMT version 3.2
        /// </summary>
        private const string AMT_VERSION_3_2 = "3.2";

        #region private members
        /// <summary>
        /// Wireless internal implementation
        /// </summary>
        private IWirelessInternal wirelessInternal;

        /// <summary>
        /// Represents the AMT instance variable.
        /// </summary>
        private AMTInstanceManager amt;        

        #endregion private

        #region public

        /// <summary>
        /// Constructor of local wireless
        /// </summary>
        /// <param name="context">instance to manipulate.</param>
        /// <param name="wirelessInternal">Implementation type to use (EOI or WSMAN)</param>
        public WirelessLocalManager(AMTInstanceManager context, IWirelessInternal wirelessInternal)
        {
            this.amt = context;
            // Local wireless calls work only on the local host; the check runs in the constructor
            // so a remote caller fails on the first access to Local.
            if (!amt.IsLocalHost)
            {
                throw new WirelessManageabilityException("Property Wireless.Local is not supported from remote",
                    "WirelessLocalManager", this.amt.WsManConnection.Address, WirelessFailures.NotSupported,
                    "Use local's function from local host");
            }
            // The same internal implementation the parent manager chose by firmware version is
            // reused, so both see the same platform state.
            this.wirelessInternal = wirelessInternal;
        }

        /// <summary>
        /// Deletes local user profile.
        /// </summary>
        /// <param name="profileName">Profile to delete.</param>
        public void DeleteUserProfile(string profileName)
        {
            // Null and empty names are rejected before the platform is contacted and reported as
            // InvalidParameter.
            if (string.IsNullOrEmpty(profileName))
            {
                throw new WirelessManageabilityException("Profile name cannot be null or empty",
                    "DeleteUserProfile", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, string.Empty);
            }
            try
            {
                wirelessInternal.DeleteUserProfile(profileName);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to delete wireless profile, named: " + profileName,
                    "DeleteWirelessProfile", this.amt.WsManConnection.Address, exp.Failure, exp.Tip, exp); 
            }
        }


        /// <summary>
        /// Creates or updates a local user wireless profile.
        /// </summary>
        /// <param name="profile">user wireless profile object with all the relevant settings</param>
        public void CreateOrUpdateProfile(UserProfile profile)
        {
            if (profile == null)
            {
                throw new WirelessManageabilityException("Failed to create or update user wireless profile. Profile object cannot be null",
                        "CreateOrUpdateProfile", this.amt.WsManConnection.Address, WirelessFailures.InvalidParameter, string.Empty);
            }

            try
            {
                // Keys are copied into an array and a null key list is passed through as null; key
                // index and PSK values are sent as given, with no check here.
                this.wirelessInternal.CreateOrUpdateUserWirelessProfile(profile.ProfileName, "Intel(r) AMT:WiFi Endpoint User Settings " + profile.ProfileName,
                    profile.SSID, (uint)profile.EncryptionMethod, (uint)profile.AuthenticationMethod, profile.Keys != null ? profile.Keys.ToArray() : null,
                    profile.KeyIndex, profile.PSKValue, profile.PSKPassphrase);
            }
            catch (WirelessManageabilityException exp)
            {
                throw new WirelessManageabilityException("Failed to add user wireless profile", "CreateOrUpdateProfile", this.amt.WsManConnection.Address,
                    exp.Failure, exp.Tip, exp);
            }
        }


        #endregion public
    }
}
