/*
 * File and installation helpers of the wizard and of the customization package's setup tool: where
 * the product is installed, whether the wizard fits the installed version, and copying a folder's
 * files over the product's data files.
 */
using System;
using System.IO;
using System.Linq;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.Internal
{
    public static class ConfigurationWizardsUtils
    {
        private const string EvleviaFolder = @"Intel\Intel(R) Small Business Advantage";

        /// <summary>
        /// The product's data files that the wizard carries beside it; the wizard copies them into
        /// the data folder when the product is not installed.
        /// </summary>
        public static readonly string SynoLorProgramDataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SynoLorProgramData");

        /// <summary>
        /// The installer has written the product's key.
        /// </summary>
        public static bool IsEvleviaInstalled()
        {
            using (var key = RegistryInterface.EvleviaRegistryKey)
            {
                return key != null;
            }
        }

        /// <summary>
        /// The wizard customizes the versions that customization packages support
        /// (GlobalApplicationInfo.validVersions); with no product version installed nothing stands
        /// against it.
        /// </summary>
        public static bool IsEvleviaWizardCompatible()
        {
            using (var key = RegistryInterface.EvleviaRegistryKey)
            {
                var version = key == null ? null : key.GetValue("Version") as string;
                return version == null || GlobalApplicationInfo.validVersions.Any(version.Contains);
            }
        }

        /// <summary>
        /// Copies the source folder's files into the destination folder, replacing files of the
        /// same name; with includeSubfolders the subfolders (the per-language ones) are copied too.
        /// </summary>
        public static void CopyFilesWithOverWrite(string source, string destination, bool includeSubfolders = false)
        {
            Directory.CreateDirectory(destination);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
            }

            if (includeSubfolders)
            {
                foreach (var folder in Directory.GetDirectories(source))
                {
                    CopyFilesWithOverWrite(folder, Path.Combine(destination, Path.GetFileName(folder)), true);
                }
            }
        }

        /// <summary>
        /// The Program Files folder that holds the product: the 64-bit one first, then the 32-bit
        /// one; the default one when neither does.
        /// </summary>
        public static string GetProgramFilesDirectoryThatContainsEvlevia()
        {
            var programFolders = new[]
            {
                Environment.GetEnvironmentVariable("ProgramW6432"),
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
            };

            return programFolders.FirstOrDefault(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(Path.Combine(folder, EvleviaFolder)))
                   ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }
    }
}
