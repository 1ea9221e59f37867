/*
 * Backup behavior for File History. It reads the current user's File History configuration XML for
 * the enabled state and frequency, and asks WMI for the last run time by user SID. The result is
 * exposed as a BackupSettings snapshot, and Tasks and FileHistoryFrequencyString only format that
 * snapshot, so LoadSettings must run first. The launch methods open the File History page of
 * Control Panel or the restore tool. GetVolumeLetter maps a volume name back to a drive letter by
 * probing every letter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Xml;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.BackupRecover.UI.ViewModel;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;
using EvleviaLogger = Intel.EVLEVIA.Utils.EvleviaLogger;
using WmiBackupRecover = Intel.EVLEVIA.BackupRecover.Common.WMI.BackupRecover;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    internal class FileHistoryBehavior : IBackupBehavior
    {
        /// <summary>
        /// Per-user configuration file that LoadSettings parses; if it is missing, only the last
        /// run time gets filled in.
        /// </summary>
        private readonly string _configPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\Windows\FileHistory\Configuration\Config1.xml";

        public string WatcherString
        {
            get
            {
                // Alerts tagged with this GUID make BackupRecover reload the settings.
                var guid = GlobalApplicationInfo.BackupRecoverGuid;
                return guid.ToString();
            }
        }
        
        public BackupSettings Settings { get; set; }

        public BackupSettings LoadSettings()
        {
            try
            {
                // A new snapshot on every call, so values from an earlier load never carry over;
                // fields the XML lacks keep their defaults.
                Settings = new BackupSettings();

                if (File.Exists(_configPath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched during Load.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(_configPath);

                    // The path is relative to the document node, so this matches only a root
                    // element with this name.
                    XmlNode dpConfigNode = xmlDoc.SelectSingleNode("DataProtectionUserConfig");

                    if (dpConfigNode != null)
                    {
                        XmlNode statusNode = dpConfigNode.SelectSingleNode("DPStatus");
                        string status;
                        if (statusNode != null)
                        {
                            status = statusNode.InnerText.Trim();
                            // Case-sensitive match after trimming: only the exact text ENABLED
                            // turns File History on, and IsConfigured simply mirrors that.
                            Settings.FileHistoryEnabled = "ENABLED".Equals(status);
                            Settings.IsConfigured = Settings.FileHistoryEnabled;
                        }

                        XmlNode dpFrequencyNode = dpConfigNode.SelectSingleNode("DPFrequency");
                        if (dpFrequencyNode != null)
                        {
                            // The value is in seconds, which FileHistoryFrequencyString relies on.
                            // Non-numeric text throws into the catch below, and LoadSettings then
                            // returns whatever was filled in so far.
                            Settings.FileHistoryFrequency = int.Parse(dpFrequencyNode.InnerText.Trim());
                        }
                    }
                }

                // Read even when the XML file is missing, for the current user's SID.
                Settings.LastTimeTaskRun = WmiBackupRecover.GetLastTimeFileHistoryRun(Sid.ToString());

                // Restore is offered exactly when File History is enabled.
                Settings.RestoreOptionAvailable = Settings.FileHistoryEnabled;
            }

            catch (Exception ex)
            {
                // Any failure is logged and swallowed; the partly filled Settings is still
                // returned below.
                EvleviaLogger.Instance.Error(ex);
            }

            return Settings;
        }

        public string FileHistoryFormattedTarget
        {
            get
            {
                // For example, target name Backup and letter E give Backup (E:\).
                return Settings.FileHistoryTargetName + " (" + Settings.FileHistoryTargetLetter + @":\)";
            }
        }

        public List<BackupAndRestoreTaskViewModel> Tasks
        {
            get
            {
                // Three rows: on/off state, frequency text and last backup. The first row's
                // Details and colour come from its FileHistoryEnabled setter.
                var tasks = new List<BackupAndRestoreTaskViewModel>
                {
                    new BackupAndRestoreTaskViewModel
                    {
                        Name = Intel.EVLEVIA.Common.UI.Properties.Resources.SoftwareMonitor_FileHistory,
                        TaskId = "FileHistory",
                        FileHistoryEnabled = Settings.FileHistoryEnabled
                    },
                    new BackupAndRestoreTaskViewModel
                    {
                        Name = Intel.EVLEVIA.Common.UI.Properties.Resources.Frequency,
                        TaskId = "Frequency",
                        Details = FileHistoryFrequencyString
                    },
                    new BackupAndRestoreTaskViewModel
                    {
                        Name = Intel.EVLEVIA.Common.UI.Properties.Resources.BackupRecover_Tasks_Last_Backup,
                        TaskId = "LastBackup",
                        Details = Settings.IsConfigured ? Settings.LastTimeTaskRun.ToTaskTime() : Intel.EVLEVIA.Common.UI.Properties.Resources.BackupRecover_SummaryViewModel_NotYetSetUp,
                        TaskStatus = Settings.BackupStatus
                    }
                };
                return tasks;
            }
        }

        public void LaunchBackup(SecureString password)
        {             
            // Opens the File History page of Control Panel through the shell and returns at once,
            // without waiting.
            ProcessStartInfo processStartInfo = new ProcessStartInfo("Control.exe", "/name Microsoft.FileHistory") { UseShellExecute = true };
            using (Process.Start(processStartInfo)) { }
        }

        public void BrowseRestoredFiles()
        {
            IntPtr oldValue = IntPtr.Zero;
            // Redirection is turned off so that a 32-bit process finds the native FileHistory.exe
            // in System32; the finally block restores it.
            WindowsRedirectionHelper.Wow64DisableWow64FsRedirection(ref oldValue);

            System.Diagnostics.Process process = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    UseShellExecute = true,
                    FileName = Environment.SystemDirectory + @"\FileHistory.exe",
                    CreateNoWindow = true
                }
            };
            
            try
            {
                process.Start();
                // Blocks the caller until the restore tool is closed.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
            finally
            {
                WindowsRedirectionHelper.Wow64RevertWow64FsRedirection(oldValue);
                process.Dispose();
            }

            return;
        }

        private static class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool GetVolumeNameForVolumeMountPoint(string lpszVolumeMountPoint, [Out] StringBuilder lpszVolumeName, uint cchBufferLength);

        }

        public string GetVolumeLetter(string volumeGuid)
        {
            if (volumeGuid == null)
            {
                return null;
            }

            // Probes every root from a:\ to z:\ and returns the first whose volume name equals
            // volumeGuid exactly, so the argument must match the API's output form, including
            // case. The result is a lowercase letter, or null when nothing matches.
            for (char letter = 'a'; letter <= 'z'; letter++)
            {
                var builder = new StringBuilder(100);

                if (NativeMethods.GetVolumeNameForVolumeMountPoint(string.Format(@"{0}:\", letter), builder, 100)
                    && builder.ToString() == volumeGuid)
                {
                    return letter.ToString();
                }
            }

            return null;
        }

        public string FileHistoryTargetLetter { get; set; }
        public bool FileHistoryConfigured { get; set; }

        /// <summary>
        /// Cached for the process lifetime after the first successful lookup; if no identity is
        /// found, it stays null and the next read tries again.
        /// </summary>
        static SecurityIdentifier _sid;

        private static SecurityIdentifier Sid
        {
            get
            {
                if (_sid == null)
                {
                    var identity = WindowsIdentity.GetCurrent();
                    if (identity != null)
                    {
                        _sid = identity.User;
                    }
                }

                return _sid;
            }
        }

        public string FileHistoryFrequencyString
        {
            get
            {
                // Frequency is in seconds. For example, 600 gives Every_Minutes with 10, 3600
                // gives Every_hour, 7200 gives Every_x_Hours with 2, 86400 gives Daily and 172800
                // gives Every_x_Days with 2. Integer division truncates, so 5400 shows as 1 hour.
                if (!Settings.FileHistoryEnabled || Settings.FileHistoryFrequency <= 0)
                {
                    return Intel.EVLEVIA.Common.UI.Properties.Resources.Not_Scheduled;
                }
                
                if (Settings.FileHistoryFrequency < 3600) // one hour
                {
                    return string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.Every_Minutes, Settings.FileHistoryFrequency / 60);
                }
                
                if (Settings.FileHistoryFrequency == 3600) // one hour
                {
                    return string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.Every_hour);
                }
 
                if (Settings.FileHistoryFrequency < 86400) // one day
                {
                    return string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.Every_x_Hours, Settings.FileHistoryFrequency / 3600);
                }
                if (Settings.FileHistoryFrequency == 86400)
                {
                    return string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.Daily);
                }
                return string.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.Every_x_Days, Settings.FileHistoryFrequency / 86400);
            }
        }
    }
}
