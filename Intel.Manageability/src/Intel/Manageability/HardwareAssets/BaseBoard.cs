/*
 * Plain record of a base board's identity strings and whether the board can be replaced.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class BaseBoard
    {
        public string Manufacturer { get; set; }
        public string Product { get; set; }
        public string Version { get; set; }
        public string SerialNumber { get; set; }
        public string AssetTag { get; set; }
        public bool Replaceable { get; set; }
    }
}
