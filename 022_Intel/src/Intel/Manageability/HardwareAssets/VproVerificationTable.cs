namespace Intel.Manageability.HardwareAssets
{
    public class VproVerificationTable
    {
        public bool TableValid { get; set; }
    }
}
