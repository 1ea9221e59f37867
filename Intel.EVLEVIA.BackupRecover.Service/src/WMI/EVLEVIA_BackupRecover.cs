using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Management.Instrumentation;
using System.Security;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.BackupRecover.Service.WMI
{
    /// <summary>
    /// Class that contains all of the MEF import contracts for BackupRecover.
    /// </summary>
    [Export]
    public sealed class BackupRecoverWmiImports
    {
        /// <summary>
        /// Gets a reference to the BackupRecover implementation of IBackupRecover.
        /// </summary>
        public IBackupRecover BackupRecover { get; private set; }

        /// <summary>
        /// MEF-compatible constructor.
        /// </summary>
        /// <param name="backupRecover">IBackupRecover implementation.</param>
        [ImportingConstructor]
        public BackupRecoverWmiImports(IBackupRecover backupRecover)
        {
            BackupRecover = backupRecover;
        }
    }

    /// <summary>
    /// WMI class for File History Backup-Recover.
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_BackupRecover", Singleton = false)]
    public class EVLEVIA_BackupRecover : WmiImportedBase<BackupRecoverWmiImports>
    {
        #region Constants

        /// <summary>
        /// The component's version number.
        /// </summary>
        private const string ComponentVersion = "1.0.0";

        #endregion Constants

        #region Fields

        /// <summary>
        /// The components version.
        /// </summary>
        private readonly string _version;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the version of the component.
        /// </summary>
        [ManagementKey]
        public string Version
        {
            get
            {
                return !StringUtils.IsTrimmedStringNullOrEmpty(_version) ? _version : ComponentVersion;
            }
        }

        /// <summary>
        /// Gets the last time the File History Backup-Recover task was run.
        /// </summary>
        [ManagementProbe]
        public DateTime LastTimeTaskRun { get; set; }

        /// <summary>
        /// Gets the next time the Backup-Recover task is scheduled to run.
        /// </summary>
        [ManagementProbe]
        public DateTime NextTimeScheduled { get; set; }

        /// <summary>
        /// Gets the state of the File History Backup-Recover Management Service.
        /// </summary>
        [ManagementProbe]
        public Int32 State { get; set; }

        /// <summary>
        /// Gets the status of the File History Backup-Recover Management Service.
        /// </summary>
        [ManagementProbe]
        public Int32 Status { get; set; }

        /// <summary>
        /// Gets the target drive of the default Windows backup.
        /// </summary>
        [ManagementProbe]
        public String WindowsBackupTarget { get; set; }

        /// <summary>
        /// Gets the target drive for the custom external backup.
        /// </summary>
        [ManagementProbe]
        public String ExternalBackupTarget { get; set; }

        /// <summary>
        /// Gets the interval for the scheduled backup.
        /// </summary>
        [ManagementProbe]
        public Int32 ScheduledInterval { get; set; }

        /// <summary>
        /// Gets the time of day to run the scheduled backup.
        /// </summary>
        [ManagementProbe]
        public Int32 ScheduledTimeOfDay { get; set; }

        /// <summary>
        /// Gets the day of the week to run the scheduled backup.
        /// </summary>
        [ManagementProbe]
        public Int32 ScheduledDayOfWeek { get; set; }

        /// <summary>
        /// Gets the day of the month to run the schedule backup.
        /// </summary>
        [ManagementProbe]
        public Int32 ScheduledDayOfMonth { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// WMI binding constructor.
        /// </summary>
        /// <param name="version">The component's version.</param>
        [ManagementBind]
        public EVLEVIA_BackupRecover([ManagementName("Version")] String version)
        {
            _version = StringUtils.IsTrimmedStringNullOrEmpty(version) ? ComponentVersion : version;
        }

        #endregion Constructors

        #region WMI Methods

        /// <summary>
        /// Gets the current Backup-Recover information as an instance of this class.
        /// </summary>
        /// <returns>
        /// A collection holding one instance built from the current Backup-Recover state, or null on failure.
        /// </returns>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_BackupRecover> Enumerate()
        {
            EVLEVIA_BackupRecover toReturn;

            try
            {
                var schedule = Imports.BackupRecover.ScheduledData;

                toReturn = new EVLEVIA_BackupRecover(ComponentVersion)
                               {
                                   ExternalBackupTarget = Imports.BackupRecover.ExternalBackupTarget,
                                   LastTimeTaskRun = Imports.BackupRecover.LastTimeTaskRun,
                                   WindowsBackupTarget = Imports.BackupRecover.WindowsBackupTarget,
                                   NextTimeScheduled = Imports.BackupRecover.NextTimeScheduled,
                                   Status = (Int32)Imports.BackupRecover.Status,
                                   State = (Int32)Imports.BackupRecover.State,
                                   ScheduledInterval = (Int32)schedule.ScheduledInterval,
                                   ScheduledDayOfMonth = schedule.ScheduledDayOfMonth,
                                   ScheduledDayOfWeek = (Int32)schedule.ScheduledDayOfWeek,
                                   ScheduledTimeOfDay = schedule.ScheduledTimeOfDay
                               };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                toReturn = null;
            }

            if (toReturn != null)
                yield return toReturn;
        }

        /// <summary>
        /// Configures the Backup-Recover Feature.
        /// </summary>
        /// <returns>0 on success; 1 on failure.</returns>
        [ManagementTask]
        public static Int32 Configure()
        {
            return SafeRunWmiTask(() => Imports.BackupRecover.ConfigureState(), (SecureString)null, false, true, true);
        }

        /// <summary>
        /// Gets the last time the File History Backup-Recover task was run.
        /// </summary>
        /// <param name="sid">The user to get the last time FH ran. Use your SID for your username.</param>
        /// <returns>The last time the FH Backup-Recover task ran.</returns>
        [ManagementTask]
        public static DateTime GetLastTimeFileHistoryRun(String sid)
        {
            return Imports.BackupRecover.GetLastTimeFileHistoryRun(sid);
        }

        /// <summary>
        /// Starts file history, intended for use via service.
        /// </summary>
        /// <param name="servicePassword">Characters of the Service Password.</param>
        /// <returns>0 on success; 1 on failure.</returns>
        [ManagementTask]
        public static Int32 StartFileHistory(Char[] servicePassword)
        {
            return SafeRunWmiTask(() => Imports.BackupRecover.StartFileHistory(), SecurityUtils.ConvertToSecureString(ref servicePassword), true, true, true);
        }

        #endregion WMI Methods
    }
}
