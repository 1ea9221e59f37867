namespace NetworkTimeInterface
{
    /// <summary>
    /// Path of the firmware's network time SOAP interface.
    /// </summary>
    internal static class NetworkTimeConstants
    {
        internal const string NETWORK_ADMINISTRATION_PATH = "/NetworkTimeService";
    }
}
