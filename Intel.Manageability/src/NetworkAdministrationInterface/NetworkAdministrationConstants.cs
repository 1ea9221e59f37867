namespace NetworkAdministrationInterface
{
    /// <summary>
    /// Path of the firmware's network administration SOAP interface.
    /// </summary>
    internal static class NetworkAdministrationConstants
    {
        internal const string NETWORK_ADMINISTRATION_PATH = "/NetworkAdministrationService";
    }
}
