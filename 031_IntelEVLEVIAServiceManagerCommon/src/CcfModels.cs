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
        OperationFailed  // action on device failed
    }

    public enum CcfUsbUnlockResponseType
    {
        Confirmed,
        Rejected
    }

    public enum CcfUsbUnlockAllowPeriod
    {
        Once,
        Forever
    }
}
