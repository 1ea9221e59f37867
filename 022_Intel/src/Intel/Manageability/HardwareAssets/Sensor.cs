namespace Intel.Manageability.HardwareAssets
{
    public class Sensor
    {
        public bool DataValid { get; set; }
    }
}
