namespace RemoteControlInterface
{
    /// <summary>
    /// Path of the firmware's remote control SOAP interface.
    /// </summary>
    internal static class RemoteControlConstants
    {
        internal const string REMOTE_CONTROL_PATH = "/RemoteControlService";
    }
}
