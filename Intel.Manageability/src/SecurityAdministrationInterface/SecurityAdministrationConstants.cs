namespace SecurityAdministrationInterface
{
    /// <summary>
    /// Path of the firmware's security administration SOAP interface.
    /// </summary>
    internal static class SecurityAdministrationConstants
    {
        internal const string SECURITY_ADMINISTRATION_PATH = "/SecurityAdministrationService";
    }
}
