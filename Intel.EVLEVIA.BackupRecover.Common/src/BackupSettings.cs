/*
 * Holds backup and File History settings as plain properties, and turns the File History drive's
 * free and total space into a display string. BackupRecoverData records whether a task is
 * registered, an optional backup partition letter and the configuration state. Its MEF attribute
 * makes a container share a single instance among importers.
 */
using Intel.EVLEVIA.PCHealthCenter.Common;
using System;
using System.IO;

using S = Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.BackupRecover.Common
{
    public class BackupSettings
    {
        public BackupRecoverConfigurationState State { get; set; }

        public DateTime LastTimeTaskRun { get; set; }

        public DateTime NextTimeScheduled { get; set; }

        public string WindowsBackupTarget { get; set; }

        public string ExternalBackupTarget { get; set; }

        public string FileHistoryTarget { get; set; }

        public bool FileHistoryEnabled { get; set; }

        public S.TaskStatus BackupStatus { get; set; }

        public bool IsConfigured { get; set; }

        internal WindowsTaskSchedulerTask.ScheduledData ScheduledData { get; set; }

        public bool RestoreOptionAvailable { get; set; }

        public string FileHistoryTargetLetter { get; set; }

        public string FileHistoryTargetName { get; set; }

        /// <summary>
        /// Builds a display string, not a number. It reports "Disconnected" when the drive is not
        /// ready or reading it throws an IOException or ArgumentException.
        /// </summary>
        public string FileHistoryTargetCapacity
        {
            get
            {
                string capacityMessage;
                try
                {
                    // FileHistoryTargetLetter must be a bare drive letter, since appending ":\\"
                    // gives a root such as "E:\". An empty or invalid letter makes the constructor
                    // throw ArgumentException, which is caught below.
                    DriveInfo driveInfo = new DriveInfo(FileHistoryTargetLetter + ":\\");

                    if (!driveInfo.IsReady)
                    {
                        capacityMessage = "Disconnected";
                    }
                    else
                    {
                        // Totals under 1 GiB are shown in MB, and larger ones in GB rounded to two
                        // places. Free space is always shown in whole MB, for example "2048 MB
                        // free of 64 GB".
                        if (driveInfo.TotalSize < Gb)
                        {
                            // Both divisions are integer divisions, so fractions of a MB are
                            // dropped.
                            capacityMessage = (int)(driveInfo.AvailableFreeSpace / Mb) + " MB free of " + driveInfo.TotalSize / Mb + " MB";
                        }
                        else
                        {
                            capacityMessage = (int)(driveInfo.AvailableFreeSpace / Mb) + " MB free of " + Math.Round(driveInfo.TotalSize / (double)Gb, 2) + " GB";
                        }

                    }

                }
                catch (Exception exception) when (exception is IOException || exception is ArgumentException)
                {
                    // Only IOException and ArgumentException are logged and turned into
                    // "Disconnected". Any other exception still leaves the getter.
                    EvleviaLogger.Instance.Error(exception);
                    capacityMessage = "Disconnected";
                }
                return capacityMessage;
            }
        }

        public int FileHistoryFrequency
        {
            get; set;
        }

#pragma warning disable 1591
        //Storage size constants
        private const long Kb = 1024;
        /// <summary>
        /// These are binary units, so Mb is 1,048,576 bytes and Gb is 1,073,741,824 bytes.
        /// </summary>
        private const long Mb = Kb * Kb;
        private const long Gb = Kb * Mb;
#pragma warning restore 1591

    }


    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BackupRecoverData
    {
        public bool TaskRegistered { get; set; }
        /// <summary>
        /// Null means no partition has been recorded.
        /// </summary>
        public char? BackupPartition { get; set; }
        public BackupRecoverConfigurationState BackupRecoverConfigurationState { get; set; } 
    }
}
