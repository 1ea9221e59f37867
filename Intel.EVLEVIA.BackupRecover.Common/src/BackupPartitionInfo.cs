using System.Management;
using Intel.EVLEVIA.Common;
using Microsoft.Win32;

namespace Intel.EVLEVIA.BackupRecover.Common
{
    public struct BackupPartitionInfo
    {
        /// <summary>
        /// drive letter of created backup partition
        /// </summary>
        public char? DriveLetter;

        /// <summary>
        /// candiate drive letter for backup partition
        /// </summary>
        public char? CandidateDriveLetter;

        /// <summary>
        /// Size of backup partition
        /// </summary>
        public long Size;

        /// <summary>
        /// Partition size will be 10% of system free size.
        /// </summary>
        public static readonly int NewPartitionSizeRatio = 10;

        /// <summary>
        /// Name that will be given to the new EVLEVIA_Backup_Partition if it has to be created.
        /// </summary>
        public static readonly string NewPartitionLabelName = "EVLEVIA_Bkup_Drive";

    }

}
