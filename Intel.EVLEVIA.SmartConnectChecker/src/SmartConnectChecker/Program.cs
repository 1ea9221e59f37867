using System;
using System.IO;
using System.Reflection;
using Intel.EVLEVIA.Security.Authenticode;

namespace Intel.EVLEVIA.SmartConnectChecker
{
    /// <summary>
    /// Program class
    /// </summary>
    internal class Program
    {

        /// <summary>
        /// The process exit code is the status code from IsIsctEnabled.
        /// </summary>
        private static int Main()
        {
            return IsIsctEnabled();
        }

        /// <summary>
        /// Check whether iSCT is enabled in the system
        /// </summary>
        /// <returns>
        /// returns: 1 if is enabled
        ///          0 if is disabled and user's choice
        ///         -1 if dll doesn't exist
        ///         -2 if dll is not trusted
        ///         -3 if an exception happened while checking the state
        /// </returns>
        public static int IsIsctEnabled()
        {
            string dllPath = string.Empty;

            // first of all get the dll 
            if (!GetIsctDllPath(out dllPath))
            {
                // this iSCT version is not supported
                return (int)ReturnValue.DllDoesntExist;
            }

            // second, check its authenticity
            if (!Authenticode.VerifyFileTrust(dllPath))
            {
                // this iSCT version is not supported
                return (int)ReturnValue.DllNotTrusted;
            }

            return GetIsctState(dllPath);
        }

        /// <summary>
        /// Get iSCT State
        /// </summary>
        /// <param name="dllPath">iSCTConnect.dll path</param>
        /// <returns> User's choice</returns>
        private static int GetIsctState(string dllPath)
        {
            ReturnValue ret = ReturnValue.iSctDisabled;

            try
            {
                // The assembly is loaded into this process, so its code runs with this process's
                // rights once the trust check passes.
                Assembly iSctDll = Assembly.LoadFrom(dllPath);
                Type agentConnect = iSctDll.GetType("iSCT.AgentConnect");

                // Connect must come before the feature and state queries; any failure in between
                // skips the disconnect call.
                agentConnect.GetMethod("isctConnect").Invoke(null, null);

                FeatureAvailability avail = (FeatureAvailability)agentConnect.GetMethod("GetFeatureAvailability").Invoke(null, null);
                // Only the prewake bit matters; other feature bits are ignored and without it the
                // result stays disabled.
                FeatureAvailability availability = avail & FeatureAvailability.ISCT_FEATURE_AVAILABLE_PW;
                
                if (availability == FeatureAvailability.ISCT_FEATURE_AVAILABLE_PW)
                {
                    // The state method must return a boxed uint or the cast throws and the result
                    // becomes -3; zero means disabled, anything else enabled.
                    ret = ((uint)agentConnect.GetMethod("isctGetEnableState").Invoke(null, null) == 0 ? ReturnValue.iSctDisabled : ReturnValue.iSctEnabled);
                }

                agentConnect.GetMethod("isctDisconnect").Invoke(null, null);

                return (int)ret;
            }
            catch
            {
                return (int)ReturnValue.Exception;
            }
        }

        /// <summary>
        /// Get the path of iSCTConnect.dll
        /// </summary>
        /// <param name="iSctDllPath">Path of iSCTConnect.dll</param>
        /// <returns>true if the iSCT dll was found</returns>
        private static bool GetIsctDllPath(out string iSctDllPath)
        {
            // ProgramFiles resolves to the x86 folder in a 32-bit process on 64-bit Windows.
            string dllFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Intel\\Intel(R) Smart Connect Technology Agent\\iSCTConnect.dll";
            if (!File.Exists(dllFolderPath))
            {
                // Falls back to the native Program Files folder by string replacement; on paths
                // without that folder name this retries the same path.
                dllFolderPath = dllFolderPath.Replace("Program Files (x86)", "Program Files");
                if (!File.Exists(dllFolderPath))
                {
                    iSctDllPath = string.Empty;
                    return false;
                }
            }

            iSctDllPath = dllFolderPath;
            return true;
        }

        /// <summary>
        /// User's choices
        /// </summary>
        private enum ReturnValue
        {
            
            /// <summary>
            /// iSCT is enabled
            /// </summary>
            iSctEnabled = 1,

            /// <summary>
            /// iSCT is disabled
            /// </summary>
            iSctDisabled = 0,

            /// <summary>
            /// iSCT dll doesn't exist in the system
            /// </summary>
            DllDoesntExist = -1,

            /// <summary>
            /// iSCT dll is not trusted
            /// </summary>
            DllNotTrusted = -2,

            /// <summary>
            /// Exception happend while checking isct state
            /// </summary>
            Exception = -3
        }

        /// <summary>
        /// Features
        /// </summary>
        private enum FeatureAvailability 
        {
            /// <summary>
            /// None
            /// </summary>
            ISCT_FEATURE_AVAILABLE_NONE = 0,

            /// <summary>
            /// Prewake
            /// </summary>
            ISCT_FEATURE_AVAILABLE_PW = 0x000000001, // prewake

            /// <summary>
            /// Networked Standby
            /// </summary>
            ISCT_FEATURE_AVAILABLE_ND = 0x000000002, // network demand

            /// <summary>
            /// Restricted WAN
            /// </summary>
            ISCT_FEATURE_AVAILABLE_RW = 0x000000004, // wwrn

            /// <summary>
            /// error
            /// </summary>
            ISCT_FEATURE_AVAILABLE_ERROR = 0x000000080, // error
        }
    }
}
