using System.Collections.Generic;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UsbBlocker.Common;


namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    /// <summary>
    /// WMI object which performs profile export and import operations
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_ExportImport", Singleton = false)]
    public class EVLEVIA_ExportImport : WmiImportedBase<EnrollmentWmiImports>
    {
        private static readonly string ServiceVersion = "1.0.0";
        [ManagementBind]
        public EVLEVIA_ExportImport([ManagementName("Version")]string version)
        {
            Version = version;
        }

        [ManagementKey]
        public string Version { get; set; }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_ExportImport> Enumerate()
        {
            var serviceManager = new EVLEVIA_ExportImport(ServiceVersion);
            yield return serviceManager;
        }

        /// <summary>
        /// Gets the exp imp apps status.
        /// </summary>
        /// <param name="expImpAppsStatus">The exp imp apps status.</param>
        /// <returns></returns>
        [ManagementTask]
        public static int GetExpImpAppsStatus(out string expImpAppsStatus)
        {
            var tmpstr = string.Empty;
            expImpAppsStatus = null;
            Imports.Logger.Info("In Service->GetExpImpAppsStatus");
            int errCode = SafeRunWmiTask(() => Imports.ExportImportManager.GetExpImpAppsStatus(out tmpstr));
            expImpAppsStatus = tmpstr;
            return errCode;
        }

        /// <summary>
        /// Gets the exp imp apps status from profile.
        /// </summary>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="profileData">The profile data.</param>
        /// <param name="expImpAppsStatus">The exp imp apps status.</param>
        /// <returns></returns>
        [ManagementTask]
        public static int GetExpImpAppsStatusFromProfile(char[] encryptionPassword, byte[] profileData, out string expImpAppsStatus)
        {
            var tmpstr = string.Empty;
            expImpAppsStatus = null;
            Imports.Logger.Info("In Service->GetExpImpAppsStatusFromProfile");
            int errCode = SafeRunWmiTask(() => Imports.ExportImportManager.GetExpImpAppsStatusFromProfile(SecurityUtilsUnsafe.ConvertToSecureString(encryptionPassword), profileData, out tmpstr));
            expImpAppsStatus = tmpstr;
            return errCode;
        }
   
        /// <summary>
        /// Exports the profile.
        /// </summary>
        /// <param name="servicePassword">The service password.</param>
        /// <param name="profileData">The profile data.</param>
        /// <returns></returns>
        [ManagementTask]
        public static int ExportProfile(char[] servicePassword, out byte[] profileData)
        {

            Imports.Logger.Info("In Service->ExportProfile");
            profileData = null;
            byte[] tempProfileData = null;
            int errCode =
                SafeRunWmiTask(
                    () =>
                    Imports.ExportImportManager.ExportProfile(SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                                                           out tempProfileData), SecurityUtilsUnsafe.ConvertToSecureString(servicePassword), true, true, true);
            profileData = tempProfileData;
            return errCode;
        }

        /// <summary>
        /// Imports the profile.
        /// </summary>
        /// <param name="profileData">The profile data.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="servicePassword">The service password.</param>
        /// <param name="overridePasswordSettings">if set to <c>true</c> [override password settings].</param>
        /// <returns></returns>
        [ManagementTask]
        public static int ImportProfile(byte[] profileData, char[] encryptionPassword, char[] servicePassword, bool overridePasswordSettings)
        {
            Imports.Logger.Info("In Service->ImportProfile");
            var isUserIntegratedWithIec = DiscoveryZoneHandler.IsEvleviaIntegratedWithIEC();
            int errCode = SafeRunWmiTask(() => Imports.ExportImportManager.ImportProfile(SecurityUtilsUnsafe.ConvertToSecureString(encryptionPassword),
                                                                                         SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                                                                                         profileData, isUserIntegratedWithIec, overridePasswordSettings), SecurityUtilsUnsafe.ConvertToSecureString(servicePassword), false, false, true);
            return errCode;
        }

        /// <summary>
        /// Imports the profile by I ds.
        /// </summary>
        /// <param name="profileData">The profile data.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="servicePassword">The service password.</param>
        /// <param name="AppsIDs">The apps I ds.</param>
        /// <param name="appsResults">The apps results.</param>
        /// <returns></returns>
        [ManagementTask]
        public static int ImportProfileByIDs(byte[] profileData, char[] encryptionPassword, char[] servicePassword, string AppsIDs, string[] currentData, out string appsResults)
        {
            Imports.Logger.Info("In Service->ImportProfileByIDs");
            var tmpStr = string.Empty;
            appsResults = string.Empty;
            var isUserIntegratedWithIec = DiscoveryZoneHandler.IsEvleviaIntegratedWithIEC();
            int errCode = SafeRunWmiTask(() => Imports.ExportImportManager.ImportProfileByIDs(SecurityUtilsUnsafe.ConvertToSecureString(encryptionPassword),
                                                                                              SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                                                                                              profileData, AppsIDs, isUserIntegratedWithIec, currentData,
                                                                                              out tmpStr), SecurityUtilsUnsafe.ConvertToSecureString(servicePassword), false, false, true);
            appsResults = tmpStr;
            return errCode;
        }

        /// <summary>
        /// Checks the profile.
        /// </summary>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="profileData">The profile data.</param>
        /// <param name="profileDataStatus">The profile data status.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="IsManagerProfile">if set to <c>true</c> [is manager profile].</param>
        /// <returns></returns>
        [ManagementTask]
        public static int CheckProfile(char[] encryptionPassword, byte[] profileData, out int profileDataStatus, out string hostName, out bool IsManagerProfile)
        {
            Imports.Logger.Info("In Service->CheckProfile");
            profileDataStatus = -1;
            hostName = string.Empty;
            IsManagerProfile = false;
            var tmpProfileStatus = 0;
            var tempHostName = string.Empty;
            var tempIsManagerProfile = false;
            var errCode = SafeRunWmiTask(() => Imports.ExportImportManager.CheckProfile(SecurityUtilsUnsafe.ConvertToSecureString(encryptionPassword), profileData, out tmpProfileStatus, out tempHostName, out tempIsManagerProfile));
            profileDataStatus = tmpProfileStatus;
            hostName = tempHostName;
            IsManagerProfile = tempIsManagerProfile;
            return errCode;
        }

        /// <summary>
        /// Gets the user associate data.
        /// </summary>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="profileData">The profile data.</param>
        /// <param name="userAssociateData">The user associate data.</param>
        /// <returns></returns>
        [ManagementTask]
        public static int GetUserAssociateData(char[] encryptionPassword, byte[] profileData, out string userAssociateData)
        {
            Imports.Logger.Info("In Service->GetUserAssociateData");
            var tempuserAssociateData = string.Empty;
            var errCode = SafeRunWmiTask(() => Imports.ExportImportManager.GetUserAssociateData(SecurityUtilsUnsafe.ConvertToSecureString(encryptionPassword),
                                                                                                profileData, out tempuserAssociateData));
            userAssociateData = tempuserAssociateData;
            return errCode;
        }

    }
}
