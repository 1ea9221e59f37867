/*
 * Backup behavior for the classic Windows backup. It reads one settings object from WMI and turns
 * it into a BackupSettings snapshot, which Tasks then renders as last-backup and next-backup rows.
 * It also launches the system backup tool with elevation. LoadSettings must run before Tasks is
 * read, because Tasks dereferences Settings. RestoreOptionAvailable is always cleared and
 * BrowseRestoredFiles does nothing, so this behavior offers the UI no restore path.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.BackupRecover.UI.ViewModel;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using EvleviaLogger = Intel.EVLEVIA.Utils.EvleviaLogger;
using WmiBackupRecover = Intel.EVLEVIA.BackupRecover.Common.WMI.BackupRecover;
using BackupRecoverCollection = Intel.EVLEVIA.BackupRecover.Common.WMI.BackupRecover.BackupRecoverCollection;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    internal class BackupRestoreBehavior : IBackupBehavior
    {
        public string WatcherString
        {
            get
            {
                // Identifier handed to the message watcher; alerts carrying it make BackupRecover
                // reload the settings.
                return Intel.EVLEVIA.ServiceManager.PCHealthCenter.PCHealthId.ToString();
            }
        }

        public BackupSettings Settings { get; set; }
        
        public BackupSettings LoadSettings()
        {

            BackupRecoverCollection collection;

            // The WMI query goes through the service controller helper. A null result returns the
            // previously loaded Settings unchanged, which is null on the very first call.
            collection = EvleviaServiceController.ServiceGetInstancesRestarter<BackupRecoverCollection>(WmiBackupRecover.GetInstances);

            if (collection == null)
            {
                return Settings;
            }

            // Note: This collection will only have one item.
            foreach (WmiBackupRecover settings in collection)
            {
                // Numeric WMI fields are cast straight to the enums, so an out-of-range number is
                // kept as an unnamed enum value. If the collection held several items, the last
                // one would win.
                Settings = new BackupSettings
                {
                    ExternalBackupTarget = settings.ExternalBackupTarget,
                    LastTimeTaskRun = settings.LastTimeTaskRun,
                    BackupStatus = (TaskStatus)settings.Status,
                    WindowsBackupTarget = settings.WindowsBackupTarget,
                    NextTimeScheduled = settings.NextTimeScheduled,
                    State = (BackupRecoverConfigurationState)settings.State,
                    ScheduledData = new WindowsTaskSchedulerTask.ScheduledData
                    {
                        ScheduledDayOfMonth = settings.ScheduledDayOfMonth,
                        ScheduledDayOfWeek = (System.DayOfWeek)settings.ScheduledDayOfWeek,
                        ScheduledInterval = (TaskFrequency)settings.ScheduledInterval,
                        ScheduledTimeOfDay = settings.ScheduledTimeOfDay,
                    }
                };
            }

            if (Settings != null)
            {
                // Any state other than NotConfigured counts as configured; Tasks uses this flag to
                // choose between real times and the not-yet-set-up text.
                Settings.IsConfigured = (Settings.State != BackupRecoverConfigurationState.NotConfigured);

                Settings.RestoreOptionAvailable = false;
            }

            return Settings;
        }
        public List<BackupAndRestoreTaskViewModel> Tasks
        {
            get
            {
                // A fresh list is built on every read, so a caller that caches it must drop the
                // cache after a reload. Only the last-backup row gets a status.
                return new List<BackupAndRestoreTaskViewModel>
                {
                    new BackupAndRestoreTaskViewModel
                    {
                        Name = Intel.EVLEVIA.Common.UI.Properties.Resources.BackupRecover_Tasks_Last_Backup,
                        TaskId = "LastBackup",
                        Details = Settings.IsConfigured ? Settings.LastTimeTaskRun.ToTaskTime() : Intel.EVLEVIA.Common.UI.Properties.Resources.BackupRecover_SummaryViewModel_NotYetSetUp,
                        TaskStatus =Settings.BackupStatus
                    },
                    new BackupAndRestoreTaskViewModel
                    {
                        Name = Intel.EVLEVIA.Common.UI.Properties.Resources.BackupRecover_Tasks_Next_Backup,
                        TaskId = "NextBackup",
                        Details = Settings.IsConfigured ? Settings.NextTimeScheduled.ToTaskTime() : Intel.EVLEVIA.Common.UI.Properties.Resources.BackupRecover_SummaryViewModel_NotYetSetUp
                    }
                };
            }
        }

        public void LaunchBackup(SecureString password)
        {
            IntPtr oldValue = IntPtr.Zero;
            // Disabling WOW64 file system redirection lets a 32-bit process reach the native
            // System32 copy of the tool. The previous state kept in oldValue is restored in the
            // finally block.
            WindowsRedirectionHelper.Wow64DisableWow64FsRedirection(ref oldValue);
            
            System.Diagnostics.Process process = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    UseShellExecute = true,
                    
                    FileName = Environment.SystemDirectory + @"\sdclt.exe",
                    Arguments = "/configure",
                    CreateNoWindow = true,
                    Verb = "runas"
                }
            };

            try
            {
                process.Start();
                // Blocks the calling thread until the backup tool closes.
                process.WaitForExit();
            }
            catch(Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.LaunchWindowsBackupFails);
            }
            finally
            {
                WindowsRedirectionHelper.Wow64RevertWow64FsRedirection(oldValue);
                process.Dispose();
            }
        }

        public void BrowseRestoredFiles()
        {
            return;
        }
    }
}
