/*
 * Looks for the legacy UI executable under the 32-bit Program Files folder and then the regular
 * one, and reports the first folder where the file exists. A found result carries the install
 * folder and the full executable path built from the two constants.
 */
using System;
using System.IO;

namespace EvleviaServiceCore.PlatformDetection
{
    /// <summary>
    /// Finds the legacy EVLEVIA application: its UI executable under the Intel folder of either
    /// Program Files folder.
    /// </summary>
    public class LegacyEvleviaDetector : ILegacyEvleviaDetector
    {
        private const string LegacyAppFolder = @"Intel\EVLEVIA";
        private const string LegacyAppExecutable = @"UI\EVLEVIA.exe";

        public AppInfo GetLegacyEvleviaAppInfo()
        {
            // ProgramFilesX86 is checked first, so when both folders hold the executable, the copy
            // under ProgramFilesX86 is the one reported.
            foreach (var programFiles in new[] { Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolder.ProgramFiles })
            {
                var installDirectory = Path.Combine(Environment.GetFolderPath(programFiles), LegacyAppFolder);
                var appPath = Path.Combine(installDirectory, LegacyAppExecutable);
                if (File.Exists(appPath))
                {
                    return new AppInfo { IsAppInstalled = true, AppInstallDirectory = installDirectory, AppPath = appPath };
                }
            }

            // When the executable is not found, the paths are empty strings rather than null.
            return new AppInfo { IsAppInstalled = false, AppInstallDirectory = string.Empty, AppPath = string.Empty };
        }
    }
}
