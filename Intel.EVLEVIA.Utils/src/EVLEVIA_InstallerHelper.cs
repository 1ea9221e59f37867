/*
 * Setup helpers that register service components and WMI classes by running external tools. Tool
 * and folder paths are resolved once from the running assembly's folder, the system wbem folder
 * and the runtime directory. Every tool call goes through StartProcess, which logs the command,
 * echoes the tool's output to the console and throws on a nonzero exit code. That throw stops any
 * loop the call is in. ReinstallUtils clears WMI class instances before it registers the
 * assemblies again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Intel.EVLEVIA.Utils
{
    public static class EVLEVIA_InstallerHelper
    {
        /// <summary>
        /// Folder of this assembly. The component assemblies and the MOFs subfolder are looked up
        /// beside it.
        /// </summary>
        public static readonly string ServiceDirectoryPath = Path.GetDirectoryName(typeof(EVLEVIA_InstallerHelper).Assembly.Location);
        public static readonly string WbemDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"wbem");
        public static readonly string MOFsDirectoryPath = Path.Combine(ServiceDirectoryPath, "MOFs");
        /// <summary>
        /// InstallUtil is taken from the directory of the runtime the process is running on.
        /// </summary>
        public static readonly string InstallUtilFilePath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), @"InstallUtil.exe");
        public static readonly string WmicFilePath = Path.Combine(WbemDirectoryPath, @"wmic.exe");
        public static readonly string ServiceDaclToolFilePath = Path.Combine(ServiceDirectoryPath, @"ServiceDaclTool.exe");
        public static readonly string MofcompFilePath = Path.Combine(WbemDirectoryPath, @"mofcomp.exe");

        public static void InstallUtils(string[] assemblies)
        {
            foreach (var assembly in assemblies)
            {
                var utilFilePath = Path.Combine(ServiceDirectoryPath, assembly);
                Console.WriteLine(">>> Installing: " + utilFilePath);
                // The path is quoted so that a folder containing spaces stays a single argument.
                var arguments = "/f \"" + utilFilePath + "\"";
                // Assemblies are processed in array order. A nonzero exit throws and skips the
                // ones that remain.
                EVLEVIA_InstallerHelper.StartProcess(InstallUtilFilePath, arguments);
            }
        }

        public static void InstallUtils()
        {
            var utilAssemblies = new string[] { 
                                    "Intel.EVLEVIA.EnergySaver.Service.dll", 
                                    "Intel.SmallBusinessAdvantage.UsbBlocker.Service.dll", 
                                    "Intel.SmallBusinessAdvantage.SoftwareMonitor.Service.dll", 
                                    "Intel.SmallBusinessAdvantage.General.Enrollment.dll", 
                                    "Intel.SmallBusinessAdvantage.General.MessageEvent.dll", 
                                    "Intel.SmallBusinessAdvantage.HealthCenter.Service.dll", 
                                    "Intel.SmallBusinessAdvantage.BackupRecover.Service.dll"
                                 };

            EVLEVIA_InstallerHelper.InstallUtils(utilAssemblies);
        }

        public static void InstallMofs()
        {
            // Every .mof file in the MOFs folder is compiled. If the folder is missing, GetFiles
            // throws.
            var mofFilePaths = Directory.GetFiles(MOFsDirectoryPath, "*.mof");
            foreach (var mofFilePath in mofFilePaths)
            {
                Console.WriteLine(">>> Compiling: " + mofFilePath);
                // -AUTORECOVER also registers the file with WMI so that it is recompiled if the
                // repository is rebuilt.
                var arguments = "-AUTORECOVER \"" + mofFilePath + "\"";
                StartProcess(MofcompFilePath, arguments);
            }
        }

        public static void ReinstallUtils()
        {
            EVLEVIA_InstallerHelper.DeleteWmiClassInstances("Wmi_extension");
            EVLEVIA_InstallerHelper.InstallUtils();
        }

        public static void StartProcess(string filename, string arguments, out int exitCode)
        {
            // Redirecting standard output requires UseShellExecute to be false. CreateNoWindow
            // keeps the tool's console hidden.
            var pStartInfo = new ProcessStartInfo(filename, arguments)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            EvleviaLogger.Instance.SupportInfo(String.Format(@"StartProcess: filename: {0} arguments: {1}", filename, arguments));

            using (var process = new Process() { StartInfo = pStartInfo })
            {

            process.Start();
            // Output is read to the end before waiting, so a tool that fills the pipe buffer
            // cannot block while this method waits for it to exit.
            string result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Console.WriteLine(result);
            exitCode = process.ExitCode;
            // Because any nonzero code throws, exitCode is always 0 whenever this method returns
            // normally.
            if (exitCode != 0)
            {
                Utils.EvleviaLogger.Instance.Error(String.Format(@"Error StartProcess {0}", exitCode));
                throw new Exception();
            }
            }
        }

        public static void StartProcess(string filename, string arguments)
        {
            int exitCode;

            StartProcess(filename, arguments, out exitCode);
        }

        public static void DeleteEvleviaWmiNamespace()
        {
            DeleteWmiNamespace("SynoLor");
        }

        public static int DeleteWmiNamespace(string wmiNamespace)
        {
            Console.WriteLine(">>> Deleting WMI namespace");
            // Doubled quotes give a literal quote, so "SynoLor" produces /namespace:\\root PATH
            // __namespace where (name="SynoLor") DELETE.
            var arguments = String.Format(@"/namespace:\\root PATH __namespace where (name=""{0}"") DELETE", wmiNamespace);
            int exitCode;
            EVLEVIA_InstallerHelper.StartProcess(WmicFilePath, arguments, out exitCode);

            // The returned code is always 0, since StartProcess throws on any other value.
            return exitCode;
        }

        public static void DeleteWmiClassInstances(string className)
        {
            Console.WriteLine(">>> Deleting {0} instances", className);
            // Instances are looked up in the root\Synolor namespace. For example, Wmi_extension
            // gives /namespace:\\root\Synolor PATH Wmi_extension DELETE.
            var arguments = String.Format(@"/namespace:\\root\Synolor PATH {0} DELETE", className);
            EVLEVIA_InstallerHelper.StartProcess(WmicFilePath, arguments);
        }
    }
}
