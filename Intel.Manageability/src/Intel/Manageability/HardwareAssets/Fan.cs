/*
 * Fan record that holds only a flag for whether its data is valid.
 */
namespace Intel.Manageability.HardwareAssets
{
    public class Fan
    {
        public bool DataValid { get; set; }
    }
}
