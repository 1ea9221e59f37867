namespace Intel.Manageability.PowerPackages
{
    /// <summary>
    /// Provides methods for working with Power Packages.
    /// </summary>
    public interface IPowerPackagesInternal
    {
        /// <summary>
        /// Gets the Power Package Inactivity Timeout from the Intel(R) AMT device
        /// </summary>
        /// <returns>Power Package Inactivity Timeout.</returns>
        uint GetInactivityTimeout();

        /// <summary>
        /// Sets the Power Package Inactivity Timeout in the Intel(R) AMT device
        /// </summary>
        /// <param name="InactivityTimeout">Power Package Inactivity Timeout.</param>
        void     SetInactivityTimeout(uint InactivityTimeout);

        /// <summary>
        /// Gets the Power Package from the Intel(R) AMT device
        /// </summary>
        /// <returns>Power Package details.</returns>
        string GetPowerPackage();

        /// <summary>
        /// Sets the Power Package in the Intel(R) AMT device
        /// </summary>
        /// <param name="powerPackageGuid">Power Package details.</param>
        void SetPowerPackage(string powerPackageGuid);

        /// <summary>
        /// Converts the Power Package state to string according to AMT standards
        /// </summary>
        /// <param name="powerPackage">Power Package enumeration</param>
        /// <returns>Power Package guid string</returns>
        string ConvertFromEnumValueToString(SupportedSetPowerPackage powerPackage);
    }
}
