namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// A power package to set and the firmware's idle timeout, in minutes, that goes with it.
    /// </summary>
    public class PowerPackageDetails
    {
        public PowerPackageDetails(uint inactivityTimeout, SupportedSetPowerPackage powerPackage)
        {
            InactivityTimeout = inactivityTimeout;
            PowerPackage = powerPackage;
        }

        public uint InactivityTimeout { get; private set; }

        public SupportedSetPowerPackage PowerPackage { get; private set; }
    }
}
