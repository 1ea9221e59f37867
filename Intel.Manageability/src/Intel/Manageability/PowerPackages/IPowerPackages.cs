namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// Provides methods for working with Power Packages.
    /// </summary>
    public interface IPowerPackages
    {
        /// <summary>
        /// Gets the Power Package from the Intel(R) AMT device
        /// </summary>
        /// <returns>Power Package details.</returns>
        LegacyPowerPackageDetails GetPowerPackage();
        /// <summary>
        /// Sets the Power Package in the Intel(R) AMT device
        /// </summary>
        /// <param name="powerPackageDetails">Power Package details.</param>
        void SetPowerPackage(PowerPackageDetails powerPackageDetails);
    }
}
