/*
 * Carries one flag telling whether a power supply's data is valid.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class PowerSupply
    {
        public bool DataValid { get; set; }
    }
}
