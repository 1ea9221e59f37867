/*
 * Unpacks embedded MSI packages one at a time into a temporary folder and runs each through
 * cmd.exe and msiexec, passing msiexec's exit code back as the process result. Main checks the
 * flags first: help and unknown flags exit before the single-instance check. It then opens the
 * optional log and picks one of two install paths, both of which go through ExecuteInstaller,
 * which writes, runs and deletes each package. Static state links the steps: _silentFlag shapes
 * the msiexec command line, _logFlag gates Log, and _installedIum limits rollback to what this run
 * added. The running executable is then copied into the program folder, and the temporary folder
 * is removed unless a log was written there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Companion_Installer.Properties;
using Microsoft.Win32;

namespace Companion_Installer
{
    static class Program
    {
        /// <summary>
        /// Holds every extracted package and the log file; the finally block in Main deletes it
        /// recursively only when no log was kept.
        /// </summary>
        private static readonly String ExtractDir = Path.Combine(Path.GetTempPath(), "EVLEVIACompanionTemp");
        /// <summary>
        /// Set only by InstallIum after a successful msiexec run, so UninstallIum never removes an
        /// update package that was present before this run.
        /// </summary>
        private static bool _installedIum = false;
        private static StreamWriter _writer;
        private static bool _logFlag = false;
        private static bool _silentFlag = false;

        /// <summary>
        /// When the update package returns this code, DefaultInstall logs it as already installed
        /// and goes on to the main package instead of stopping.
        /// </summary>
        private const int MsiFatalError = 1603;

        /// <summary>
        /// Success matches msiexec's success exit code, so installer results and these values share
        /// one return path; Error marks failures around launching msiexec.
        /// </summary>
        private const int Success = 0;
        private const int Error = -1;

        private static String _productVersion;

        /// <summary>
        /// Any write failure is swallowed so logging can never abort the install; before the writer
        /// exists, _logFlag is still false and nothing is written.
        /// </summary>
        private static void Log(String message)
        {
            try
            {
                if (_logFlag)
                    _writer.WriteLine(message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If an exception escapes before the install result is assigned, the exit code stays
        /// Error; an exception in the copy step after that keeps the install result and is only
        /// logged.
        /// </summary>
        static int Main(string[] args)
        {
            int retVal = Error;
            bool otherInstanceRunning = false;
            try
            {
                _productVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductVersion;
                // Created before the flag checks; on the help or unknown-flag returns the finally
                // block still deletes it, because logging is not on yet.
                if (!Directory.Exists(ExtractDir))
                    Directory.CreateDirectory(ExtractDir);

                if (HelpFlag(args))
                {
                    PrintHelp();
                    return Success;
                }

                // Any argument other than the four known flags, compared case-insensitively, fails
                // the run; an empty argument list passes.
                if (UnknownFlag(args))
                {
                    Console.WriteLine("Unknown Flag!" + "\n");
                    PrintHelp();
                    return Error;
                }

                if (ApplicationAlreadyRunning())
                {
                    otherInstanceRunning = true;
                    Console.WriteLine("Another instance of this application is already running.");
                    return Error;
                }

                _logFlag = LogFlag(args);
                if (_logFlag)
                {
                    _writer = new StreamWriter(Path.Combine(ExtractDir, "setup.log"));
                }

                _silentFlag = RunSilent(args);

                // With -noium only the main package runs, and nothing is installed or rolled back
                // for the update package.
                retVal = NoIum(args) ? Install4NoIum() : DefaultInstall();
                CopyCompanionInstallerToInstallDirectory();
            }
            catch (Exception e)
            {
                Log(e.Message);
            }
            finally
            {
                // With logging on, the folder is kept so setup.log stays readable;
                // ExecuteInstaller has already deleted the extracted packages either way.
                if (_logFlag)
                {
                    if (_writer != null)
                    {
                        _writer.Close();
                    }
                }
                else if (!otherInstanceRunning && Directory.Exists(ExtractDir))
                    Directory.Delete(ExtractDir, true);
            }

            return retVal;
        }

        private static bool ApplicationAlreadyRunning()
        {
            Process currentRunningProcess = Process.GetCurrentProcess();
            // Matches by process name and then by full executable path, excluding this process's
            // own Id, so a same-named program from another folder does not count.
            return Process.GetProcessesByName(currentRunningProcess.ProcessName).Any(proc => proc.MainModule.FileName == currentRunningProcess.MainModule.FileName && proc.Id != currentRunningProcess.Id);
        }

        private static void CopyCompanionInstallerToInstallDirectory()
        {
            string currentFile = Process.GetCurrentProcess().MainModule.FileName;
            string copyToDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Intel", "Intel(R) Small Business Advantage Next", "RenraRel.exe");
            // Overwrites any existing copy at the target path.
            File.Copy(currentFile, copyToDirectory, true);
        }

        private static void PrintHelp()
        {
            Console.WriteLine("Installs the Intel(R) Small Business Advantage (Intel(R) EVLEVIA) application.");
            Console.WriteLine("By default the {0} version of Intel(R) EVLEVIA will be installed along", _productVersion);
            Console.WriteLine("with Intel(R) Update Manager" + "\n");
            Console.WriteLine("RenraRel.exe [-log] [-silent] [-noium]");
            Console.WriteLine("-log      ---   Writes a log file to \"%temp%/EVLEVIACompanionTemp/setup.log\"");
            Console.WriteLine("-silent   ---   Installs software without user interaction.");
            Console.WriteLine("-noium    ---   Installs Intel(R) EVLEVIA {0} without Intel(R) Update Manager.", _productVersion);
            Console.WriteLine("Press the any key to continue...");
            // Blocks for a key even if -silent was also passed, since help is handled before that
            // flag is read.
            Console.ReadKey();
        }

        private static bool UnknownFlag(IEnumerable<string> args)
        {
            return (args.Any(
                arg =>
                    !arg.Equals("-help", StringComparison.CurrentCultureIgnoreCase) &&
                    !arg.Equals("-log", StringComparison.CurrentCultureIgnoreCase) &&
                    !arg.Equals("-silent", StringComparison.CurrentCultureIgnoreCase) &&
                    !arg.Equals("-noium", StringComparison.CurrentCultureIgnoreCase)));
        }

        private static bool HelpFlag(IEnumerable<string> args)
        {
            return (args.Any(arg => arg.Equals("-help", StringComparison.CurrentCultureIgnoreCase)));
        }

        private static bool LogFlag(IEnumerable<string> args)
        {
            return (args.Any(arg => arg.Equals("-log", StringComparison.CurrentCultureIgnoreCase)));
        }

        private static bool RunSilent(IEnumerable<string> args)
        {
            return (args.Any(
                arg => arg.Equals("-silent", StringComparison.CurrentCultureIgnoreCase)));
        }

        private static bool NoIum(IEnumerable<string> args)
        {
            return (args.Any(
                arg => arg.Equals("-noium", StringComparison.CurrentCultureIgnoreCase)));
        }
        
        private static int Install4NoIum()
        {
            int retVal = Install4();

            if (retVal != Success)
            {
                Console.WriteLine("Intel(R) EVLEVIA {0} failed to install.", _productVersion);
            }
            return retVal;
        }
        
        /// <summary>
        /// Runs the update package before the main one. If the main package fails, the update
        /// package is rolled back and the main package's failure code is returned.
        /// </summary>
        private static int DefaultInstall()
        {
            // Intel Update Manager
            int retVal = InstallIum();
            if (retVal == MsiFatalError)
            {
                Log("Intel Update Manager already installed.");
            }
            else if (retVal != Success)
            {
                Console.WriteLine("IUM failed to install;");
                return retVal;
            }

            // Intel(R) Small Business Advantage
            retVal = Install4();
            if (retVal != Success)
            {
                Console.WriteLine("Intel(R) EVLEVIA {0} failed to install!", _productVersion);
                UninstallIum();
            }
            return retVal;
        }

        /// <summary>
        /// Writes the package bytes under ExtractDir and runs cmd with, for a silent install, "/C
        /// msiexec.exe /I Evlevia4.msi /quiet" (/x for removal). It waits for the process and returns
        /// cmd's exit code. Any exception, including a failed write or start, yields Error, and the
        /// package file is deleted in every case.
        /// </summary>
        private static int ExecuteInstaller(String filename, byte[] fileData, bool install)
        {
            String filepath = Path.Combine(ExtractDir, filename);
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = "cmd.exe",
                    WorkingDirectory = ExtractDir
                };

                File.WriteAllBytes(filepath, fileData);

                StringBuilder args = new StringBuilder();
                args.Append("/C msiexec.exe ");
                args.Append(install ? "/I " : "/x ");
                // The bare file name resolves only because WorkingDirectory is ExtractDir.
                args.Append(filename);
                if (_silentFlag) args.Append(" /quiet");
                startInfo.Arguments = args.ToString();

                Process process = Process.Start(startInfo);
                if (process == null)
                {
                    throw new Exception("Error creating " + filename + " install process");
                }

                process.WaitForExit();
                return process.ExitCode;
            }
            catch (Exception)
            {
                return Error;
            }
            finally
            {
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
            }
        }

        private static int Install4()
        {
            byte[] evleviaMsi = Resources.Evlevia4;

            Log(string.Format("Installing Intel(R) EVLEVIA {0}", _productVersion));
            int exitCode = ExecuteInstaller("Evlevia4.msi", evleviaMsi, true);
            Log(string.Format("Intel(R) EVLEVIA {0} Installation Returned Code: {1}", _productVersion, exitCode));

            return exitCode;
        }
        
        private static int InstallIum()
        {
            // An existing installation returns Success without setting _installedIum, so a later
            // rollback leaves it in place.
            if (IsIumInstalled())
            {
                Log("Intel Update Manager already installed");
                return Success;
            }

            byte[] ium = Resources.IUM;

            Log("Installing Intel Update Manager");
            int exitCode = ExecuteInstaller("IUM.msi", ium, true);
            Log("Intel Update Manager Installation Returned Code: " + exitCode);

            if (exitCode == Success)
            {
                _installedIum = true;
            }

            return exitCode;
        }

        private static int UninstallIum()
        {
            byte[] ium = Resources.IUM;
            if (!_installedIum)
            {
                return Success;
            }

            Log("Uninstalling Intel Update Manager");
            int exitCode = ExecuteInstaller("IUM.msi", ium, false);
            Log("Uninstalling Intel Update Manager Returned Code: " + exitCode);
            return exitCode;
        }

        /// <summary>
        /// Always reads the 32-bit registry view. The package counts as installed only when the key
        /// exists and IUM_Version is a non-empty string; any exception, including a non-string
        /// value failing the cast, reads as not installed.
        /// </summary>
        private static bool IsIumInstalled()
        {
            bool isInstalled = false;
            try
            {
                using (RegistryKey hk = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey intelUpdateMgrKey = hk.OpenSubKey("SOFTWARE\\Intel\\UpdateManager"))
                    {
                        if (intelUpdateMgrKey != null && !String.IsNullOrEmpty(((string)intelUpdateMgrKey.GetValue("IUM_Version", String.Empty))))
                        {
                            isInstalled = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                isInstalled = false;
            }
            return isInstalled;
        }
    }
}
