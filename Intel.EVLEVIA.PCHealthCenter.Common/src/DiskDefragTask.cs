/*
 * Defines the disk defragmentation health task. It targets the built-in Windows scheduled defrag
 * task and runs defrag.exe with -c at the highest run level. It is enabled only when the disk
 * check, made once when the type initializes, found a non-SSD disk. When the task is disabled, a
 * Never frequency makes scheduling do nothing and any other frequency makes it fail.
 */
using System;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Defragment OS disk.
    /// 
    /// Uses the existing windows Task Scheduler static task, named: "ScheduledDefrag"
    /// (defrag.exe –c optimizes all volumes on the computer by performing a slab consolidation pass and a defragmentation pass on each volume.)
    /// </summary>
    class DiskDefragTask : WindowsTaskSchedulerTask
    {
        public DiskDefragTask(TaskData taskData, ILogger logger)
            : base(taskData, logger)
        {
        }

        /// <summary>
        /// Left empty, so this task never starts the base class's file watcher on its action
        /// executable.
        /// </summary>
        public override void StartFileSystemWatcher()
        {
        }

        protected override string TaskName
        {
            get { return "ScheduledDefrag"; }
        }

        /// <summary>
        /// Reads the cached disk check and logs an info line on each read when only SSDs were
        /// found; any exception is logged and reported as disabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                try
                {
                    if (!_machineHasNonSSDHardDisk)
                    {
                        Logger.Info("This machine contains SSD harddisk(s) only. Disk Defrag Task will be disabled");
                    }
                    return _machineHasNonSSDHardDisk;
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    return false;
                }
            }
        }

        public override void ScheduleTask()
        {
            // On an SSD-only machine, a Never frequency needs nothing done, while any real
            // schedule is rejected with the localized not-supported message.
            if (!Enabled)
            {
                if (this.TaskFrequency == TaskFrequency.Never)
                {
                    return;
                }
                throw new InvalidOperationException(string.Format(LocalizedMessages.GetMessage(MessagesId.TaskIsNotSupported), GlobalApplicationInfo.PcHealthAppName));
            }
            base.ScheduleTask();
        }

        public override string ActionPath
        {
            get
            {
                return @"%windir%\system32\defrag.exe";
            }
        }

        public override string ActionArguments
        {
            get { return "-c"; }
        }

        protected override TaskScheduler._TASK_RUNLEVEL TaskRunLevel
        {
            get
            {
                return TaskScheduler._TASK_RUNLEVEL.TASK_RUNLEVEL_HIGHEST;
            }
        }

        /// <summary>
        /// Evaluated once when the type initializes, so every instance shares the result and later
        /// reads of Enabled do not check the disks again.
        /// </summary>
        private static bool _machineHasNonSSDHardDisk = HardDiskDriveTypeChecker.MachineHasNonSSDDisk(EvleviaLogger.Instance);
    }
}
