/*
 * Static helpers that check and start a Windows service, detect whether the UI process runs under
 * the current account, and stop or relaunch that UI. The status checks swallow every error and
 * report false, while StartEvleviaService turns any failure into ServiceIsNotRunningException. Process
 * ownership is checked through WMI by comparing each process's owner SID with the identity stored
 * once in a static field.
 */
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using System;
using System.Diagnostics;
using System.IO;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel
{
    class IsvUtils
    {
        /// <summary>
        /// Read once when the type initializes, so every later ownership check compares against the
        /// identity current at that moment.
        /// </summary>
        private static WindowsIdentity _user = WindowsIdentity.GetCurrent();

        private const string ServiceName = "synolor";
        private const string EvleviaInstanceName = "IntelSmallBusinessAdvantage";
        /// <summary>
        /// StartEvleviaService turns this into TimeSpan.FromMinutes, so the wait lasts at most one
        /// minute.
        /// </summary>
        private const int ServiceStartedTimeOut = 1; //minutes


        public static bool IsEvleviaRunning
        {
            get
            {
                try
                {
                    // Any failure of the WMI query or owner lookup counts as not running.
                    return IsProcessRunningUnderCurrentUser("IntelSmallBusinessAdvantage.exe");
                }
                catch
                {
                    return false;
                }
            }
        }

        public static void StartServiceIfNotRunning()
        {
            if (!IsEvleviaServiceRunning)
                StartEvleviaService(ServiceStartedTimeOut);
        }

        private static bool IsEvleviaServiceRunning
        {
            get
            {
                var isRunning = false;
                try
                {
                    using (var sc = new ServiceController(ServiceName))
                    {
                        // Only Running gives true; StartPending or any error gives false, so
                        // StartServiceIfNotRunning still calls StartEvleviaService, which then just waits.
                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            isRunning = true;
                        }
                    }
                }
                catch
                {
                    //got a problem with getting service state.
                }

                return isRunning;
            }
        }

        public static void RestartEvleviaUi()
        {
            try
            {
                ShutdownEvleviaUi();
                StartApplication();
            }
            catch
            {
                // ignored
            }
        }

        public static void StartApplication()
        {
            try
            {
                var programFilesDir = $@"{Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)}\Intel\Intel(R) Small Business Advantage\UI";
                if (!Directory.Exists(programFilesDir))
                    programFilesDir = programFilesDir.Contains("Program Files (x86)")
                        ? programFilesDir.Replace("Program Files (x86)", "Program Files")
                        : programFilesDir.Replace("Program Files", "Program Files (x86)");
                var evlevia = Path.Combine(programFilesDir, "IntelSmallBusinessAdvantage.exe");
                var evleviaLaunchInfo = new ProcessStartInfo(evlevia, "-minimized")
                {
                    WorkingDirectory = programFilesDir
                };
                // Missing files and launch errors are swallowed, so callers get no signal of
                // failure.
                Process.Start(evleviaLaunchInfo);
            }
            catch
            {
                // ignored
            }
        }

        public static string GetCurrentLoggedInUser()
        {
            try
            {
                using (var query = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem"))
                using (var queryCollection = query.Get())
                {
                    // First() throws on an empty result, which the catch turns into an empty string; a
                    // null UserName also yields an empty string.
                    string username = queryCollection.Cast<ManagementBaseObject>().First()["UserName"] as string;
                    return username ?? String.Empty;
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        internal static void ShutdownEvleviaUi()
        {
            // Names match without ".exe", unlike the WMI query, and only matching processes in the
            // current session are killed; a Kill exception ends the loop and, inside RestartEvleviaUi,
            // also skips the relaunch.
            var processes = Process.GetProcessesByName(EvleviaInstanceName);
            var currentSessionId = Process.GetCurrentProcess().SessionId;
            foreach (var process in processes)
            {
                if (process.SessionId != currentSessionId)
                    continue;
                process.Kill();
            }
        }

        public static bool IsProcessRunningUnderCurrentUser(string processName)
        {
            // Backslashes and single quotes are escaped to fit the quoted WQL literal, so O'x.exe
            // becomes O\'x.exe.
            var escapedName = (processName ?? String.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            var query = new ObjectQuery(
                $"Select * from Win32_Process Where Name = '{escapedName}'");
            using (var processesWmiSearcher = new ManagementObjectSearcher(query))
            using (var processes = processesWmiSearcher.Get())
            {
                // Counting walks the results once before the loop below; it only exits early when
                // nothing matches.
                if (processes.Count == 0)
                    return false;

                foreach (ManagementObject mObj in processes)
                {
                    using (mObj)
                    {
                        // GetOwnerSid fills the argument array, and its first element holds the owner SID
                        // string; a null SID never matches.
                        var s = new string[1];
                        mObj.InvokeMethod("GetOwnerSid", s);
                        var processSid = s[0];
                        if (_user.User != null && processSid == _user.User.Value)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal static bool StartEvleviaService(int timeoutInMinutes)
        {
            try
            {
                using (var sc = new ServiceController(ServiceName))
                {
                    // Start is called only from a stopped state, so StartPending goes straight to the
                    // wait.
                    if (sc.Status != ServiceControllerStatus.Running &&
                        sc.Status != ServiceControllerStatus.StartPending)
                    {
                        try
                        {
                            sc.Start();
                        }
                        catch
                        {
                            throw new ServiceIsNotRunningException(IsvResources.Service_not_running_exception);
                        }
                    }

                    // WaitForStatus throws on timeout, and the outer catch rethrows it as
                    // ServiceIsNotRunningException, so the method returns true or throws, never false.
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(timeoutInMinutes));
                    return true;
                }
            }
            catch
            {
                throw new ServiceIsNotRunningException(IsvResources.Service_not_running_exception);
            }
        }
    }
}
