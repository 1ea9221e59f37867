/*
 * Client of the service's EVLEVIA_ExportImport WMI class (root\SynoLor): export and import of the
 * settings profile.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Static-only wrapper like CcfOperations: each method sends its inputs by name, copies outputs
    /// into out parameters, then returns the status from ReturnValue.
    /// </summary>
    public class ExportImport : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_ExportImport";

        public ExportImport(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        /// <summary>
        /// Three outputs come from one output object. A null IsManagerProfile reads as false and a
        /// null profileDataStatus reads as 0; hostName stays null if missing.
        /// </summary>
        public static int CheckProfile(char[] encryptionPassword, byte[] profileData, out string hostName, out bool IsManagerProfile, out int profileDataStatus)
        {
            var outParams = Invoke("CheckProfile", "encryptionPassword", encryptionPassword, "profileData", profileData);
            hostName = (string)outParams["hostName"];
            IsManagerProfile = Convert.ToBoolean(outParams["IsManagerProfile"]);
            profileDataStatus = Convert.ToInt32(outParams["profileDataStatus"]);
            return ReturnValue(outParams);
        }

        public static int ExportProfile(char[] servicePassword, out byte[] profileData)
        {
            var outParams = Invoke("ExportProfile", "servicePassword", servicePassword);
            // This byte[] has the same name and type as the profileData input of CheckProfile,
            // GetExpImpAppsStatusFromProfile, GetUserAssociateData and both import methods.
            profileData = (byte[])outParams["profileData"];
            return ReturnValue(outParams);
        }

        public static int GetExpImpAppsStatus(out string expImpAppsStatus)
        {
            // Takes no inputs, unlike GetExpImpAppsStatusFromProfile, which reads the same output
            // name from a given profile and password.
            var outParams = Invoke("GetExpImpAppsStatus");
            expImpAppsStatus = (string)outParams["expImpAppsStatus"];
            return ReturnValue(outParams);
        }

        public static int GetExpImpAppsStatusFromProfile(char[] encryptionPassword, byte[] profileData, out string expImpAppsStatus)
        {
            var outParams = Invoke("GetExpImpAppsStatusFromProfile", "encryptionPassword", encryptionPassword, "profileData", profileData);
            expImpAppsStatus = (string)outParams["expImpAppsStatus"];
            return ReturnValue(outParams);
        }

        public static int GetUserAssociateData(char[] encryptionPassword, byte[] profileData, out string userAssociateData)
        {
            var outParams = Invoke("GetUserAssociateData", "encryptionPassword", encryptionPassword, "profileData", profileData);
            userAssociateData = (string)outParams["userAssociateData"];
            return ReturnValue(outParams);
        }

        /// <summary>
        /// Takes both encryptionPassword and servicePassword. It returns only the status, while
        /// ImportProfileByIDs also reports appsResults.
        /// </summary>
        public static int ImportProfile(char[] encryptionPassword, bool overridePasswordSettings, byte[] profileData, char[] servicePassword)
        {
            return ReturnValue(Invoke("ImportProfile", "encryptionPassword", encryptionPassword,
                "overridePasswordSettings", overridePasswordSettings, "profileData", profileData, "servicePassword", servicePassword));
        }

        /// <summary>
        /// AppsIDs is a single string and currentData is a string array. Both keys are sent with
        /// the casing written here.
        /// </summary>
        public static int ImportProfileByIDs(string AppsIDs, string[] currentData, char[] encryptionPassword, byte[] profileData, char[] servicePassword, out string appsResults)
        {
            var outParams = Invoke("ImportProfileByIDs", "AppsIDs", AppsIDs, "currentData", currentData,
                "encryptionPassword", encryptionPassword, "profileData", profileData, "servicePassword", servicePassword);
            // A direct cast: a null output stays null.
            appsResults = (string)outParams["appsResults"];
            return ReturnValue(outParams);
        }

        /// <summary>
        /// The same helper as in CcfOperations, bound to this class's own StaticScope and class
        /// name.
        /// </summary>
        private static ManagementBaseObject Invoke(string methodName, params object[] nameValuePairs)
        {
            return InvokeStaticMethod(StaticScope, CreatedClassName, methodName, nameValuePairs);
        }
    }
}
