namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// The active power package as read from the firmware, with its idle timeout in minutes.
    /// </summary>
    public class LegacyPowerPackageDetails
    {
        public LegacyPowerPackageDetails(SupportedGetPowerPackages powerPackage, uint inactivityTimeout)
        {
            PowerPackage = powerPackage;
            InactivityTimeout = inactivityTimeout;
        }

        public SupportedGetPowerPackages PowerPackage { get; private set; }

        public uint InactivityTimeout { get; private set; }
    }
}
