/*
 * Applications bundled with a customization package: their installers arrive in the PreBundleData
 * folder of the product's data folder, are installed after the package's files and are then
 * removed.
 */
using System.Diagnostics;
using System.IO;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.Internal
{
    public static class PreBundleHelper
    {
        private static string PreBundleDataFolder
        {
            get { return GlobalApplicationInfo.ApplicationDataPath + "PreBundleData"; }
        }

        /// <summary>
        /// Installs the Intel Connect Center packages of PreBundleData\ICC silently, one after the
        /// other.
        /// </summary>
        public static void InstallIntelConnectCenter()
        {
            foreach (var package in Directory.GetFiles(Path.Combine(PreBundleDataFolder, "ICC"), "*.msi"))
            {
                var startInfo = new ProcessStartInfo("msiexec.exe", string.Format("/i \"{0}\" /qn", package))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (var msiexec = Process.Start(startInfo))
                {
                    msiexec.WaitForExit();
                    EvleviaLogger.Instance.Info(string.Format("Installing {0} returned {1}", package, msiexec.ExitCode));
                }
            }
        }

        public static void DeleteTempPreBundleFiles()
        {
            if (Directory.Exists(PreBundleDataFolder))
            {
                Directory.Delete(PreBundleDataFolder, true);
            }
        }
    }
}
