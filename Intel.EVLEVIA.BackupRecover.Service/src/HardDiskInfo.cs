using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    /// <summary>
    /// Represents information of the hard disk
    /// </summary>
    public class HardDiskInfo
    {
        /// <summary>
        /// The total size of the hard disk
        /// </summary>
        public double TotalSize
        {
            get;
            private set;
        } // property TotalSize

        /// <summary>
        /// The free space of the hard disk
        /// </summary>
        public double FreeSpace
        {
            get;
            private set;
        } // property FreeSpace

        /// <summary>
        /// The Drive to shrink
        /// </summary>
        public char? DriveToShrink
        {
            get;
            private set;
        } // property DriveToShrink

        /// <summary>
        /// The max free space on a partition
        /// </summary>
        public double MaxFreeSpaceOnPartition
        {
            get;
            private set;
        }

        /// <summary>
        /// The drive letters from a to y that are not in use
        /// </summary>
        public List<char> AvailableDriveLetters
        {
            get;
            private set;
        } // property AvailableDriveLetters

        /// <summary>
        /// Gets the first candidate to a new partition
        /// </summary>
        public char? NewPartitionDriveLetterCandidate
        {
            get
            {
                if( AvailableDriveLetters == null )
                {
                    return null;
                }
                // First() throws if every letter from a to y is in use. Null is returned only when
                // the list was never set.
                return AvailableDriveLetters.First();
            }
        } // property NewPartitionDriveLetterCandidate

        /// <summary>
        /// Constructor
        /// </summary>
        public HardDiskInfo()
        {
            List<char> availableDriveLetters = new List<char>();
            // The upper bound is exclusive, so 'z' is never offered. Letters are lower case,
            // matching the lower-cased drive names removed below.
            for( int driveLetter = Convert.ToInt16( 'a' ); driveLetter < Convert.ToInt16( 'z' ); driveLetter++ )
            {
                availableDriveLetters.Add( ( char ) driveLetter );
            }
            TotalSize = 0;
            FreeSpace = 0;
            long maxFreeSpace = -1;
            MaxFreeSpaceOnPartition = 0;
            foreach( DriveInfo driveInfo in DriveInfo.GetDrives() )
            {
                // Only ready fixed drives count toward the sizes. Removable, network and not-ready
                // drives still take their letter out of the free list.
                if( driveInfo.IsReady && driveInfo.DriveType == DriveType.Fixed )
                {
                    // Because of >=, when two NTFS drives tie on free space, the one listed later
                    // wins. If there is no NTFS drive, DriveToShrink stays null and
                    // MaxFreeSpaceOnPartition stays 0.
                    if( driveInfo.DriveFormat.ToUpper().Equals( "NTFS" ) && driveInfo.TotalFreeSpace >= maxFreeSpace )
                    {
                        maxFreeSpace = driveInfo.TotalFreeSpace;
                        DriveToShrink = driveInfo.Name.ToLower()[ 0 ];
                        MaxFreeSpaceOnPartition = driveInfo.TotalFreeSpace;
                    }
                    // Sizes are added up over every fixed partition in bytes. For example, C: at
                    // 100 GB and D: at 400 GB give a TotalSize of 500 GB.
                    TotalSize += driveInfo.TotalSize;
                    FreeSpace += driveInfo.TotalFreeSpace;
                }
                availableDriveLetters.Remove( driveInfo.Name.ToLower()[ 0 ] );
            }
            AvailableDriveLetters = availableDriveLetters;
        } // constructor
    } // class HardDiskInfo
}
