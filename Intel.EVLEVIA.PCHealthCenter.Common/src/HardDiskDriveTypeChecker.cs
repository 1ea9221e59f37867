using System;
using System.Linq;
using System.Management;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Tells whether the machine has a disk that defragmenting helps, from the media type the storage
    /// WMI provider reports for each physical disk (4 = SSD).
    /// </summary>
    internal static class HardDiskDriveTypeChecker
    {
        private const ushort SsdMediaType = 4;

        /// <summary>
        /// A disk of another or unknown media type counts as a hard disk, and so does every disk where
        /// the storage provider can't be asked (before Windows 8, or without WMI).
        /// </summary>
        public static bool MachineHasNonSSDDisk(ILogger logger)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\Microsoft\Windows\Storage", "SELECT MediaType FROM MSFT_PhysicalDisk"))
                using (var disks = searcher.Get())
                {
                    return disks.Count == 0 || disks.Cast<ManagementBaseObject>().Any(disk => Convert.ToUInt16(disk["MediaType"]) != SsdMediaType);
                }
            }
            catch (Exception e)
            {
                logger.Warning(e);
                return true;
            }
        }
    }
}
