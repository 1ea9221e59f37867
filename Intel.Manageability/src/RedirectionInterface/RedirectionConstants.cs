namespace RedirectionInterface
{
    /// <summary>
    /// Path of the firmware's redirection listener SOAP interface.
    /// </summary>
    internal static class RedirectionConstants
    {
        internal const string REDIRECTION_LISTENER_PATH = "/RedirectionService";
    }
}
