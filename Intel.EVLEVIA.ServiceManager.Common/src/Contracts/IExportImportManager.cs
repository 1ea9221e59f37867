/*
 * Declares exporting the service profile to a byte array and importing it back, either whole or
 * for chosen application ids. It also declares checks that read a profile's status, host name,
 * manager flag and per-app status without importing it. Reading a profile takes its encryption
 * password, while export and import also need the service password.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System.Security;

    public interface IExportImportManager
    {
        void ExportProfile(SecureString servicePassword, out byte[] profileData);

        void ImportProfile(SecureString encryptionPassword, SecureString servicePassword, byte[] profileData, bool isUserIntegratedWithIec, bool overridePasswordSettings);

        /// <summary>
        /// Per-app outcomes of a selective import come back as one string in appsResults.
        /// </summary>
        void ImportProfileByIDs(SecureString encryptionPassword, SecureString servicePassword, byte[] profileData, string AppsIDs, bool isUserIntegratedWithIec, string[] currentData, out string appsResults);

        void CheckProfile(SecureString encryptionPassword, byte[] profileData, out int profileDataStatus, out string hostName, out bool IsManagerProfile);

        void GetExpImpAppsStatus(out string ExpImpAppsStatus);

        void GetExpImpAppsStatusFromProfile(SecureString encryptionPassword, byte[] profileData, out string expImpAppsStatus);

        void GetUserAssociateData(SecureString encryptionPassword, byte[] profileData, out string userAssociateData);
    }
}
