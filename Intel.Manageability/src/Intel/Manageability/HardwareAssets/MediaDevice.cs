/*
 * Storage media record with a size and a nested set of capability flags.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class MediaDevice
    {
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public ulong MaxMediaSize { get; set; }
        /// <summary>
        /// Get-only and created with each instance, so it is never null; callers set its flags in
        /// place.
        /// </summary>
        public MediaCapabilities Capabilities { get; } = new MediaCapabilities();

        public class MediaCapabilities
        {
            public bool SMART_Notification { get; set; }
            public bool Writable { get; set; }
            public bool Removable_Media { get; set; }
        }
    }
}
