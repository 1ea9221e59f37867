namespace Intel.EVLEVIA.ServiceManager.Common
{
    using System.Xml.Serialization;

    /// <summary>
    /// Used to enumerate possible USB device unlock request resposes
    /// </summary>
    public enum CcfUsbUnblockResult
    {
        None,
        Done,
        UnknowDevice,
        DeviceIsNotInstalled,
        MessageCorrupted,
        OperationFailed,  // action on device failed

        // The names the callers use.
        NotProcessed = None,
        OK = Done,
        UnblockSucceeded = Done,
        CantDecryptMessage = MessageCorrupted,
        UnblockFailed = OperationFailed
    }

    public enum CcfUsbUnlockResponseType
    {
        Confirmed,
        Rejected,

        // The names the callers use.
        Accept = Confirmed,
        Accepted = Confirmed,
        Decline = Rejected,
        Denied = Rejected
    }

    public enum CcfUsbUnlockAllowPeriod
    {
        Once,
        Forever,

        // The names the callers use.
        AllowOnce = Once,
        AllowAlways = Forever
    }
}
