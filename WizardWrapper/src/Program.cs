/*
 * Acts as a single-instance launcher. If another copy of this executable is running, it tries to
 * bring that copy's window forward and exits with 0. Otherwise it writes the embedded executable
 * and its libraries into a fixed temp folder, starts the executable there and waits for it. It
 * then returns the exit code of the process it started. The finally block deletes those files and
 * the folder, whether the launch succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace WizardWrapper
{
    class Program
    {
        [DllImportAttribute("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImportAttribute("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// The fixed name means every run uses the same folder, and cleanup deletes it recursively
        /// along with anything else inside.
        /// </summary>
        private static readonly string ExtractDir = Path.Combine(Path.GetTempPath(), "EVLEVIAWizard");

        static int Main()
        {
            if (ApplicationAlreadyRunning())
            {
                return 0;
            }

            if (!Directory.Exists(ExtractDir))
                Directory.CreateDirectory(ExtractDir);

            // Pairs by index with wizardFileNames: the bytes at index i are written under name i,
            // so both lists must keep the same order and length. Index 0 is the executable that
            // gets launched.
            var wizardResourceList = new List<byte[]>
            {
                Properties.Resources.CustomizationWizard,
                Properties.Resources.Microsoft_Practices_Prism_Composition,
                Properties.Resources.Microsoft_Practices_Prism_MefExtensions,
                Properties.Resources.Microsoft_Practices_Prism_Mvvm,
                Properties.Resources.Microsoft_Practices_Prism_PubSubEvents,
                Properties.Resources.Microsoft_Practices_Prism_SharedInterfaces,
                Properties.Resources.Microsoft_Practices_ServiceLocation,
                Properties.Resources.Xceed_Wpf_Toolkit
            };
            var wizardFileNames = new List<string>
            {
                "CustomizationWizard.exe",
                "Microsoft.Practices.Prism.Composition.dll",
                "Microsoft.Practices.Prism.MefExtensions.dll",
                "Microsoft.Practices.Prism.Mvvm.dll",
                "Microsoft.Practices.Prism.PubSubEvents.dll",
                "Microsoft.Practices.Prism.SharedInterfaces.dll",
                "Microsoft.Practices.ServiceLocation.dll",
                "Xceed.Wpf.Toolkit.dll"
            };
            try
            {
                // Extract the wizard and its supporting files from the embedded resources before running it
                for(int i=0;i<wizardFileNames.Count;i++)
                {
                    File.WriteAllBytes(Path.Combine(ExtractDir,wizardFileNames[i]), wizardResourceList[i]);
                }

                // Launch Customization Wizard
                var wizardProc = Process.Start(new ProcessStartInfo { FileName = wizardFileNames[0], WorkingDirectory = ExtractDir });
                // Process.Start can return null when it starts no new process; throwing here still
                // runs the cleanup in finally.
                if (wizardProc == null)
                {
                    throw new System.Exception("Error running wizard.exe");
                }

                // Wait for Customization Wizard to close
                wizardProc.WaitForExit();
                // The launched program's exit code becomes this program's exit code.
                return wizardProc.ExitCode;
            }
            finally
            {
                // Cleanup
                for(int i=0;i<wizardFileNames.Count;i++)
                {
                    string filePath = Path.Combine(ExtractDir, wizardFileNames[i]);
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
                if (Directory.Exists(ExtractDir))
                {
                    // The recursive delete also removes files created in the folder while the
                    // wizard ran there.
                    Directory.Delete(ExtractDir, true);
                }
            }
        }

        public static bool ApplicationAlreadyRunning()
        {
            var currentRunningProcess = Process.GetCurrentProcess();

            // Matches by process name, then keeps only processes with the same executable path and
            // a different id, so the current process is excluded.
            var isAlreadyRunning = Process.GetProcessesByName(currentRunningProcess.ProcessName).Any(proc =>
            {
                // Ignore the current process
                return proc.MainModule.FileName == currentRunningProcess.MainModule.FileName && proc.Id != currentRunningProcess.Id;
            });

            // If Customization Wizard is already running, open it to the foreground and exit
            if (isAlreadyRunning)
            {
                // Looks the window up by title alone (null class). If none is found, the focusing
                // step is skipped, but true is still returned and Main exits.
                var handle = FindWindow(null, "Intel(R) EVLEVIA Customization Wizard");
                if (handle != IntPtr.Zero)
                {
                    SetForegroundWindow(handle);
                }
            }

            return isAlreadyRunning;
        }
    }
}
