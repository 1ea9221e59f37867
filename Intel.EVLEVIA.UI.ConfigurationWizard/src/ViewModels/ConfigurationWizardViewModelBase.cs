/*
 * Base of the wizard's view models. A wizard started with "/import <package>" works on an earlier
 * customization package: its signed cabinet is expanded into the wizard's temporary folder (the
 * folder WizardWrapper removes when the wizard ends), where the shell reads it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels
{
    public class ConfigurationWizardViewModelBase : ViewModelBase
    {
        protected static readonly string SetupTempFolder = Path.Combine(Path.GetTempPath(), "EVLEVIAWizard", "Setup");

        /// <summary>
        /// Expands the package named after "/import" with the system's expand tool, replacing what
        /// an earlier import left.
        /// </summary>
        public static void ExtractSetupToTempFolder(StartupEventArgs e)
        {
            var index = Array.IndexOf(e.Args, "/import");
            if (index < 0 || index + 1 >= e.Args.Length)
            {
                return;
            }

            if (Directory.Exists(SetupTempFolder))
            {
                Directory.Delete(SetupTempFolder, true);
            }
            Directory.CreateDirectory(SetupTempFolder);

            var startInfo = new ProcessStartInfo("expand.exe", string.Format("\"{0}\" -F:* \"{1}\"", e.Args[index + 1], SetupTempFolder))
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (var expand = Process.Start(startInfo))
            {
                expand.WaitForExit();
            }
        }
    }
}
