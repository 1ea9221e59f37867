namespace Intel.EVLEVIA.UsbBlocker.Common
{
    /// <summary>
    /// Statuses of the USB blocker that the service's Status lacks; the values continue its series,
    /// so a caller may cast one to Status.
    /// </summary>
    public enum UsbFwStatus
    {
        UsbFwNoPasswordConfigured = -2146893794
    }
}
