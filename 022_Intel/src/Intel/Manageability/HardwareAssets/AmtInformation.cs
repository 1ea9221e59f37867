namespace Intel.Manageability.HardwareAssets
{
    public class AmtInformation
    {
        public bool DataValid { get; set; }
    }
}
