/*
 * Parses command-line flags, unpacks installers embedded as resources into a temp folder, and runs
 * each one through cmd.exe while waiting for its exit code. Main first rejects bad flags and a
 * second running instance, and only then runs any install. Install3_1_And4 runs the 3.1 installer
 * and then the companion installer, and removes 3.1 again when the companion fails after 3.1
 * succeeded. Flags are kept in static fields that Install4 and Log read, so Main must set them
 * before any installer runs. Finally, an optional reseller id from the app config is written to
 * the registry, and the temp folder is deleted unless a log was kept there.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using OEM_Installer.Properties;

namespace OEM_Installer
{
    internal static class Program
    {
        /// <summary>
        /// Shared work folder that holds the extracted installers and setup.log. Main deletes it at
        /// exit only when logging is off, so a log written here survives the run.
        /// </summary>
        private static readonly string ExtractDir = Path.Combine(Path.GetTempPath(), "EVLEVIATemp");
        /// <summary>
        /// Opened only when -log is given. Log and the finally block in Main both check _logFlag
        /// before touching it.
        /// </summary>
        private static StreamWriter _writer;

        private static bool _logFlag;
        private static bool _silentFlag;
        private static bool _noIum;

        /// <summary>
        /// Main's own result codes. Child installer exit codes are passed through unchanged, so any
        /// nonzero value, not just Error, means failure.
        /// </summary>
        private const int Success = 0;
        private const int Error = -1;
        private static string _productVersion;

        private const string RegistryRoot = @"SOFTWARE\Intel\EVLEVIA Next";
        private const string ResellerRegKey = "ResellerId";

        /// <summary>
        /// Writes a line only when logging is on. Write failures are swallowed, so logging can
        /// never abort an install.
        /// </summary>
        private static void Log(string message)
        {
            try
            {
                if (_logFlag)
                {
                    _writer.WriteLine(message);
                }
            }
            catch (Exception)
            {
                //Ignore
            }
        }

        /// <summary>
        /// Returns Success, Error, or the exit code of the last installer step. Help wins over
        /// every other flag: with '-help -bogus' it prints help and returns 0, because HelpFlag is
        /// tested before UnknownFlag.
        /// </summary>
        private static int Main(string[] args)
        {
            int ret = Error;
            bool otherInstanceRunning = false;
            try
            {
                _productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;

                // The folder is created before the flags are checked, so even a help or bad-flag
                // run creates it. The finally block removes it again when logging is off.
                if (!Directory.Exists(ExtractDir))
                {
                    Directory.CreateDirectory(ExtractDir);
                }

                if (HelpFlag(args))
                {
                    PrintHelp();
                    return Success;
                }
                else if (UnknownFlag(args))
                {
                    Console.WriteLine("Unknown Flag.\n");
                    PrintHelp();
                    return Error;
                }
                else if (ApplicationAlreadyRunning())
                {
                    Console.WriteLine("Another instance of this application is already running.");
                    otherInstanceRunning = true;
                    return Error;
                }

                Console.WriteLine("Installing Intel(R) Small Business Advantage v.{0}...", _productVersion);
                // The flag fields are set only after the early-return checks, so the help and
                // error paths never open a log.
                _logFlag = LogFlag(args);
                if (_logFlag)
                {
                    _writer = new StreamWriter(Path.Combine(ExtractDir, "setup.log"));
                }

                _silentFlag = RunSilent(args);
                _noIum = NoIum(args);

                // -no3.1 runs only the companion installer. -noium is accepted only in that mode,
                // so '-noium' on its own is rejected below with Error.
                if (DontRun3_1(args))
                {
                    ret = Install4();
                }
                else
                {
                    if (_noIum)
                    {
                        Console.WriteLine("Invalid flag combination.\n");
                        PrintHelp();
                        return Error;
                    }

                    ret = Install3_1_And4();
                } 

                // Runs whatever the install result was, but it is skipped when an earlier step
                // threw, because the catch jumps past it.
                HandleCustomization();
            }
            catch (Exception e)
            {
                // An exception thrown before any installer returns leaves ret at Error. The
                // message reaches the log only if logging was already enabled.
                Log(e.Message);
            }
            finally
            {
                // With logging on, the folder is kept so setup.log stays readable. Otherwise, unless
                // another instance is using it, the whole folder is removed, including any leftover
                // extracted files.
                if (_logFlag)
                {
                    if (_writer != null)
                    {
                        _writer.Close();
                    }
                }
                else if (!otherInstanceRunning && Directory.Exists(ExtractDir))
                {
                    Directory.Delete(ExtractDir, true);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads ResellerId from the app config's appSettings. When the key is present, its first
        /// value is printed and written as a string under the registry root in the 32-bit view of
        /// HKLM. Any exception from the config or the registry is reported as a missing
        /// customization file.
        /// </summary>
        private static void HandleCustomization()
        {
            try
            {
                var resellerValue = ConfigurationManager.AppSettings.GetValues(ResellerRegKey);
                if (resellerValue != null)
                {
                    Console.WriteLine(string.Format("Reseller Id set to: {0}\n", resellerValue[0]));
                    SetRegistryValue(RegistryHive.LocalMachine, RegistryView.Registry32, RegistryRoot, ResellerRegKey, resellerValue[0]);
                }
            }
            catch (Exception)
            {
                Console.WriteLine("No Customization file found.\n");
            }
        }

        /// <summary>
        /// Counts other processes that have the same process name and the same executable path,
        /// leaving out this process. A copy of the program started from a different path is not
        /// counted.
        /// </summary>
        private static bool ApplicationAlreadyRunning()
        {
            var currentRunningProcess = Process.GetCurrentProcess();
            return Process.GetProcessesByName(currentRunningProcess.ProcessName).Any(proc =>
                (proc.MainModule.FileName == currentRunningProcess.MainModule.FileName) &&
                    (proc.Id != currentRunningProcess.Id));
        }

        /// <summary>
        /// Opens the base hive in the given view, then opens the subkey for writing. If the subkey
        /// does not exist, nothing is written and no key is created.
        /// </summary>
        private static void SetRegistryValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object newValue)
        {
            using (RegistryKey baseRegistryKey = RegistryKey.OpenBaseKey(hKey, view))
            using (RegistryKey rk = baseRegistryKey.OpenSubKey(keyName, true))
            {
                if (rk == null) return;
                rk.SetValue(valueName, newValue);
            }
        }

        /// <summary>
        /// Ends with Console.ReadKey, so a help or bad-flag run waits for a key press even when
        /// -silent was passed.
        /// </summary>
        private static void PrintHelp()
        {
            Console.WriteLine("Installs the Intel(R) Small Business Advantage (Intel(R) EVLEVIA) application.");
            Console.WriteLine(
                "By default the {0} version of Intel(R) EVLEVIA will be installed along", _productVersion);
            Console.WriteLine("with Intel(R) Update Manager and the Intel(R) EVLEVIA 3.1 if supported by platform.\n");
            Console.WriteLine("EldaRia.exe [-log] [-silent] [-no3.1] [-noium]");
            Console.WriteLine("-log      ---   Writes a log file to \"%temp%/EVLEVIATemp/setup.log\"");
            Console.WriteLine("-silent   ---   Installs software without user interaction.");
            Console.WriteLine("-no3.1    ---   Installs Intel(R) EVLEVIA {0} without Intel(R) EVLEVIA 3.1", _productVersion);
            Console.WriteLine("-noium    ---   Installs Intel(R) EVLEVIA {0} without Intel(R) Update Manager.", _productVersion);
            Console.WriteLine("                Cannot be used with -3.1 flag.");
            Console.WriteLine("Press the any key to continue...");

            Console.ReadKey();
        }

        /// <summary>
        /// Every flag check compares whole arguments case-insensitively, so '-LOG' matches but
        /// '/log' or 'log' does not.
        /// </summary>
        private static bool HelpFlag(IEnumerable<string> args)
        {
            return args.Any(arg => arg.Equals("-help", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Any argument that is not one of the five known flags, an empty string included, counts
        /// as unknown.
        /// </summary>
        private static bool UnknownFlag(IEnumerable<string> args)
        {
            return args.Any(arg => !arg.Equals("-help", StringComparison.CurrentCultureIgnoreCase) &&
                                   !arg.Equals("-log", StringComparison.CurrentCultureIgnoreCase) &&
                                   !arg.Equals("-silent", StringComparison.CurrentCultureIgnoreCase) &&
                                   !arg.Equals("-noium", StringComparison.CurrentCultureIgnoreCase) &&
                                   !arg.Equals("-no3.1", StringComparison.CurrentCultureIgnoreCase));
        }

        private static bool NoIum(IEnumerable<string> args)
        {
            return args.Any(arg => arg.Equals("-noium", StringComparison.CurrentCultureIgnoreCase));
        }

        private static bool RunSilent(IEnumerable<string> args)
        {
            return args.Any(arg => arg.Equals("-silent", StringComparison.CurrentCultureIgnoreCase));
        }

        private static bool LogFlag(IEnumerable<string> args)
        {
            return args.Any(arg => arg.Equals("-log", StringComparison.CurrentCultureIgnoreCase));
        }

        private static bool DontRun3_1(IEnumerable<string> args)
        {
            return args.Any(arg => arg.Equals("-no3.1", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the companion installer's exit code, also when a rollback happens. A 3.1
        /// failure on its own is only reported: if 3.1 returns 5 and the
        /// companion returns 0, the result is 0.
        /// </summary>
        private static int Install3_1_And4()
        {
            int evlevia3_1Result = Install3_1();
            if (evlevia3_1Result != Success)
            {
                Console.WriteLine("Intel(R) EVLEVIA 3.1 failed to install, error code: " + evlevia3_1Result);
            }

            int evlevia4Result = Install4();
            if (evlevia4Result != Success)
            {
                Console.WriteLine("Intel(R) EVLEVIA {0} failed to install, error code{1}", _productVersion, evlevia4Result);

                if (evlevia3_1Result == Success)
                {
                    /*
                     * Major issue EVLEVIA 3.1 installed succesfully but we encountered
                     * an error while trying to install EVLEVIA {0}. We need to uninstall
                     * 3.1 since anyone would expect both applications to be installed if
                     * they are trying to install through this package.
                     */

                    Console.WriteLine("Uninstalling Intel(R) EVLEVIA 3.1 then exiting.", _productVersion);
                    // The companion's failure code stays this method's result, and Main returns it.
                    UninstallEVLEVIA3_1();
                }
            }

            return evlevia4Result;
        }

        /// <summary>
        /// Writes the bytes into ExtractDir, then runs cmd.exe there with the given arguments,
        /// which name the file relative to that working directory, and waits for it to exit. cmd /C
        /// passes on the child's exit code. Any failure to write or start the installer yields
        /// Error, and the extracted file is deleted in every case.
        /// </summary>
        private static int ExecuteInstaller(string filename, byte[] fileData, string startArguments)
        {
            string file = Path.Combine(ExtractDir, filename);
            try
            {
                var processStartInfo = new ProcessStartInfo
                 {
                     WindowStyle = ProcessWindowStyle.Hidden,
                     FileName = "cmd.exe",
                     WorkingDirectory = ExtractDir
                 };

                // The file must exist before the process starts, because cmd resolves the bare
                // file name in ExtractDir.
                File.WriteAllBytes(file, fileData);
                processStartInfo.Arguments = startArguments;

                Process process = Process.Start(processStartInfo);

                if (process == null) throw new Exception("Error creating " + filename + " install process");
                process.WaitForExit();

                return process.ExitCode;
            }
            catch (Exception)
            {
                return Error;
            }
            finally
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Always passes -s to the 3.1 installer. The user's -silent, -log and -noium flags are not
        /// forwarded to it.
        /// </summary>
        private static int Install3_1()
        {
            var evlevia3_1 = Resources.Evlevia3_1;
            var arguments = new StringBuilder();
            arguments.Append("/C ");
            arguments.Append("Evlevia3_1.exe");
            arguments.Append(" -s");
            Log("Installing Intel(R) EVLEVIA 3.1");

            var ret = ExecuteInstaller("Evlevia3_1.exe", evlevia3_1, arguments.ToString());
            Log("Intel(R) EVLEVIA 3.1 Installation Returned Code: " + ret);
            return ret;
        }

        /// <summary>
        /// Forwards the user's -silent, -noium and -log flags to the companion installer in that
        /// fixed order, whatever order they were typed in. For example, '-log -silent' becomes '/C
        /// SynoLorCompanionInstaller.exe -silent -log'.
        /// </summary>
        private static int Install4()
        {
            var evlevia4 = Resources.Companion;
            var arguments = new StringBuilder();
            arguments.Append("/C ");
            arguments.Append("SynoLorCompanionInstaller.exe");

            if (_silentFlag)
            {
                arguments.Append(" -silent");
            }

            if (_noIum)
            {
                arguments.Append(" -noium");
            }

            if (_logFlag)
            {
                arguments.Append(" -log");
            }
            
            Log(string.Format("Installing Intel(R) EVLEVIA {0}", _productVersion));

            var ret = ExecuteInstaller("SynoLorCompanionInstaller.exe", evlevia4, arguments.ToString());
            Log(string.Format("Intel(R) EVLEVIA {0} Installation Returned Code: {1}", _productVersion, ret));
            return ret;
        }

        /// <summary>
        /// Runs the 3.1 uninstaller directly rather than through cmd, with '-uninstall -s', and
        /// waits for it to exit. Returns Error when the uninstaller file is missing or no process
        /// was started.
        /// </summary>
        private static int UninstallEVLEVIA3_1()
        {
            int ret = Error;
            var uninstallPath = Get3_1InstallPath();
            if (uninstallPath == null)
            {
                Log("Uninstall Intel(R) EVLEVIA 3.1 missing install path. Returned Code: " + ret);
                return ret;
            }

            var info = new ProcessStartInfo
                       {
                           FileName = uninstallPath,
                           Arguments = "-uninstall -s"
                       };
            Log("Uninstalling Intel(R) EVLEVIA 3.1");
            var processStart = Process.Start(info);
            if (processStart != null)
            {
                processStart.WaitForExit();
                ret = processStart.ExitCode;
            }

            Log("Uninstall Intel(R) EVLEVIA 3.1 Returned Code: " + ret);
            return ret;
        }

        /// <summary>
        /// Builds the uninstaller path under the Program Files folder that the system reports for
        /// this process, and returns null when Setup.exe is not there.
        /// </summary>
        private static string Get3_1InstallPath()
        {
            var evleviaUninstall = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Intel",
                    "Intel(R) Small Business Advantage", "uninstall", "Setup.exe");

            if (!File.Exists(evleviaUninstall))
            {
                return null;
            }

            return evleviaUninstall;
        }
    }
}
