/*
 * Maintains the registry entries that let a separate experience-center app detect and launch this
 * product. It writes detection keys under HKLM and a "synolor" URL protocol under HKCR whose open
 * command runs the product UI executable. PrepareEvleviaToWorkWithDiscoveryZone is the entry point
 * and either writes or removes these entries. RemoveDZHandlers undoes both parts. The WMI helpers
 * look up user profiles, accounts and the console user to check whether the app's package folder
 * exists under a profile. The class holds no instance state: everything it tracks lives in the
 * registry.
 */
using System;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;
using System.Management;
using System.IO;
using System.Globalization;
using Intel.EVLEVIA.Common.Configuration;
using System.Linq;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class DiscoveryZoneHandler
    {
        /// <summary>
        /// Relative folder under a user profile root, combined with each profile's WMI LocalPath to
        /// test whether the app package exists for that user.
        /// </summary>
        private const string DiscoveryZoneLocation = @"AppData\Local\Packages\Intel.ExperienceCenter_6bnhxwy1xhb3j";

        /// <summary>
        /// Top-level HKCR key name for the URL protocol; registration, the ProtocolHandlerRegisterd
        /// check and removal all use it, so renaming it would leave keys written under the old name
        /// in place.
        /// </summary>
        internal static string SynoLorProtocolName = "synolor";

        /// <summary>
        /// True when any package subkey under this user's HKEY_USERS hive starts with the given
        /// prefix, ignoring case; a missing key or any exception yields false.
        /// </summary>
        internal static bool IsIECInstalled
        {
            get
            {
                try
                {
                    using (RegistryKey iecRegistryKey = Registry.Users.OpenSubKey(WindowsUtils.CurrentUser + @"\Software\Classes\ActivatableClasses\Package"))
                    {
                        if (iecRegistryKey != null)
                            return iecRegistryKey.GetSubKeyNames().Any(key => key.StartsWith("AppUp.IntelExperienceCenter", StringComparison.InvariantCultureIgnoreCase));
                    }
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex, "Failed to check if IEC is installed");
                }
                return false;
            }
        }

        /// <summary>
        /// Scans every Win32_UserProfile for the one whose SID matches userSid ignoring case; the
        /// match is true only if the package folder exists under its LocalPath, and a match without
        /// the folder stops the scan with false. WMI exceptions are not caught here.
        /// </summary>
        private static bool CheckIfDZisInstalled(string userSid)
        {
            var query = new SelectQuery("Win32_UserProfile");
            var searcher = new ManagementObjectSearcher(query);
            var userCollection = searcher.Get();

            foreach (ManagementBaseObject user in userCollection)
            {
                var sid = (string)user["SID"];
                if (sid.Equals(userSid, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Lowercasing does not affect Directory.Exists because Windows paths compare
                    // case-insensitively.
                    var localPath = ((string)user["LocalPath"]).ToLower(CultureInfo.InvariantCulture);
                    if (!Directory.Exists(Path.Combine(localPath, DiscoveryZoneLocation)))
                        break;

                    EvleviaLogger.Instance.Verbose("discovery zone is installed for current user");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same profile scan without the SID filter; the per-profile catch skips a profile whose
        /// LocalPath cannot be read so the rest are still checked.
        /// </summary>
        private static bool IsDiscoveryZoneInstalledOnAnyUser()
        {
            var query = new SelectQuery("Win32_UserProfile");
            var searcher = new ManagementObjectSearcher(query);
            var userCollection = searcher.Get();
            foreach (ManagementBaseObject user in userCollection)
            {
                try
                {
                    var localPath = ((string)user["LocalPath"]).ToLower(CultureInfo.InvariantCulture);
                    if (Directory.Exists(Path.Combine(localPath, DiscoveryZoneLocation)))
                    {
                        EvleviaLogger.Instance.Verbose("discovery zone is installed for user " + localPath);
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Resolves the console user's SID by comparing each Win32_UserAccount Caption, ignoring
        /// case, with the name from GetCurrentLoggedInUser. Returns an empty string when nothing
        /// matches, the Sid is null, or WMI throws.
        /// </summary>
        private static string GetCurrentLoggedOnUserSid()
        {
            try
            {
                string currentUser = GetCurrentLoggedInUser();

                // Get the userObject with specified UserName
                ObjectQuery myObjectQuery = new ObjectQuery("SELECT * FROM Win32_UserAccount");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(myObjectQuery);
                ManagementObjectCollection userAccounts = searcher.Get();

                foreach (ManagementObject mo in userAccounts)
                {
                    if (((string)mo["Caption"]).Equals(currentUser, StringComparison.InvariantCultureIgnoreCase))
                        return (string)mo["Sid"] ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Verbose(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// First() takes the single Win32_ComputerSystem instance. A null UserName, or any
        /// exception, becomes an empty string.
        /// </summary>
        private static string GetCurrentLoggedInUser()
        {
            string currentUser;
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem"))
                using (ManagementObjectCollection collection = searcher.Get())
                {
                    ManagementBaseObject managementObject = collection.Cast<ManagementBaseObject>().First();
                    currentUser = (string)managementObject["UserName"] ?? "";
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Verbose(ex);
                return "";
            }

            return currentUser;
        }

        /// <summary>
        /// Builds HKCR\synolor with a default description and an empty "URL Protocol" value, which
        /// marks it as a URL protocol for the shell. Its open command is the quoted executable path
        /// followed by "%1", so the launched URL arrives as one argument. Returns false if a
        /// CreateSubKey call returns null; exceptions reach TryRegisterEVLEVIAProtocolHandler.
        /// </summary>
        private static bool RegisterEVLEVIAProtocolHandler()
        {
            var rootKey = Registry.ClassesRoot;
            using (var protocolKey = rootKey.CreateSubKey(SynoLorProtocolName))
            {
                if (protocolKey == null)
                    return false;
                protocolKey.SetValue(string.Empty, "URL:synolor Protocol");
                protocolKey.SetValue("URL Protocol", string.Empty);
                using (var commandKey = protocolKey.CreateSubKey(@"shell\open\command"))
                {
                    if (commandKey == null)
                        return false;
                    commandKey.SetValue(string.Empty, SynoLorExePath + " \"%1\"");
                }
                using (var defaultIcon = protocolKey.CreateSubKey("DefaultIcon"))
                    defaultIcon.SetValue(string.Empty, SynoLorExePath);
            }
            return true;
        }

        /// <summary>
        /// An existing key is left untouched rather than rewritten. Any exception from the check or
        /// the write is logged and reported as false.
        /// </summary>
        internal static bool TryRegisterEVLEVIAProtocolHandler()
        {
            try
            {
                if (ProtocolHandlerRegisterd)
                    return true;
                return RegisterEVLEVIAProtocolHandler();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, "failed to register EVLEVIA protocol handler");
                return false;
            }
        }

        /// <summary>
        /// The value carries its own surrounding quotes, so the spaces in the path survive in both
        /// the command line and the icon value.
        /// </summary>
        internal const string SynoLorExePath = @"""C:\Program Files\Intel\Intel(R) Small Business Advantage\UI\IntelSmallBusinessAdvantage.exe""";

        /// <summary>
        /// Does nothing before Windows 8. A customized build only removes the detection keys and
        /// does not touch the protocol key. Otherwise the detection keys are written first; their
        /// failures are logged inside and do not stop protocol registration.
        /// </summary>
        public static void PrepareEvleviaToWorkWithDiscoveryZone()
        {
            if (WindowsVersion.Version < OperatingSystemVersion.WINDOWS_8)
                return;

            if (GlobalApplicationInfo.IsEvleviaCustomized)
            {
                StopEvleviaFromWorkingWithDz();
                return;
            }

            SetEvleviaDetectionRegistry();
            if (!TryRegisterEVLEVIAProtocolHandler())
                EvleviaLogger.Instance.Error("failed to register EVLEVIA protocol handler");
        }

        /// <summary>
        /// Requires both the app registry entry and the default product name (case-insensitive), so
        /// a renamed product is never treated as integrated.
        /// </summary>
        public static bool IsEvleviaIntegratedWithIEC()
        {
            return IsIECInstalled && GlobalApplicationInfo.ProductName.Equals(GlobalApplicationInfo.DefaultIntelProductName, StringComparison.InvariantCultureIgnoreCase);
        }

        private static void StopEvleviaFromWorkingWithDz()
        {
            RemoveEvleviaDetectionRegistryKey();
        }

        /// <summary>
        /// The temp key is removed first inside its own try, so a failure there does not prevent
        /// deleting the main key. Passing false means a missing key is not an error.
        /// </summary>
        private static void RemoveEvleviaDetectionRegistryKey()
        {
            try
            {
                RemoveEvleviaTempDetectionRegistryKey();
                Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Intel\Intel(R) Small Business Advantage\Detect", false);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, "Failed to remove the evlevia iec detection registry key");
            }
        }

        private static void RemoveEvleviaTempDetectionRegistryKey()
        {
            try
            {
                Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Intel\IEC\Detect\EVLEVIA", false);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, "Failed to remove the evlevia temp iec detection registry key");
            }
        }

        private static void SetEvleviaTempDetectionRegistry()
        {
            try
            {
                // CreateSubKey opens the key if it already exists, so repeated calls have no extra
                // effect.
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\IEC\Detect\EVLEVIA");
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, "Failed to set the evlevia iec temp detection registry key");
            }
        }

        /// <summary>
        /// Writes the temp key and then the main key, the reverse of the removal order.
        /// </summary>
        private static void SetEvleviaDetectionRegistry()
        {
            try
            {
                SetEvleviaTempDetectionRegistry();
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\Intel(R) Small Business Advantage\Detect");
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, "Failed to set the evlevia iec detection registry key");
            }
        }

        /// <summary>
        /// Each step catches its own exceptions, so a failure to remove the protocol still lets the
        /// detection keys be deleted.
        /// </summary>
        public static void RemoveDZHandlers()
        {
            RemoveProtocolHandler();
            RemoveEvleviaDetectionRegistryKey();
        }

        private static void RemoveProtocolHandler()
        {
            try
            {
                // Skips deletion when the key is absent. DeleteSubKeyTree also removes the command
                // and icon subkeys, and failures are only logged as warnings.
                if (!ProtocolHandlerRegisterd)
                    return;

                var rootKey = Registry.ClassesRoot;
                rootKey.DeleteSubKeyTree(SynoLorProtocolName);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Warning("Failed to unregister the protocol handler");
                EvleviaLogger.Instance.Warning(ex);
            }
        }

        public static bool ProtocolHandlerRegisterd
        {
            get
            {
                // Enumerates every top-level HKCR key name on each call and looks for the protocol
                // name among them.
                return Registry.ClassesRoot.GetSubKeyNames().Contains(SynoLorProtocolName);
            }
        }

        /// <summary>
        /// True only when the "NoMetro" value in the product key is the integer 1. A null key gives
        /// false, and a missing or non-integer value makes the cast throw, which is logged and also
        /// gives false.
        /// </summary>
        public static bool NoMetro
        {
            get
            {
                try
                {
                    var evleviaKey = RegistryInterface.EvleviaRegistryKeyForWrite;
                    if (evleviaKey == null)
                        return false;

                    return ((int)evleviaKey.GetValue("NoMetro")) == 1;
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex);
                }

                return false;
            }
        }
    }
}
