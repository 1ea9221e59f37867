/*
 * Wraps the built-in Windows automatic backup task instead of a task this product creates. It
 * reads that task from the Windows backup folder and starts a backup by launching sdclt.exe
 * directly. Missed-run and interval answers come from the task's monthly trigger plus a
 * last-result value in the registry. Only PC health tasks are registered through the base class.
 * Unscheduling, signature checks and signature saving do nothing here, so the Windows task is
 * never deleted or flagged.
 */
using System;
using System.Diagnostics;
using System.IO;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    class WindowsBackupRestoreTask : WindowsTaskSchedulerTask
    {
        public WindowsBackupRestoreTask(TaskData taskData, ILogger logger)
            : base(taskData, logger)
        {
            // Overwrites whatever Guid the caller's TaskData carried, so every instance is
            // identified by the backup/recover Guid.
            TaskData.Guid = GlobalApplicationInfo.BackupRecoverGuid.ToString();
        }

        public override void StartFileSystemWatcher()
        {
        }

        /// <summary>
        /// Note: Targeted only for run and enable/disable "BackupRestore\AutomaticBackup" task from "Microsoft\Windows\WindowsBackup" task folder,
        /// </summary>
        public override bool Run()
        {
            try
            {
                // The sysnative path lets a 32-bit process reach the 64-bit System32 copy; where
                // that alias does not resolve, the system directory is tried instead.
                string sdcltFilePath = Environment.GetEnvironmentVariable("windir") + "\\sysnative\\sdclt.exe";
                if (!File.Exists(sdcltFilePath))
                {
                    EvleviaLogger.Instance.Verbose(string.Format("Couldn't find the file {0}, trying to look in a different location", sdcltFilePath));
                    sdcltFilePath = Environment.SystemDirectory + "\\sdclt.exe";
                }
                // If neither location exists, the error is logged, Process.Start then throws, and
                // the catch turns that into false.
                if (!File.Exists(sdcltFilePath))
                {
                    EvleviaLogger.Instance.Error(string.Format("Failed to run Windows Backup, Couldn't find the file {0}", sdcltFilePath));
                }
                // WaitForExit blocks the caller until sdclt exits, and only an exit code of 0
                // counts as success.
                using (Process p = new Process {
                            StartInfo =
                            {
                                FileName = sdcltFilePath,
                                Arguments = "/kickoffjob",
                                CreateNoWindow = true,
                                UseShellExecute = true
                            }})
                {
                    p.Start();
                    p.WaitForExit();
                    return (p.ExitCode == 0);
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error("Failed to run Windows Backup");
                EvleviaLogger.Instance.Error(e);
                return false;
            }
        }

        /// <summary>
        /// This method returns "AutomaticBackup" task last run result
        /// </summary>
        private int RegistryStatus
        {
            get
            {
                // Throws when the key is missing; a missing LastResultCode value also throws at
                // the int cast, so callers must catch, as IsMissedSchedule does.
                var key =
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        @"Software\Microsoft\Windows\CurrentVersion\WindowsBackup\Status");

                if (key == null)
                {
                    throw new Exception("Open reg failed");
                }

                try
                {
                    return (int)key.GetValue("LastResultCode");
                }
                finally
                {
                    key.Close();
                }
            }
        }

        protected override string TaskName
        {
            get
            {
                return "AutomaticBackup";
            }
        }

        protected override string TaskFolderPath
        {
            get
            {
                return @"\Microsoft\Windows\WindowsBackup";
            }
        }

        /// <summary>
        /// Describes the Windows task's own action so the base IsActionConsistent comparison can
        /// match it; Run launches sdclt.exe instead.
        /// </summary>
        public override string ActionPath
        {
            get
            {
                return @"%systemroot%\system32\rundll32.exe";
            }
        }

        public override string ActionArguments
        {
            get
            {
                return "/d sdengin2.dll,ExecuteScheduledBackup";
            }
        }

        public override bool Enabled
        {
            get
            {
                // A PC health task is always enabled; otherwise the state follows the Windows
                // task, and a missing task reads as disabled.
                return (IsPcHealthTask || (Task != null && Task.Enabled));
            }
        }

        /// <summary>
        /// Saves the day of the next run into TaskData.DayOfMonth, because the monthly trigger sets
        /// the timing whatever interval is configured; a missing or disabled task gives
        /// DateTime.MinValue, so the stored day becomes 1.
        /// </summary>
        public override void ScheduleTask()
        {
            // Only PC health tasks are registered again; the Windows-owned definition is otherwise
            // left untouched.
            if (IsPcHealthTask)
            {
                base.ScheduleTask();
            }
            
            // The AutomaticBackup runs only monthly task no metter what is the configured interval so we need to save the current month day.
            TaskData.DayOfMonth = this.NextTimeScheduled.Day; 
        }

        /// <summary>
        /// Empty, so the Windows backup task is never deleted.
        /// </summary>
        public override void UnScheduleTask()
        {
        }
        
        public override bool IsConfigurationConsistent
        {
            get
            {
                // Non-PC-health tasks always report consistent; IsConfigurationReallyConsistent
                // gives the base check regardless.
                return !IsPcHealthTask || base.IsConfigurationConsistent;
            }
        }

        public bool IsConfigurationReallyConsistent
        {
            get { return base.IsConfigurationConsistent; }
        }

        public override bool IsMissedSchedule
        {
            get
            {
                var monthlyTrigger = this.GetMonthlyTrigger();
                bool isMissed = false;

                // With a monthly trigger, a run counts as missed when the last scheduled time is
                // more than one minute after the last run: scheduled at 02:00 with the last run at
                // 01:58 is missed, while a run at 02:00:30 is not.
                isMissed = (monthlyTrigger != null) ? LastTimeScheduled > LastTimeTaskRun.AddMinutes(1) : base.IsMissedSchedule;
                
                if (!isMissed)
                {
                    // A nonzero last backup result also counts as missed; if the registry cannot
                    // be read, the error is logged and the earlier result stands.
                    try
                    {
                        isMissed = (RegistryStatus != 0);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                }

                return isMissed;
            }
        }

        public override int NextScheduleInterval
        {
            get
            {
                var monthlyTrigger = this.GetMonthlyTrigger();
                if (monthlyTrigger != null)
                {
                    // NextTimeScheduled falls on a month's last day, so one day later is the first
                    // of the next month, whose length is returned: a next run on the 31st followed
                    // by a 28-day month gives 28.
                    if (monthlyTrigger.RunOnLastDayOfMonth)
                    {
                        var monthAfter = NextTimeScheduled.AddDays(1);
                        return DateTime.DaysInMonth(monthAfter.Year, monthAfter.Month);
                    }
                    else
                    {
                        // AddMonths clamps to shorter months, so months are added until the
                        // trigger's day comes back: for day 31 starting in a 31-day month, the
                        // next month yields day 30 and is skipped. The day count is truncated to
                        // whole days.
                        int months = 1;
                        var next = NextTimeScheduled.AddMonths(months);
                        while (next.Day != DayOfMonth(monthlyTrigger))
                        {
                            months++;
                            next = NextTimeScheduled.AddMonths(months);
                        }

                        return (int)next.Subtract(this.NextTimeScheduled).TotalDays;
                    }
                }
                return base.NextScheduleInterval;
            }
        }

        public override DateTime LastTimeScheduled
        {
            get
            {
                var monthlyTrigger = this.GetMonthlyTrigger();
                if (monthlyTrigger != null)
                {
                    // Mirrors NextScheduleInterval backwards; for a last-day trigger it steps back
                    // one month and then moves to that month's end: from the 30th of a 30-day
                    // month it goes to the 30th of a 31-day month, then to the 31st.
                    int months = 1;
                    var last = NextTimeScheduled.AddMonths(-months);
                    if (!monthlyTrigger.RunOnLastDayOfMonth)
                    {
                        while (last.Day != DayOfMonth(monthlyTrigger))
                        {
                            months++;
                            last = NextTimeScheduled.AddMonths(-months);
                        }
                    }
                    else
                    {
                        last = last.AddDays(DateTime.DaysInMonth(last.Year, last.Month) - last.Day);
                    }

                    return last;
                }
                return base.LastTimeScheduled;
            }
        }

        /// <summary>
        /// Looks only at the first trigger; any failure while reading it is logged as a warning and
        /// gives null, which sends callers to the base class's logic.
        /// </summary>
        private TaskScheduler.IMonthlyTrigger GetMonthlyTrigger()
        {
            try
            {
                if (this.Task != null)
                {
                    var triggerEnumerator = this.Task.Definition.Triggers.GetEnumerator();
                    triggerEnumerator.MoveNext();
                    var trigger = (TaskScheduler.ITrigger)triggerEnumerator.Current;
                    if (trigger != null && trigger.Type == TaskScheduler._TASK_TRIGGER_TYPE2.TASK_TRIGGER_MONTHLY)
                    {
                        return (TaskScheduler.IMonthlyTrigger)trigger;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Warning(e);
            }

            return null;
        }

        public override bool CheckTaskSignature()
        {
            // The AutomaticBackup is never compromised
            return true;
        }

        /// <summary>
        /// Nothing is stored, since CheckTaskSignature here always succeeds.
        /// </summary>
        public override void SaveTaskSignDetails()
        {
        }

        protected override TaskScheduler._TASK_RUNLEVEL TaskRunLevel
        {
            get
            {
                return TaskScheduler._TASK_RUNLEVEL.TASK_RUNLEVEL_HIGHEST;
            }
        }
    }
}
