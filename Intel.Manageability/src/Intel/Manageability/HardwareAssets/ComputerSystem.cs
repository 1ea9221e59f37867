/*
 * Plain record of the system's identity; the UUID is held as a Guid value, so it is never null.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class ComputerSystem
    {
        public string Manufacturer { get; set; }
        public string Product { get; set; }
        public string Version { get; set; }
        public string SerialNumber { get; set; }
        public System.Guid UUID { get; set; }
    }
}
