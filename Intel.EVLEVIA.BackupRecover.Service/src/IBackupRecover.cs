/*
 * Defines the backup service contract that the WMI class reads: status, configuration state, run
 * times, schedule and target drives, plus ConfigureState, StartFileHistory and a per-SID last-run
 * lookup that it invokes.
 */
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using System;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.BackupRecover.Common;
using System.Security.Principal;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    public interface IBackupRecover
    {
        void BackupRecoverStop();

        void BackupRecoverStart();

        /// <summary>
        /// The WMI enumerator casts this and State to Int32, exposing their raw enum values to
        /// clients.
        /// </summary>
        TaskStatus Status { get; }

        DateTime GetLastTimeFileHistoryRun(string sid);

        BackupRecoverConfigurationState State { get; }

        DateTime LastTimeTaskRun { get; }

        DateTime NextTimeScheduled { get; }

        WindowsTaskSchedulerTask.ScheduledData ScheduledData { get; }

        string WindowsBackupTarget { get; }

        string ExternalBackupTarget { get; }

        void ConfigureState();

        void StartFileHistory();
    }
}
